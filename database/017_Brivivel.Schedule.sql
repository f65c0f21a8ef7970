-- Tables of Brivivel.Schedule (017): schedules and their members, from the NHibernate mappings of
-- ScheduleEntity and ScheduleMember.

CREATE TABLE IF NOT EXISTS `Schedule` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `Name` varchar(255) NULL,
  `DateTimeStart` datetime NOT NULL,
  `DateTimeEnd` datetime NOT NULL,
  `IsAllday` tinyint(1) NOT NULL DEFAULT 0,
  `IsRepeat` tinyint(1) NOT NULL DEFAULT 0,
  `RepeatType` int NULL,
  `RepeatInterval` int NULL,
  `RepeatWeekDay` int NULL,
  `RepeatEndType` int NULL,
  `RepeatCount` int NULL,
  `RepeatUntilDate` datetime NULL,
  `Address` varchar(255) NULL,
  `Description` text NULL,
  `IsPrivate` tinyint(1) NOT NULL DEFAULT 0,
  `UserCreated` bigint NOT NULL DEFAULT 0,
  `UserInCharge` bigint NOT NULL DEFAULT 0,
  `Attachment` text NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Schedule_DateTimeStart` (`DateTimeStart`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ScheduleMember` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `UserId` bigint NOT NULL DEFAULT 0,
  `ScheduleId` bigint NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_ScheduleMember_ScheduleId` (`ScheduleId`),
  KEY `IX_ScheduleMember_UserId` (`UserId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
