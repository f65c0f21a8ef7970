-- Tables of Brivivel.Project (015): projects (PetaPoco entity ProjectEntity, a Team; members live
-- in Core's UserInTeam with TenantTypeId 'Project'). OrganizationId is the column the
-- administrators' project search filters on.

CREATE TABLE IF NOT EXISTS `Project` (
  `Id` bigint NOT NULL,
  `Name` varchar(255) NULL,
  `Logo` bigint NULL,
  `Description` text NULL,
  `IsPublic` tinyint(1) NOT NULL DEFAULT 0,
  `Progress` int NOT NULL DEFAULT 0,
  `Status` int NOT NULL DEFAULT 0,
  `UserInCharge` bigint NOT NULL DEFAULT 0,
  `UserCreated` bigint NOT NULL DEFAULT 0,
  `UserModified` bigint NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL,
  `DateModified` datetime NOT NULL,
  `DateStarted` datetime NOT NULL,
  `DateFinished` datetime NULL,
  `DateToFinish` datetime NOT NULL,
  `OrganizationId` bigint NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Project_UserInCharge` (`UserInCharge`),
  KEY `IX_Project_UserCreated` (`UserCreated`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
