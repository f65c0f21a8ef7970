-- Core (006_BrivivelCore): tables of the entities that Core's source maps, PetaPoco
-- ([TableName]/[PrimaryKey]) and NHibernate.Mapping.Attributes ([Class(Table = ...)]), plus the
-- tables that Core's repository SQL names without an entity (ActivityInUserBox).
-- Column names are the mapped property names; the server runs with lower_case_table_names=1.
-- No seed data here.

-- Activities ---------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `Activity` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `OwnerId` bigint NOT NULL DEFAULT 0,
  `OwnerType` varchar(64) NULL,
  `ActivityItemKey` varchar(64) NULL,
  `ApplicationId` int NOT NULL DEFAULT 0,
  `UserId` bigint NOT NULL DEFAULT 0,
  `SourceId` bigint NOT NULL DEFAULT 0,
  `SourceTenantTypeId` varchar(64) NULL,
  `ReferenceId` bigint NOT NULL DEFAULT 0,
  `ReferenceTenantTypeId` varchar(64) NULL,
  `IsInSiteBox` tinyint(1) NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `LastModified` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (`Id`),
  KEY `IX_Activity_Owner` (`OwnerId`, `OwnerType`),
  KEY `IX_Activity_Source` (`SourceId`, `SourceTenantTypeId`),
  KEY `IX_Activity_LastModified` (`LastModified`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- A user's activity inbox: ActivityRepository inserts (UserId, ActivityId) rows; no entity.
CREATE TABLE IF NOT EXISTS `ActivityInUserBox` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `ActivityId` bigint NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_ActivityInUserBox_User` (`UserId`, `ActivityId`),
  KEY `IX_ActivityInUserBox_ActivityId` (`ActivityId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Advertisements -----------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `AdvertisingPosition` (
  `Id` varchar(64) NOT NULL,
  `Description` text NULL,
  `FeaturedImage` varchar(512) NULL,
  `Width` int NOT NULL DEFAULT 0,
  `Height` int NOT NULL DEFAULT 0,
  `IsEnable` tinyint(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Announcements ------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `Announcement` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `Subject` varchar(255) NULL,
  `Body` longtext NULL,
  `Url` varchar(1024) NULL,
  `UserId` bigint NOT NULL DEFAULT 0,
  `OwnerId` bigint NOT NULL DEFAULT 0,
  `TenantTypeId` varchar(64) NULL,
  `DisplayOrder` bigint NOT NULL DEFAULT 0,
  `DateExpired` datetime NULL,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `LastModified` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (`Id`),
  KEY `IX_Announcement_Owner` (`OwnerId`, `TenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Areas --------------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `Area` (
  `Code` varchar(64) NOT NULL,
  `ParentCode` varchar(64) NULL,
  `Depth` int NOT NULL DEFAULT 0,
  `Path` varchar(512) NULL,
  `Name` varchar(128) NULL,
  `PostCode` varchar(32) NULL,
  `DisplayOrder` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`Code`),
  KEY `IX_Area_ParentCode` (`ParentCode`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Attachments (Knowledge's columns, then the attachment's own) --------------------------------

CREATE TABLE IF NOT EXISTS `Attachment` (
  `Id` bigint NOT NULL,
  `ReferenceId` bigint NOT NULL DEFAULT 0,
  `Name` varchar(255) NULL,
  `Summary` text NULL,
  `Version` int NOT NULL DEFAULT 0,
  `MediaType` int NOT NULL DEFAULT 0,
  `UserCreated` bigint NOT NULL DEFAULT 0,
  `UserModified` bigint NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `DateModified` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `StoreName` varchar(255) NULL,
  `StorePath` varchar(512) NULL,
  `Size` bigint NOT NULL DEFAULT 0,
  `Extension` varchar(32) NULL,
  `ContentType` varchar(128) NULL,
  `ImageWidth` int NOT NULL DEFAULT 0,
  `ImageHeight` int NOT NULL DEFAULT 0,
  `HasThumbnail` tinyint(1) NULL,
  `HtmlPreview` tinyint(1) NULL,
  `VideoPlay` tinyint(1) NULL,
  `PageCount` int NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Attachment_ReferenceId` (`ReferenceId`),
  KEY `IX_Attachment_UserCreated` (`UserCreated`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Attitudes ----------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `Attitude` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `ObjectId` bigint NOT NULL DEFAULT 0,
  `TenantTypeId` varchar(64) NULL,
  `SupportCount` int NOT NULL DEFAULT 0,
  `OpposeCount` int NOT NULL DEFAULT 0,
  `Result` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_Attitude_Object` (`ObjectId`, `TenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AttitudeRecord` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `ObjectId` bigint NOT NULL DEFAULT 0,
  `TenantTypeId` varchar(64) NULL,
  `IsSupport` tinyint(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_AttitudeRecord_User` (`UserId`, `ObjectId`, `TenantTypeId`),
  KEY `IX_AttitudeRecord_Object` (`ObjectId`, `TenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AttitudeSetting` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `TenantTypeId` varchar(64) NULL,
  `Mode` int NOT NULL DEFAULT 0,
  `Style` int NOT NULL DEFAULT 0,
  `AllowReverse` tinyint(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_AttitudeSetting_TenantTypeId` (`TenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Categories ---------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `Category` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `ParentId` bigint NOT NULL DEFAULT 0,
  `Path` varchar(512) NULL,
  `Depth` int NOT NULL DEFAULT 0,
  `UserId` bigint NOT NULL DEFAULT 0,
  `TenantTypeId` varchar(64) NULL,
  `Name` varchar(255) NULL,
  `Description` text NULL,
  `DisplayOrder` bigint NOT NULL DEFAULT 0,
  `PropertyNames` text NULL,
  `PropertyValues` text NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Category_ParentId` (`ParentId`),
  KEY `IX_Category_User` (`UserId`, `TenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ItemInCategory` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `CategoryId` bigint NOT NULL DEFAULT 0,
  `ItemId` bigint NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_ItemInCategory_CategoryId` (`CategoryId`),
  KEY `IX_ItemInCategory_ItemId` (`ItemId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Comments -----------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `Comment` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `ParentId` bigint NOT NULL DEFAULT 0,
  `ReplyId` bigint NOT NULL DEFAULT 0,
  `ReferenceId` bigint NOT NULL DEFAULT 0,
  `ReferenceTenantTypeId` varchar(64) NULL,
  `ReferenceOwnerId` bigint NOT NULL DEFAULT 0,
  `UserId` bigint NOT NULL DEFAULT 0,
  `Author` varchar(64) NULL,
  `Subject` varchar(255) NULL,
  `Body` mediumtext NULL,
  `ChildCount` int NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `AttachmentIds` text NULL,
  `PropertyNames` text NULL,
  `PropertyValues` text NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Comment_Reference` (`ReferenceId`, `ReferenceTenantTypeId`),
  KEY `IX_Comment_ParentId` (`ParentId`),
  KEY `IX_Comment_UserId` (`UserId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Discussions (Team's columns; Team.TenantTypeId is not mapped) -------------------------------

CREATE TABLE IF NOT EXISTS `Discussion` (
  `Id` bigint NOT NULL,
  `Name` varchar(255) NULL,
  `Logo` bigint NULL,
  `Description` text NULL,
  `IsPublic` tinyint(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Following ----------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `Follow` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `FollowedUserId` bigint NOT NULL DEFAULT 0,
  `IsMutual` tinyint(1) NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (`Id`),
  KEY `IX_Follow_User` (`UserId`, `FollowedUserId`),
  KEY `IX_Follow_FollowedUserId` (`FollowedUserId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Knowledge management -----------------------------------------------------------------------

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

CREATE TABLE IF NOT EXISTS `KnowledgeBaseMember` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `KBId` bigint NOT NULL DEFAULT 0,
  `UserId` bigint NOT NULL DEFAULT 0,
  `IsManager` tinyint(1) NOT NULL DEFAULT 0,
  `IsExpert` tinyint(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_KnowledgeBaseMember_KBId` (`KBId`, `UserId`),
  KEY `IX_KnowledgeBaseMember_UserId` (`UserId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `KnowledgeInBase` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `KBId` bigint NOT NULL DEFAULT 0,
  `KnowledgeId` bigint NOT NULL DEFAULT 0,
  `TenantTypeId` varchar(64) NULL,
  `InheritPermission` tinyint(1) NOT NULL DEFAULT 0,
  `HitCount` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_KnowledgeInBase_KBId` (`KBId`, `TenantTypeId`),
  KEY `IX_KnowledgeInBase_KnowledgeId` (`KnowledgeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `KnowledgeTemplate` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `Name` varchar(255) NULL,
  `Body` longtext NULL,
  `Description` text NULL,
  `Logo` bigint NULL,
  `IsEnabled` tinyint(1) NOT NULL DEFAULT 0,
  `UserCreated` bigint NOT NULL DEFAULT 0,
  `UserModified` bigint NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `DateModified` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Messaging ----------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `UserInSession` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `SessionId` bigint NOT NULL DEFAULT 0,
  `UserId` bigint NOT NULL DEFAULT 0,
  `LastReadMessageId` bigint NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_UserInSession_User` (`UserId`, `SessionId`),
  KEY `IX_UserInSession_SessionId` (`SessionId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Permissions --------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `PermissionInOwner` (
  `Id` int NOT NULL AUTO_INCREMENT,
  `PermissionItemKey` varchar(64) NULL,
  `OwnerId` bigint NOT NULL DEFAULT 0,
  `OwnerTenantTypeId` varchar(64) NULL,
  `ReferenceId` bigint NOT NULL DEFAULT 0,
  `ReferenceTenantTypeId` varchar(64) NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_PermissionInOwner_Reference` (`ReferenceId`, `ReferenceTenantTypeId`),
  KEY `IX_PermissionInOwner_Owner` (`OwnerId`, `OwnerTenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `PermissionInRole` (
  `Id` int NOT NULL AUTO_INCREMENT,
  `PermissionItemKey` varchar(64) NULL,
  `RoleName` varchar(64) NULL,
  `ReferenceId` bigint NOT NULL DEFAULT 0,
  `ReferenceTenantTypeId` varchar(64) NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_PermissionInRole_Reference` (`ReferenceId`, `ReferenceTenantTypeId`),
  KEY `IX_PermissionInRole_RoleName` (`RoleName`)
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

-- Points -------------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `PointCategory` (
  `CategoryKey` varchar(64) NOT NULL,
  `CategoryName` varchar(64) NULL,
  `Unit` varchar(32) NULL,
  `QuotaPerDay` int NOT NULL DEFAULT 0,
  `Description` text NULL,
  `DisplayOrder` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`CategoryKey`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Positions ----------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `Position` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `Name` varchar(32) NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Position_Name` (`Name`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Recommendations ----------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `RecommendType` (
  `Id` varchar(64) NOT NULL,
  `TenantTypeId` varchar(64) NULL,
  `Name` varchar(128) NULL,
  `Description` text NULL,
  `HasFeaturedImage` tinyint(1) NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (`Id`),
  KEY `IX_RecommendType_TenantTypeId` (`TenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Reminders ----------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `Reminder` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `ObjectId` bigint NOT NULL DEFAULT 0,
  `TenantTypeId` varchar(64) NULL,
  `Body` text NULL,
  `DateRemind` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `Ahead` int NOT NULL DEFAULT -1,
  `DateNextRemind` datetime NULL,
  `Period` int NOT NULL DEFAULT -1,
  `IsEffective` tinyint(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_Reminder_User` (`UserId`, `ObjectId`, `TenantTypeId`),
  KEY `IX_Reminder_Tenant` (`ObjectId`, `TenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Requests (NHibernate: RequestEntity, RequestReceivers) -------------------------------------

CREATE TABLE IF NOT EXISTS `Request` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserProcessor` bigint NULL,
  `UserSender` bigint NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `Status` int NOT NULL DEFAULT 0,
  `Type` varchar(64) NULL,
  `RelativeObjectName` varchar(255) NULL,
  `RelativeObjectId` bigint NULL,
  `RelativeObjectUrl` varchar(1024) NULL,
  `Reason` text NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Request_UserSender` (`UserSender`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `RequestReceiver` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `RequestId` bigint NOT NULL DEFAULT 0,
  `UserId` bigint NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_RequestReceiver_RequestId` (`RequestId`),
  KEY `IX_RequestReceiver_UserId` (`UserId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Tags ---------------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS `Tag` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `TagName` varchar(128) NULL,
  `ParentId` bigint NOT NULL DEFAULT 0,
  `Path` varchar(512) NULL,
  `Depth` int NOT NULL DEFAULT 0,
  `Logo` bigint NULL,
  `DisplayOrder` bigint NOT NULL DEFAULT 0,
  `Description` text NULL,
  `UserCreated` bigint NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `OwnerId` bigint NULL,
  `TenantTypeId` varchar(64) NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Tag_TagName` (`TagName`),
  KEY `IX_Tag_ParentId` (`ParentId`),
  KEY `IX_Tag_Owner` (`OwnerId`, `TenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `TagReference` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `TagId` bigint NOT NULL DEFAULT 0,
  `TagName` varchar(128) NULL,
  `ReferenceId` bigint NOT NULL DEFAULT 0,
  `ReferenceTenantTypeId` varchar(64) NULL,
  `ReferenceCount` bigint NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_TagReference_TagId` (`TagId`),
  KEY `IX_TagReference_Reference` (`ReferenceId`, `ReferenceTenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `TagReferenceRecord` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `TagId` bigint NOT NULL DEFAULT 0,
  `ReferenceId` bigint NOT NULL DEFAULT 0,
  `ReferenceTenantTypeId` varchar(64) NULL,
  `UserId` bigint NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_TagReferenceRecord_TagId` (`TagId`),
  KEY `IX_TagReferenceRecord_Reference` (`ReferenceId`, `ReferenceTenantTypeId`),
  KEY `IX_TagReferenceRecord_UserId` (`UserId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Users --------------------------------------------------------------------------------------

-- The columns of User.cs; other columns come with issue F.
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

-- User links (NHibernate: UserShipEntity) ----------------------------------------------------

CREATE TABLE IF NOT EXISTS `UserShip` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `ParentUserId` bigint NOT NULL DEFAULT 0,
  `ChildUserId` bigint NOT NULL DEFAULT 0,
  `Status` int NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (`Id`),
  KEY `IX_UserShip_ParentUserId` (`ParentUserId`),
  KEY `IX_UserShip_ChildUserId` (`ChildUserId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Wikis (Knowledge's columns, then the wiki's own) -------------------------------------------

CREATE TABLE IF NOT EXISTS `Wiki` (
  `Id` bigint NOT NULL,
  `ReferenceId` bigint NOT NULL DEFAULT 0,
  `Name` varchar(255) NULL,
  `Summary` text NULL,
  `Version` int NOT NULL DEFAULT 0,
  `MediaType` int NOT NULL DEFAULT 0,
  `UserCreated` bigint NOT NULL DEFAULT 0,
  `UserModified` bigint NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `DateModified` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `Body` longtext NULL,
  `Logo` bigint NULL,
  `IsDraft` tinyint(1) NOT NULL DEFAULT 0,
  `IsShared` tinyint(1) NOT NULL DEFAULT 0,
  `UserLocked` bigint NOT NULL DEFAULT 0,
  `DateLocked` datetime NULL,
  `Attachment` text NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Wiki_ReferenceId` (`ReferenceId`, `IsDraft`),
  KEY `IX_Wiki_UserCreated` (`UserCreated`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
