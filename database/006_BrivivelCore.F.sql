-- Core (006_BrivivelCore), part F: organizations, users, teams, permissions.
-- The Organization table (the entity is new), and the seed: the company (root of the
-- organization tree), the organization of departed staff, the roles of RoleNames, the permission
-- items of the PermissionItemKeys extensions and the first administrator. The other tables of
-- these components are in 006_BrivivelCore.sql; the seeded ones are repeated here as they stand
-- there, so that this file loads before or after it.

CREATE TABLE IF NOT EXISTS `Organization` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `Name` varchar(255) NULL,
  `Logo` bigint NULL,
  `Description` text NULL,
  `IsPublic` tinyint(1) NOT NULL DEFAULT 0,
  `ParentId` bigint NOT NULL DEFAULT 0,
  `Depth` int NOT NULL DEFAULT 0,
  `Path` varchar(1024) NULL,
  `UserInCharge` bigint NULL,
  `IsLeaved` tinyint(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_Organization_ParentId` (`ParentId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Users` (
  `UserId` bigint NOT NULL,
  `UserName` varchar(64) NULL,
  `Password` varchar(255) NULL,
  `Email` varchar(255) NULL,
  `Mobile` varchar(32) NULL,
  `TrueName` varchar(64) NULL,
  `NickName` varchar(64) NULL,
  `IsBanned` tinyint(1) NOT NULL DEFAULT 0,
  `HasAvatar` tinyint(1) NOT NULL DEFAULT 0,
  `ExtNumber` varchar(32) NULL,
  `PositionId` bigint NULL,
  `Gender` tinyint(1) NULL,
  `Birthday` datetime NULL,
  `Home` varchar(255) NULL,
  `School` varchar(255) NULL,
  `QQ` varchar(32) NULL,
  `Introduction` text NULL,
  `FeaturedImageId` bigint NOT NULL DEFAULT 0,
  `Integrity` int NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `JoinDate` datetime NULL,
  PRIMARY KEY (`UserId`),
  KEY `IX_Users_UserName` (`UserName`),
  KEY `IX_Users_Email` (`Email`),
  KEY `IX_Users_Mobile` (`Mobile`),
  KEY `IX_Users_PositionId` (`PositionId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `UserInTeam` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `OwnerId` bigint NOT NULL DEFAULT 0,
  `TenantTypeId` varchar(64) NULL,
  `IsLeader` tinyint(1) NOT NULL DEFAULT 0,
  `IsManager` tinyint(1) NOT NULL DEFAULT 0,
  `IsSpectator` tinyint(1) NOT NULL DEFAULT 0,
  `JoinDate` datetime NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_UserInTeam_UserId` (`UserId`, `TenantTypeId`),
  KEY `IX_UserInTeam_OwnerId` (`OwnerId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Roles` (
  `RoleName` varchar(64) NOT NULL,
  `DisplayName` varchar(128) NULL,
  `IsBuiltIn` tinyint(1) NOT NULL DEFAULT 0,
  `ConnectToUser` tinyint(1) NOT NULL DEFAULT 0,
  `ApplicationId` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`RoleName`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `UserInRole` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `RoleName` varchar(64) NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_UserInRole_UserId` (`UserId`),
  KEY `IX_UserInRole_RoleName` (`RoleName`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `PermissionItem` (
  `PermissionItemKey` varchar(64) NOT NULL,
  `ApplicationId` int NOT NULL DEFAULT 0,
  `Name` varchar(128) NULL,
  `Category` varchar(64) NULL,
  `Description` text NULL,
  `DisplayOrder` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`PermissionItemKey`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Seed: the company (root of the organization tree) and the organization of departed staff.
INSERT INTO `Organization` (`Id`, `Name`, `Logo`, `Description`, `IsPublic`, `ParentId`, `Depth`, `Path`, `UserInCharge`, `IsLeaved`) VALUES
  (1, '我的公司', NULL, '', 1, 0, 0, '/', NULL, 0),
  (2, '离职员工', NULL, '', 0, 1, 1, '/1/', NULL, 1);

-- Roles of RoleNames.
INSERT INTO `Roles` (`RoleName`, `DisplayName`, `IsBuiltIn`, `ConnectToUser`, `ApplicationId`) VALUES
  ('Administrator', '超级管理员', 1, 1, 0),
  ('RegistedUser', '注册用户', 1, 0, 0),
  ('TeamMember', '团队成员', 1, 0, 0),
  ('DemoUser', '演示用户', 1, 1, 0);

-- Permission items of the PermissionItemKeys extensions, by PermissionCategories.
INSERT INTO `PermissionItem` (`PermissionItemKey`, `ApplicationId`, `Name`, `Category`, `Description`, `DisplayOrder`) VALUES
  ('KB_View', 0, '浏览文库', '文库', '', 1),
  ('KB_AddKnowledge', 0, '发布知识', '文库', '', 2),
  ('KB_Manage', 0, '管理文库', '文库', '', 3),
  ('Attachment_View', 0, '浏览文档', '文档', '', 11),
  ('Attachment_Upload', 0, '上传文档', '文档', '', 12),
  ('Attachment_Download', 0, '下载文档', '文档', '', 13),
  ('Attachment_Delete', 0, '删除文档', '文档', '', 14),
  ('Wiki_View', 0, '浏览文章', '文章', '', 21),
  ('Wiki_Create', 0, '创建文章', '文章', '', 22),
  ('Wiki_Edit', 0, '编辑文章', '文章', '', 23),
  ('Wiki_Delete', 0, '删除文章', '文章', '', 24);

-- The first administrator: user name admin, password Admin@123 (stored as UserService.EncodePassword
-- stores it: MD5, lower-case hex), in the company and in the administrators' role.
INSERT INTO `Users` (`UserId`, `UserName`, `Password`, `Email`, `Mobile`, `TrueName`, `NickName`, `IsBanned`, `HasAvatar`, `ExtNumber`, `PositionId`, `Gender`, `Birthday`, `Home`, `School`, `QQ`, `Introduction`, `FeaturedImageId`, `Integrity`, `DateCreated`, `JoinDate`) VALUES
  (1, 'admin', '0e7517141fb53f21ee439b355b5a1d0a', NULL, NULL, '管理员', 'admin', 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, UTC_TIMESTAMP(), UTC_TIMESTAMP());

INSERT INTO `UserInTeam` (`UserId`, `OwnerId`, `TenantTypeId`, `IsLeader`, `IsManager`, `IsSpectator`, `JoinDate`) VALUES
  (1, 1, 'Organization', 0, 0, 0, UTC_TIMESTAMP());

INSERT INTO `UserInRole` (`UserId`, `RoleName`) VALUES
  (1, 'Administrator');
