-- Core (006): organizations, users, teams, permissions, positions, areas, categories, tags,
-- following and user ship. MariaDB, lower_case_table_names=1.

DROP TABLE IF EXISTS `Organization`;
CREATE TABLE `Organization` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `Name` varchar(255) NULL,
  `Logo` bigint NULL,
  `Description` text NULL,
  `IsPublic` tinyint(1) NOT NULL,
  `ParentId` bigint NOT NULL,
  `Depth` int NOT NULL,
  `Path` varchar(1024) NULL,
  `UserInCharge` bigint NULL,
  `IsLeaved` tinyint(1) NOT NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `Users`;
CREATE TABLE `Users` (
  `UserId` bigint NOT NULL,
  `UserName` varchar(255) NULL,
  `Password` varchar(255) NULL,
  `Email` varchar(255) NULL,
  `Mobile` varchar(255) NULL,
  `TrueName` varchar(255) NULL,
  `NickName` varchar(255) NULL,
  `IsBanned` tinyint(1) NOT NULL,
  `HasAvatar` tinyint(1) NOT NULL,
  `ExtNumber` varchar(255) NULL,
  `PositionId` bigint NULL,
  `Gender` tinyint(1) NULL,
  `Birthday` datetime NULL,
  `Home` varchar(255) NULL,
  `School` varchar(255) NULL,
  `QQ` varchar(255) NULL,
  `Introduction` text NULL,
  `FeaturedImageId` bigint NOT NULL,
  `Integrity` int NOT NULL,
  `DateCreated` datetime NOT NULL,
  `JoinDate` datetime NULL,
  PRIMARY KEY (`UserId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `UserInTeam`;
CREATE TABLE `UserInTeam` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL,
  `OwnerId` bigint NOT NULL,
  `TenantTypeId` varchar(255) NULL,
  `IsLeader` tinyint(1) NOT NULL,
  `IsManager` tinyint(1) NOT NULL,
  `IsSpectator` tinyint(1) NOT NULL,
  `JoinDate` datetime NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `PermissionInOwner`;
CREATE TABLE `PermissionInOwner` (
  `Id` int NOT NULL AUTO_INCREMENT,
  `PermissionItemKey` varchar(255) NULL,
  `OwnerId` bigint NOT NULL,
  `OwnerTenantTypeId` varchar(255) NULL,
  `ReferenceId` bigint NOT NULL,
  `ReferenceTenantTypeId` varchar(255) NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `UserInRole`;
CREATE TABLE `UserInRole` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL,
  `RoleName` varchar(255) NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `PermissionInRole`;
CREATE TABLE `PermissionInRole` (
  `Id` int NOT NULL AUTO_INCREMENT,
  `PermissionItemKey` varchar(255) NULL,
  `RoleName` varchar(255) NULL,
  `ReferenceId` bigint NOT NULL,
  `ReferenceTenantTypeId` varchar(255) NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `Roles`;
CREATE TABLE `Roles` (
  `RoleName` varchar(128) NOT NULL,
  `DisplayName` varchar(255) NULL,
  `IsBuiltIn` tinyint(1) NOT NULL,
  `ConnectToUser` tinyint(1) NOT NULL,
  `ApplicationId` int NOT NULL,
  PRIMARY KEY (`RoleName`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `PermissionItem`;
CREATE TABLE `PermissionItem` (
  `PermissionItemKey` varchar(128) NOT NULL,
  `ApplicationId` int NOT NULL,
  `Name` varchar(255) NULL,
  `Category` varchar(255) NULL,
  `Description` text NULL,
  `DisplayOrder` int NOT NULL,
  PRIMARY KEY (`PermissionItemKey`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `Position`;
CREATE TABLE `Position` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `Name` varchar(255) NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `Area`;
CREATE TABLE `Area` (
  `Code` varchar(128) NOT NULL,
  `ParentCode` varchar(255) NULL,
  `Depth` int NOT NULL,
  `Path` varchar(1024) NULL,
  `Name` varchar(255) NULL,
  `PostCode` varchar(255) NULL,
  `DisplayOrder` int NOT NULL,
  PRIMARY KEY (`Code`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `Category`;
CREATE TABLE `Category` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `ParentId` bigint NOT NULL,
  `Path` varchar(1024) NULL,
  `Depth` int NOT NULL,
  `UserId` bigint NOT NULL,
  `TenantTypeId` varchar(255) NULL,
  `Name` varchar(255) NULL,
  `Description` text NULL,
  `DisplayOrder` bigint NOT NULL,
  `PropertyNames` varchar(255) NULL,
  `PropertyValues` text NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `ItemInCategory`;
CREATE TABLE `ItemInCategory` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `CategoryId` bigint NOT NULL,
  `ItemId` bigint NOT NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `Tag`;
CREATE TABLE `Tag` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `TagName` varchar(255) NULL,
  `ParentId` bigint NOT NULL,
  `Path` varchar(1024) NULL,
  `Depth` int NOT NULL,
  `Logo` bigint NULL,
  `DisplayOrder` bigint NOT NULL,
  `Description` text NULL,
  `UserCreated` bigint NOT NULL,
  `DateCreated` datetime NOT NULL,
  `OwnerId` bigint NULL,
  `TenantTypeId` varchar(255) NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `TagReference`;
CREATE TABLE `TagReference` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `TagId` bigint NOT NULL,
  `TagName` varchar(255) NULL,
  `ReferenceId` bigint NOT NULL,
  `ReferenceTenantTypeId` varchar(255) NULL,
  `ReferenceCount` bigint NOT NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `TagReferenceRecord`;
CREATE TABLE `TagReferenceRecord` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `TagId` bigint NOT NULL,
  `ReferenceId` bigint NOT NULL,
  `ReferenceTenantTypeId` varchar(255) NULL,
  `UserId` bigint NOT NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `Follow`;
CREATE TABLE `Follow` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL,
  `FollowedUserId` bigint NOT NULL,
  `IsMutual` tinyint(1) NOT NULL,
  `DateCreated` datetime NOT NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

DROP TABLE IF EXISTS `UserShip`;
CREATE TABLE `UserShip` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `ParentUserId` bigint NOT NULL,
  `ChildUserId` bigint NOT NULL,
  `Status` int NOT NULL,
  `DateCreated` datetime NOT NULL,
  PRIMARY KEY (`Id`)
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
