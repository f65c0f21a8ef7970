-- Control panel (005_BrivivelControlPanel): its tables are Core's. Seed: the company's knowledge
-- base, the root of the control panel's knowledge screens (tree, search, permissions); the same
-- guarded row as 010_BrivivelKB.sql, so whichever file loads first makes it once.

INSERT INTO `KnowledgeBase` (`OwnerId`, `ParentId`, `Path`, `Depth`, `TenantTypeId`, `Name`, `Description`, `InheritPermission`, `IsBuiltIn`, `UserCreated`, `UserModified`)
SELECT 1, 0, '/', 0, 'Organization', '企业文库', '企业文库', 0, 1, 1, 1 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM `KnowledgeBase` WHERE `OwnerId` = 1 AND `TenantTypeId` = 'Organization' AND `ParentId` = 0);
