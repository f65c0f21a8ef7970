-- Tables of Brivivel.Task (018): tasks and their members (one row per user and task, roles as
-- RoleInTask flags), from the NHibernate mappings of TaskEntity and TaskMember.

CREATE TABLE IF NOT EXISTS `Task` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `Name` varchar(255) NULL,
  `Description` text NULL,
  `UserCreated` bigint NOT NULL DEFAULT 0,
  `UserIncharge` bigint NOT NULL DEFAULT 0,
  `UserModified` bigint NOT NULL DEFAULT 0,
  `IsPrivate` tinyint(1) NOT NULL DEFAULT 0,
  `OwnerId` bigint NOT NULL DEFAULT 0,
  `TenantTypeId` varchar(64) NULL,
  `Status` int NOT NULL DEFAULT 0,
  `WorkingHours` float NULL,
  `Attachments` text NULL,
  `DateToStart` datetime NOT NULL,
  `DateToFinish` datetime NULL,
  `DateFinished` datetime NULL,
  `DateCreated` datetime NOT NULL,
  `DateModified` datetime NOT NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Task_Owner` (`OwnerId`, `TenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `TaskMember` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `TaskId` bigint NOT NULL DEFAULT 0,
  `RoleInTask` int NOT NULL DEFAULT 0,
  `WorkingHours` float NOT NULL DEFAULT 0,
  `Receipted` tinyint(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_TaskMember_TaskId` (`TaskId`),
  KEY `IX_TaskMember_UserId` (`UserId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
