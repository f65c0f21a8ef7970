-- Control panel (005_BrivivelControlPanel): its tables are Core's. Seed: the company's knowledge
-- base, the root of the control panel's knowledge screens (tree, search, permissions); the same
-- guarded row as 010_BrivivelKB.sql, so whichever file loads first makes it once. This file loads
-- before 006_BrivivelCore.sql, so the table is repeated here as it stands there.

CREATE TABLE IF NOT EXISTS `KnowledgeBase` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `OwnerId` bigint NOT NULL DEFAULT 0,
  `ParentId` bigint NOT NULL DEFAULT 0,
  `Path` varchar(512) NULL,
  `Depth` int NOT NULL DEFAULT 0,
  `TenantTypeId` varchar(64) NULL,
  `Name` varchar(255) NULL,
  `Logo` bigint NULL,
  `Description` text NULL,
  `InheritPermission` tinyint(1) NOT NULL DEFAULT 0,
  `IsBuiltIn` tinyint(1) NOT NULL DEFAULT 0,
  `UserCreated` bigint NOT NULL DEFAULT 0,
  `UserModified` bigint NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `DateModified` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (`Id`),
  KEY `IX_KnowledgeBase_Owner` (`OwnerId`, `TenantTypeId`),
  KEY `IX_KnowledgeBase_ParentId` (`ParentId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

INSERT INTO `KnowledgeBase` (`OwnerId`, `ParentId`, `Path`, `Depth`, `TenantTypeId`, `Name`, `Description`, `InheritPermission`, `IsBuiltIn`, `UserCreated`, `UserModified`)
SELECT 1, 0, '/', 0, 'Organization', '企业文库', '企业文库', 0, 1, 1, 1 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM `KnowledgeBase` WHERE `OwnerId` = 1 AND `TenantTypeId` = 'Organization' AND `ParentId` = 0);
