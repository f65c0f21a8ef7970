-- Schema of Brivivel.Microblog (011): the posts (MicroblogEntity, PetaPoco table Microblog).

CREATE TABLE IF NOT EXISTS `Microblog` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `Author` varchar(64) NULL,
  `TenantTypeId` varchar(64) NULL,
  `OwnerId` bigint NOT NULL DEFAULT 0,
  `OriginalId` bigint NOT NULL DEFAULT 0,
  `ForwardedId` bigint NOT NULL DEFAULT 0,
  `Body` text NULL,
  `ForwardedCount` int NOT NULL DEFAULT 0,
  `PostWay` int NOT NULL DEFAULT 0,
  `Range` int NOT NULL DEFAULT 0,
  `DateCreated` datetime NOT NULL,
  `Attachment` text NULL,
  `AtUser` text NULL,
  `NoticeUser` text NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Microblog_UserId` (`UserId`),
  KEY `IX_Microblog_Owner` (`OwnerId`, `TenantTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
