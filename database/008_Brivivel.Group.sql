-- Tables of Brivivel.Group (008): groups (PetaPoco entity GroupEntity, a Team; members live in
-- Core's UserInTeam with TenantTypeId 'Group', join applications in Core's Request with type
-- 'ApplyJoinGroup'). JoinMethod: 0 apply (a manager accepts), 1 join at once.

CREATE TABLE IF NOT EXISTS `Group` (
  `Id` bigint NOT NULL,
  `Name` varchar(255) NULL,
  `Logo` bigint NULL,
  `Description` text NULL,
  `IsPublic` tinyint(1) NOT NULL DEFAULT 0,
  `JoinMethod` int NOT NULL DEFAULT 0,
  `UserInCharge` bigint NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL,
  `DateModified` datetime NOT NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Group_UserInCharge` (`UserInCharge`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
