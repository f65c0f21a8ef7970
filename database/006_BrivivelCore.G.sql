-- Core, part G: messages, notices, reminders, requests, e-mail.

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
