-- Core (006_BrivivelCore), part J: what the site's start needs.
-- Settings: one settings object of each type as JSON (SettingsRepository), seeded with the site
-- settings; SystemTask: the background tasks that the task scheduler starts.

CREATE TABLE IF NOT EXISTS `Settings` (
  `ClassType` varchar(190) NOT NULL,
  `Settings` longtext NULL,
  PRIMARY KEY (`ClassType`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

INSERT IGNORE INTO `Settings` (`ClassType`, `Settings`) VALUES
('Brivivel.Core.Components.SiteSetting.SiteSettings', '{"SiteName":"Brivivel","SiteDescription":"企业协作平台","MetaKeywords":"Brivivel","MetaDescription":"企业协作平台","EnableComment":true}');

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

INSERT IGNORE INTO `SystemTask` (`Id`, `Name`, `TaskRule`, `ClassType`, `Enabled`, `RunAtRestart`, `RunAtServer`, `IsRunning`) VALUES
(1, '提交索引', '0 * * * * ?', 'Brivivel.Core.Components.SystemTasks.Tasks.IndexCommitTask, Brivivel.Core', 1, 0, 0, 0),
(2, '发送邮件', '30 * * * * ?', 'Brivivel.Core.Components.SystemTasks.Tasks.SendEmailTask, Brivivel.Core', 1, 0, 0, 0),
(3, '删除过期数据', '0 0 3 * * ?', 'Brivivel.Core.Components.SystemTasks.Tasks.DeleteDataTask, Brivivel.Core', 1, 0, 0, 0),
(4, '优化索引', '0 0 4 * * ?', 'Brivivel.Core.Components.SystemTasks.Tasks.LuceneIndexOptimizeTask, Brivivel.Core', 1, 0, 0, 0);
