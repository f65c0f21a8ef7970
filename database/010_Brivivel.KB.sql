-- Knowledge bases (Brivivel.KB): the tables are Core's (KnowledgeBase, KnowledgeInBase, Wiki,
-- Attachment, PermissionInRole, ...). Seed: the company's knowledge base (the root that the
-- knowledge-base home shows), with the rights that a team's own base gives its members.

INSERT INTO `KnowledgeBase` (`OwnerId`, `ParentId`, `Path`, `Depth`, `TenantTypeId`, `Name`, `Description`, `InheritPermission`, `IsBuiltIn`, `UserCreated`, `UserModified`)
SELECT 1, 0, '/', 0, 'Organization', '企业文库', '企业文库', 0, 1, 1, 1 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM `KnowledgeBase` WHERE `OwnerId` = 1 AND `TenantTypeId` = 'Organization' AND `ParentId` = 0);

INSERT INTO `PermissionInRole` (`PermissionItemKey`, `RoleName`, `ReferenceId`, `ReferenceTenantTypeId`)
SELECT k.`PermissionItemKey`, 'TeamMember', kb.`Id`, 'KnowledgeBase'
FROM `KnowledgeBase` kb
JOIN (SELECT 'KB_View' AS `PermissionItemKey` UNION ALL SELECT 'Attachment_View' UNION ALL SELECT 'Attachment_Upload'
      UNION ALL SELECT 'Attachment_Download' UNION ALL SELECT 'Wiki_View' UNION ALL SELECT 'Wiki_Edit' UNION ALL SELECT 'Wiki_Create') k
WHERE kb.`OwnerId` = 1 AND kb.`TenantTypeId` = 'Organization' AND kb.`ParentId` = 0
  AND NOT EXISTS (SELECT 1 FROM `PermissionInRole` p WHERE p.`ReferenceId` = kb.`Id` AND p.`ReferenceTenantTypeId` = 'KnowledgeBase' AND p.`RoleName` = 'TeamMember' AND p.`PermissionItemKey` = k.`PermissionItemKey`);
