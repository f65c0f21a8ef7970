-- Tables of Brivivel.Report (016): daily and weekly reports and their receivers (the auditor is
-- the receiver row with IsAuditor set), from the NHibernate mappings of ReportEntity and
-- ReportReceiver.

CREATE TABLE IF NOT EXISTS `Report` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `Subject` varchar(255) NULL,
  `Body` text NULL,
  `AuthorId` bigint NOT NULL DEFAULT 0,
  `ReportType` int NOT NULL DEFAULT 0,
  `AuditorId` bigint NOT NULL DEFAULT 0,
  `AuditStatus` int NOT NULL DEFAULT 0,
  `Attachments` text NULL,
  `DateOccured` datetime NOT NULL,
  `DateCreated` datetime NOT NULL,
  `DateModified` datetime NOT NULL,
  PRIMARY KEY (`Id`),
  KEY `IX_Report_Author` (`AuthorId`, `ReportType`, `DateOccured`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ReportReceiver` (
  `Id` bigint NOT NULL AUTO_INCREMENT,
  `ReportId` bigint NOT NULL DEFAULT 0,
  `ReceiverId` bigint NOT NULL DEFAULT 0,
  `IsAuditor` tinyint(1) NOT NULL DEFAULT 0,
  `Receipted` tinyint(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (`Id`),
  KEY `IX_ReportReceiver_ReportId` (`ReportId`),
  KEY `IX_ReportReceiver_ReceiverId` (`ReceiverId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
