-- Schema and seed of Brivivel.Core (006): its tables, then what a new site needs: the company's
-- root organization, the roles, the permission items, the administrator (admin / Admin@123, the
-- password stored as UserService.EncodePassword stores it), point categories and items, the site
-- settings and the system tasks.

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

CREATE TABLE IF NOT EXISTS `Message` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `Body` text NULL,
  `Attachments` text NULL,
  `DateCreated` datetime NOT NULL,
  `PostWay` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_Message_UserId` (`UserId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `MessageSession` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `OwnerId` bigint NOT NULL DEFAULT 0,
  `OwnerType` varchar(64) NULL,
  `LastMessageId` bigint NOT NULL DEFAULT 0,
  `LastMessageDate` datetime NOT NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_MessageSession_Owner` (`OwnerId`, `OwnerType`),
  KEY `IX_MessageSession_UserId` (`UserId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `MessageInSession` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `SessionId` bigint NOT NULL DEFAULT 0,
  `MessageId` bigint NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_MessageInSession_SessionId` (`SessionId`, `MessageId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `UserInSession` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `SessionId` bigint NOT NULL DEFAULT 0,
  `UserId` bigint NOT NULL DEFAULT 0,
  `LastReadMessageId` bigint NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  UNIQUE KEY `UX_UserInSession` (`UserId`, `SessionId`),
  KEY `IX_UserInSession_SessionId` (`SessionId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Notice` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `FromUserId` bigint NOT NULL DEFAULT 0,
  `ToUserId` bigint NOT NULL DEFAULT 0,
  `Title` varchar(255) NULL,
  `Content` text NULL,
  `Url` varchar(1024) NULL,
  `PageWidth` int NOT NULL DEFAULT 0,
  `ObjectId` bigint NOT NULL DEFAULT 0,
  `TenantTypeId` varchar(64) NULL,
  `IsHandled` tinyint(1) NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Notice_ToUserId` (`ToUserId`, `IsHandled`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Reminder` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `ObjectId` bigint NOT NULL DEFAULT 0,
  `TenantTypeId` varchar(64) NULL,
  `Body` text NULL,
  `DateRemind` datetime NOT NULL,
  `Ahead` int NOT NULL DEFAULT -1,
  `DateNextRemind` datetime NULL,
  `Period` int NOT NULL DEFAULT -1,
  `IsEffective` tinyint(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_Reminder_User` (`UserId`, `ObjectId`, `TenantTypeId`),
  KEY `IX_Reminder_Tenant` (`ObjectId`, `TenantTypeId`),
  KEY `IX_Reminder_DateNextRemind` (`IsEffective`, `DateNextRemind`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Request` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserProcessor` bigint NULL,
  `UserSender` bigint NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL,
  `Status` int NOT NULL DEFAULT 0,
  `Type` varchar(64) NULL,
  `RelativeObjectName` varchar(255) NULL,
  `RelativeObjectId` bigint NULL,
  `RelativeObjectUrl` varchar(1024) NULL,
  `Reason` text NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Request_Status` (`Status`, `Type`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `RequestReceiver` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `RequestId` bigint NOT NULL DEFAULT 0,
  `UserId` bigint NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_RequestReceiver_UserId` (`UserId`),
  KEY `IX_RequestReceiver_RequestId` (`RequestId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `EmailOutbox` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `EmailAddress` varchar(255) NULL,
  `UserName` varchar(255) NULL,
  `Password` varchar(255) NULL,
  `Host` varchar(255) NULL,
  `Port` int NOT NULL DEFAULT 25,
  `EnableSsl` tinyint(1) NOT NULL DEFAULT 0,
  `RequireCredential` tinyint(1) NOT NULL DEFAULT 1,
  `ForceAsMailFrom` tinyint(1) NOT NULL DEFAULT 1,
  `DailyLimit` int NOT NULL DEFAULT 9999,
  `TodaySendCount` int NOT NULL DEFAULT 0,
  `DateLastSend` datetime NOT NULL DEFAULT '2000-01-01 00:00:00',
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `EmailQueue` (
  `Id` int NOT NULL AUTO_INCREMENT,
  `Priority` int NOT NULL DEFAULT 0,
  `MailFrom` varchar(512) NULL,
  `MailTo` text NULL,
  `MailCc` text NULL,
  `MailBcc` text NULL,
  `Subject` varchar(1024) NULL,
  `Body` mediumtext NULL,
  `IsBodyHtml` tinyint(1) NOT NULL DEFAULT 0,
  `NumberOfTries` int NOT NULL DEFAULT 0,
  `NextTryTime` datetime NOT NULL,
  `DateCreated` datetime NOT NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_EmailQueue_NextTryTime` (`NextTryTime`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS Counts (
    Id bigint NOT NULL AUTO_INCREMENT,
    TenantTypeId varchar(64) NOT NULL,
    CountType varchar(64) NOT NULL DEFAULT '',
    ObjectId bigint NOT NULL,
    StatisticsCount int NOT NULL DEFAULT 0,
    PRIMARY KEY (Id),
    UNIQUE KEY UK_Counts (TenantTypeId, CountType, ObjectId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS CountsPerDay (
    Id bigint NOT NULL AUTO_INCREMENT,
    TenantTypeId varchar(64) NOT NULL,
    CountType varchar(64) NOT NULL DEFAULT '',
    ObjectId bigint NOT NULL,
    ReferenceDate datetime NOT NULL,
    StatisticsCount int NOT NULL DEFAULT 0,
    PRIMARY KEY (Id),
    UNIQUE KEY UK_CountsPerDay (TenantTypeId, CountType, ObjectId, ReferenceDate)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS Favorite (
    Id bigint NOT NULL AUTO_INCREMENT,
    UserId bigint NOT NULL,
    ReferenceId bigint NOT NULL,
    ReferenceTenantTypeId varchar(64) NOT NULL,
    FavoriteItemKey varchar(64) NULL,
    DateCreated datetime NOT NULL,
    PRIMARY KEY (Id),
    KEY IX_Favorite_User (UserId, ReferenceTenantTypeId),
    KEY IX_Favorite_Reference (ReferenceId, ReferenceTenantTypeId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS PointCategory (
    CategoryKey varchar(64) NOT NULL,
    CategoryName varchar(64) NOT NULL,
    Unit varchar(16) NULL,
    QuotaPerDay int NOT NULL DEFAULT 0,
    Description varchar(255) NULL,
    DisplayOrder int NOT NULL DEFAULT 0,
    PRIMARY KEY (CategoryKey)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS PointItem (
    ItemKey varchar(64) NOT NULL,
    ApplicationId int NOT NULL DEFAULT 0,
    ItemName varchar(64) NOT NULL,
    DisplayOrder int NOT NULL DEFAULT 0,
    ExperiencePoints int NOT NULL DEFAULT 0,
    ReputationPoints int NOT NULL DEFAULT 0,
    TradePoints int NOT NULL DEFAULT 0,
    Description varchar(255) NULL,
    PRIMARY KEY (ItemKey)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS PointRecord (
    Id bigint NOT NULL AUTO_INCREMENT,
    UserId bigint NOT NULL,
    PointItemName varchar(64) NOT NULL,
    Description varchar(512) NULL,
    ExperiencePoints int NOT NULL DEFAULT 0,
    ReputationPoints int NOT NULL DEFAULT 0,
    TradePoints int NOT NULL DEFAULT 0,
    IsIncome tinyint(1) NOT NULL DEFAULT 0,
    DateCreated datetime NOT NULL,
    PRIMARY KEY (Id),
    KEY IX_PointRecord_User (UserId, DateCreated)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS OwnerData (
    Id bigint NOT NULL AUTO_INCREMENT,
    OwnerId bigint NOT NULL,
    TenantTypeId varchar(64) NOT NULL,
    DataKey varchar(64) NOT NULL,
    LongValue bigint NOT NULL DEFAULT 0,
    DecimalValue decimal(18,4) NOT NULL DEFAULT 0,
    PRIMARY KEY (Id),
    UNIQUE KEY UK_OwnerData (OwnerId, TenantTypeId, DataKey),
    KEY IX_OwnerData_Key (TenantTypeId, DataKey)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS SystemData (
    DataKey varchar(64) NOT NULL,
    LongValue bigint NOT NULL DEFAULT 0,
    DecimalValue decimal(18,4) NOT NULL DEFAULT 0,
    PRIMARY KEY (DataKey)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS RecommendType (
    Id varchar(64) NOT NULL,
    TenantTypeId varchar(64) NULL,
    Name varchar(64) NOT NULL,
    Description varchar(255) NULL,
    HasFeaturedImage tinyint(1) NOT NULL DEFAULT 0,
    DateCreated datetime NOT NULL,
    PRIMARY KEY (Id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS RecommendItem (
    Id bigint NOT NULL AUTO_INCREMENT,
    TenantTypeId varchar(64) NULL,
    RecommendTypeId varchar(64) NOT NULL,
    ItemId bigint NOT NULL DEFAULT 0,
    ItemName varchar(255) NULL,
    FeaturedImage bigint NULL,
    ReferrerId bigint NOT NULL DEFAULT 0,
    ReferrerName varchar(64) NULL,
    UserId bigint NOT NULL DEFAULT 0,
    ExpiredDate datetime NULL,
    IsLink tinyint(1) NOT NULL DEFAULT 0,
    LinkAddress varchar(1024) NULL,
    DisplayOrder bigint NOT NULL DEFAULT 0,
    DateCreated datetime NOT NULL,
    PRIMARY KEY (Id),
    KEY IX_RecommendItem_Type (RecommendTypeId, DisplayOrder),
    KEY IX_RecommendItem_Item (ItemId, TenantTypeId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS AdvertisingPosition (
    Id varchar(64) NOT NULL,
    Description varchar(255) NULL,
    FeaturedImage varchar(512) NULL,
    Width int NOT NULL DEFAULT 0,
    Height int NOT NULL DEFAULT 0,
    IsEnable tinyint(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (Id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS Advertising (
    Id bigint NOT NULL AUTO_INCREMENT,
    Name varchar(255) NOT NULL,
    AdvertisingType int NOT NULL DEFAULT 0,
    Body text NULL,
    TextStyle varchar(255) NULL,
    StartDate datetime NULL,
    EndDate datetime NULL,
    IsEnable tinyint(1) NOT NULL DEFAULT 1,
    DisplayOrder bigint NOT NULL DEFAULT 0,
    DateCreated datetime NOT NULL,
    LastModified datetime NOT NULL,
    PRIMARY KEY (Id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS AdvertisingsInPositions (
    Id bigint NOT NULL AUTO_INCREMENT,
    AdvertisingId bigint NOT NULL,
    PositionId varchar(64) NOT NULL,
    PRIMARY KEY (Id),
    KEY IX_AdvertisingsInPositions_Advertising (AdvertisingId),
    KEY IX_AdvertisingsInPositions_Position (PositionId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS StarRatingRecord (
    Id bigint NOT NULL AUTO_INCREMENT,
    UserId bigint NOT NULL,
    ObjectId bigint NOT NULL,
    TenantTypeId varchar(64) NOT NULL,
    OwnerId bigint NOT NULL DEFAULT 0,
    Rating int NOT NULL,
    DateCreated datetime NOT NULL,
    PRIMARY KEY (Id),
    UNIQUE KEY UK_StarRatingRecord (UserId, ObjectId, TenantTypeId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS StarRatingResult (
    Id bigint NOT NULL AUTO_INCREMENT,
    ObjectId bigint NOT NULL,
    TenantTypeId varchar(64) NOT NULL,
    OwnerId bigint NOT NULL DEFAULT 0,
    RatingCount int NOT NULL DEFAULT 0,
    RatingSum bigint NOT NULL DEFAULT 0,
    PRIMARY KEY (Id),
    UNIQUE KEY UK_StarRatingResult (ObjectId, TenantTypeId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS ShortUrl (
    Alias varchar(16) NOT NULL,
    Url varchar(1024) NOT NULL,
    DateCreated datetime NOT NULL,
    PRIMARY KEY (Alias),
    KEY IX_ShortUrl_Url (Url(255))
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS ParsedMedia (
    Alias varchar(16) NOT NULL,
    Url varchar(1024) NOT NULL,
    MediaType int NOT NULL DEFAULT 0,
    Name varchar(255) NULL,
    Description text NULL,
    ThumbnailUrl varchar(1024) NULL,
    PlayerUrl varchar(1024) NULL,
    SourceFileUrl varchar(1024) NULL,
    DateCreated datetime NOT NULL,
    PRIMARY KEY (Alias)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS OperationLog (
    Id bigint NOT NULL AUTO_INCREMENT,
    ApplicationId int NOT NULL DEFAULT 0,
    Source varchar(64) NULL,
    OperationType varchar(64) NULL,
    OperationObjectName varchar(255) NULL,
    OperationObjectId bigint NOT NULL DEFAULT 0,
    Description text NULL,
    OperatorUserId bigint NOT NULL DEFAULT 0,
    Operator varchar(64) NULL,
    OperatorIP varchar(64) NULL,
    AccessUrl varchar(1024) NULL,
    DateCreated datetime NOT NULL,
    PRIMARY KEY (Id),
    KEY IX_OperationLog_Date (DateCreated)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Settings` (
  `ClassType` varchar(190) NOT NULL,
  `Settings` longtext NULL,
  PRIMARY KEY (`ClassType`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `SystemTask` (
  `Id` int NOT NULL AUTO_INCREMENT,
  `Name` varchar(255) NULL,
  `TaskRule` varchar(255) NULL,
  `ClassType` varchar(512) NULL,
  `Enabled` tinyint(1) NOT NULL DEFAULT 1,
  `RunAtRestart` tinyint(1) NOT NULL DEFAULT 0,
  `RunAtServer` int NOT NULL DEFAULT 0,
  `IsRunning` tinyint(1) NOT NULL DEFAULT 0,
  `LastStart` datetime NULL,
  `LastEnd` datetime NULL,
  `NextStart` datetime NULL,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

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

CREATE TABLE IF NOT EXISTS `ActivityInUserBox` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `ActivityId` bigint NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_ActivityInUserBox_User` (`UserId`, `ActivityId`),
  KEY `IX_ActivityInUserBox_ActivityId` (`ActivityId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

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

CREATE TABLE IF NOT EXISTS `Discussion` (
  `Id` bigint NOT NULL,
  `Name` varchar(255) NULL,
  `Logo` bigint NULL,
  `Description` text NULL,
  `IsPublic` tinyint(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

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

CREATE TABLE IF NOT EXISTS `Position` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `Name` varchar(32) NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Position_Name` (`Name`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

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

INSERT INTO `Organization` (`Id`, `Name`, `Logo`, `Description`, `IsPublic`, `ParentId`, `Depth`, `Path`, `UserInCharge`, `IsLeaved`) VALUES
  (1, '我的公司', NULL, '', 1, 0, 0, '/', NULL, 0),
  (2, '离职员工', NULL, '', 0, 1, 1, '/1/', NULL, 1);

INSERT INTO `Roles` (`RoleName`, `DisplayName`, `IsBuiltIn`, `ConnectToUser`, `ApplicationId`) VALUES
  ('Administrator', '超级管理员', 1, 1, 0),
  ('RegistedUser', '注册用户', 1, 0, 0),
  ('TeamMember', '团队成员', 1, 0, 0),
  ('DemoUser', '演示用户', 1, 1, 0);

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

INSERT INTO `Users` (`UserId`, `UserName`, `Password`, `Email`, `Mobile`, `TrueName`, `NickName`, `IsBanned`, `HasAvatar`, `ExtNumber`, `PositionId`, `Gender`, `Birthday`, `Home`, `School`, `QQ`, `Introduction`, `FeaturedImageId`, `Integrity`, `DateCreated`, `JoinDate`) VALUES
  (1, 'admin', '0e7517141fb53f21ee439b355b5a1d0a', NULL, NULL, '管理员', 'admin', 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, UTC_TIMESTAMP(), UTC_TIMESTAMP()),
  (2, 'zhangsan', MD5('User@123'), NULL, NULL, '张三', 'zhangsan', 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, UTC_TIMESTAMP(), UTC_TIMESTAMP()),
  (3, 'lisi', MD5('User@123'), NULL, NULL, '李四', 'lisi', 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, UTC_TIMESTAMP(), UTC_TIMESTAMP());

INSERT INTO `UserInTeam` (`UserId`, `OwnerId`, `TenantTypeId`, `IsLeader`, `IsManager`, `IsSpectator`, `JoinDate`) VALUES
  (1, 1, 'Organization', 0, 0, 0, UTC_TIMESTAMP()),
  (2, 1, 'Organization', 0, 0, 0, UTC_TIMESTAMP()),
  (3, 1, 'Organization', 0, 0, 0, UTC_TIMESTAMP());

INSERT INTO `UserInRole` (`UserId`, `RoleName`) VALUES
  (1, 'Administrator');

INSERT IGNORE INTO PointCategory (CategoryKey, CategoryName, Unit, QuotaPerDay, Description, DisplayOrder) VALUES
    ('ExperiencePoints', '经验', '点', 1000, '参与站内活动获得的经验', 1),
    ('ReputationPoints', '威望', '点', 1000, '内容受到认可获得的威望', 2),
    ('TradePoints', '金币', '枚', 1000, '可在站内交易的金币', 3);

INSERT IGNORE INTO PointItem (ItemKey, ApplicationId, ItemName, DisplayOrder, ExperiencePoints, ReputationPoints, TradePoints, Description) VALUES
    ('CreateComment', 0, '发表评论', 1, 1, 0, 1, ''),
    ('DeleteComment', 0, '删除评论', 2, -1, 0, -1, ''),
    ('Suppose', 0, '内容被支持', 3, 1, 1, 0, ''),
    ('Oppose', 0, '内容被反对', 4, 0, -1, 0, ''),
    ('FollowUser', 0, '关注用户', 5, 1, 0, 0, ''),
    ('CancelFollowUser', 0, '取消关注用户', 6, -1, 0, 0, ''),
    ('UploadAttachment', 0, '上传文件', 7, 2, 0, 2, ''),
    ('DeleteAttachment', 0, '删除文件', 8, -2, 0, -2, ''),
    ('CreateWiki', 0, '创建百科', 9, 5, 1, 5, ''),
    ('EditWiki', 0, '编辑百科', 10, 2, 0, 2, ''),
    ('DeleteWiki', 0, '删除百科', 11, -5, -1, -5, ''),
    ('CreateCompanyKnowledge', 0, '创建公司知识', 12, 5, 1, 5, ''),
    ('DeleteCompanyKnowledge', 0, '删除公司知识', 13, -5, -1, -5, ''),
    ('CreateTeamKnowledge', 0, '创建团队知识', 14, 2, 0, 2, ''),
    ('DeleteTeamKnowledge', 0, '删除团队知识', 15, -2, 0, -2, ''),
    ('CreateMicroblog', 0, '发布微博', 16, 1, 0, 1, ''),
    ('DeleteMicroblog', 0, '删除微博', 17, -1, 0, -1, ''),
    ('RecommendUser', 0, '用户被推荐', 18, 10, 5, 10, ''),
    ('RecommendContent', 0, '内容被推荐', 19, 5, 2, 5, '');

INSERT IGNORE INTO SystemData (DataKey, LongValue, DecimalValue) VALUES
    ('TradePoints', 0, 0);

INSERT IGNORE INTO `Settings` (`ClassType`, `Settings`) VALUES
('Brivivel.Core.Components.SiteSetting.SiteSettings', '{"SiteName":"Brivivel","SiteDescription":"企业协作平台","MetaKeywords":"Brivivel","MetaDescription":"企业协作平台","EnableComment":true}');

INSERT IGNORE INTO `SystemTask` (`Id`, `Name`, `TaskRule`, `ClassType`, `Enabled`, `RunAtRestart`, `RunAtServer`, `IsRunning`) VALUES
(1, '提交索引', '0 * * * * ?', 'Brivivel.Core.Components.SystemTasks.Tasks.IndexCommitTask, Brivivel.Core', 1, 0, 0, 0),
(2, '发送邮件', '30 * * * * ?', 'Brivivel.Core.Components.SystemTasks.Tasks.SendEmailTask, Brivivel.Core', 1, 0, 0, 0),
(3, '删除过期数据', '0 0 3 * * ?', 'Brivivel.Core.Components.SystemTasks.Tasks.DeleteDataTask, Brivivel.Core', 1, 0, 0, 0),
(4, '优化索引', '0 0 4 * * ?', 'Brivivel.Core.Components.SystemTasks.Tasks.LuceneIndexOptimizeTask, Brivivel.Core', 1, 0, 0, 0);

-- 广告位：个人首页（/Home）与公司文库页（/KB）各一个，页面以 Html.AdvertisingPosition 显示；
-- 020_Brivivel.Web.sql 所建的广告 平台公告栏（1）、知识库入口（2）分别放在其中。
INSERT IGNORE INTO AdvertisingPosition (Id, Description, FeaturedImage, Width, Height, IsEnable) VALUES
('HomeRight', '个人首页右侧广告位', NULL, 240, 120, 1),
('KBRight', '公司文库页右侧广告位', NULL, 240, 120, 1);

INSERT INTO AdvertisingsInPositions (AdvertisingId, PositionId) VALUES
(1, 'HomeRight'),
(2, 'KBRight');

-- 地区：省级行政区（GB/T 2260 代码），为根（ParentCode 为空，Depth 0，Path '/'，下级的 Path 为 '/上级代码/'）。
INSERT INTO `Area` (`Code`, `ParentCode`, `Depth`, `Path`, `Name`, `DisplayOrder`) VALUES
  ('110000', '', 0, '/', '北京市', 1),
  ('120000', '', 0, '/', '天津市', 2),
  ('130000', '', 0, '/', '河北省', 3),
  ('140000', '', 0, '/', '山西省', 4),
  ('150000', '', 0, '/', '内蒙古自治区', 5),
  ('210000', '', 0, '/', '辽宁省', 6),
  ('220000', '', 0, '/', '吉林省', 7),
  ('230000', '', 0, '/', '黑龙江省', 8),
  ('310000', '', 0, '/', '上海市', 9),
  ('320000', '', 0, '/', '江苏省', 10),
  ('330000', '', 0, '/', '浙江省', 11),
  ('340000', '', 0, '/', '安徽省', 12),
  ('350000', '', 0, '/', '福建省', 13),
  ('360000', '', 0, '/', '江西省', 14),
  ('370000', '', 0, '/', '山东省', 15),
  ('410000', '', 0, '/', '河南省', 16),
  ('420000', '', 0, '/', '湖北省', 17),
  ('430000', '', 0, '/', '湖南省', 18),
  ('440000', '', 0, '/', '广东省', 19),
  ('450000', '', 0, '/', '广西壮族自治区', 20),
  ('460000', '', 0, '/', '海南省', 21),
  ('500000', '', 0, '/', '重庆市', 22),
  ('510000', '', 0, '/', '四川省', 23),
  ('520000', '', 0, '/', '贵州省', 24),
  ('530000', '', 0, '/', '云南省', 25),
  ('540000', '', 0, '/', '西藏自治区', 26),
  ('610000', '', 0, '/', '陕西省', 27),
  ('620000', '', 0, '/', '甘肃省', 28),
  ('630000', '', 0, '/', '青海省', 29),
  ('640000', '', 0, '/', '宁夏回族自治区', 30),
  ('650000', '', 0, '/', '新疆维吾尔自治区', 31),
  ('710000', '', 0, '/', '台湾省', 32),
  ('810000', '', 0, '/', '香港特别行政区', 33),
  ('820000', '', 0, '/', '澳门特别行政区', 34);
