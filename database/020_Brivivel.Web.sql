-- Seed of the site's own screens (Brivivel.Web), loaded after 006_Brivivel.Core.sql.
-- Brivivel.Web (020): seed for the site's own screens (announcements, recommendation types,
-- advertisements). The tables are Core's (006_Brivivel.Core.sql).

INSERT IGNORE INTO `Announcement` (`Id`, `Subject`, `Body`, `Url`, `UserId`, `OwnerId`, `TenantTypeId`, `DisplayOrder`, `DateExpired`, `DateCreated`, `LastModified`) VALUES
(1, '欢迎使用协作平台', '<p>各位同事：协作平台已经上线，请及时完善个人资料。</p>', NULL, 1, 1, 'Organization', 1, NULL, UTC_TIMESTAMP(), UTC_TIMESTAMP()),
(2, '知识库使用说明', '<p>在“我的文章”中可以撰写、编辑文章，并查看历史版本。</p>', NULL, 1, 1, 'Organization', 2, NULL, UTC_TIMESTAMP(), UTC_TIMESTAMP());

INSERT IGNORE INTO RecommendType (Id, TenantTypeId, Name, Description, HasFeaturedImage, DateCreated) VALUES
('WikiRecommend', 'Wiki', '推荐文章', '首页推荐的文章', 0, UTC_TIMESTAMP()),
('SiteSlide', NULL, '首页幻灯片', '首页的图片推荐', 1, UTC_TIMESTAMP());

INSERT IGNORE INTO Advertising (Id, Name, AdvertisingType, Body, TextStyle, StartDate, EndDate, IsEnable, DisplayOrder, DateCreated, LastModified) VALUES
(1, '平台公告栏', 0, '<a href="/Announcement/AnnouncementList">查看全部公告</a>', NULL, NULL, NULL, 1, 1, UTC_TIMESTAMP(), UTC_TIMESTAMP()),
(2, '知识库入口', 0, '<a href="/Wiki/My">进入我的文章</a>', NULL, NULL, NULL, 1, 2, UTC_TIMESTAMP(), UTC_TIMESTAMP());

INSERT IGNORE INTO `KnowledgeTemplate` (`Id`, `Name`, `Body`, `Description`, `Logo`, `IsEnabled`, `UserCreated`, `UserModified`, `DateCreated`, `DateModified`) VALUES
(1, '会议纪要', '<h2>会议主题</h2><p></p><h2>参会人员</h2><p></p><h2>会议结论</h2><p></p>', '记录会议的主题、人员与结论', NULL, 1, 1, 1, UTC_TIMESTAMP(), UTC_TIMESTAMP()),
(2, '工作总结', '<h2>本期工作</h2><p></p><h2>下期计划</h2><p></p>', '阶段工作的总结与计划', NULL, 1, 1, 1, UTC_TIMESTAMP(), UTC_TIMESTAMP()),
(3, '旧版周报', '<p></p>', '已停用的模板', NULL, 0, 1, 1, UTC_TIMESTAMP(), UTC_TIMESTAMP());

INSERT IGNORE INTO `AttitudeSetting` (`Id`, `TenantTypeId`, `Mode`, `Style`, `AllowReverse`) VALUES
(1, 'Wiki', 1, 0, 1),
(2, 'Attachment', 0, 0, 0),
(3, 'Microblog', 0, 0, 1);
