-- Schema of Brivivel.Vote (019), from the NHibernate mappings: VoteEntity (table Vote), its
-- options (VoteOption) and the votes cast (VoteResult).

CREATE TABLE IF NOT EXISTS `Vote` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `Title` varchar(255) NULL,
  `TenantTypeId` varchar(64) NULL,
  `OwnerId` bigint NOT NULL DEFAULT 0,
  `UserId` bigint NOT NULL DEFAULT 0,
  `Count` int NOT NULL DEFAULT 0,
  `DateExpired` datetime NOT NULL,
  `DateCreated` datetime NOT NULL,
  `IsAnonymous` tinyint(1) NOT NULL DEFAULT 0,
  `ResultVisible` int NOT NULL DEFAULT 0,
  `VoteVisible` text NULL,
  `Description` text NULL,
  `Attachment` text NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Vote_Owner` (`OwnerId`, `TenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `VoteOption` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `VoteId` bigint NOT NULL DEFAULT 0,
  `Item` varchar(255) NULL,
  `Count` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_VoteOption_VoteId` (`VoteId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `VoteResult` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `OptionId` bigint NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_VoteResult_OptionId` (`OptionId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
