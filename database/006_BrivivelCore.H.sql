-- 006_BrivivelCore, part H: counts, points, favorites, owner data, system data, recommendations,
-- advertising, star rating, short URLs, parsed media, operation log; seed of point categories,
-- point items and system data keys.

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

-- Point categories (PointCategoryKeys)
INSERT IGNORE INTO PointCategory (CategoryKey, CategoryName, Unit, QuotaPerDay, Description, DisplayOrder) VALUES
    ('ExperiencePoints', '经验', '点', 1000, '参与站内活动获得的经验', 1),
    ('ReputationPoints', '威望', '点', 1000, '内容受到认可获得的威望', 2),
    ('TradePoints', '金币', '枚', 1000, '可在站内交易的金币', 3);

-- Point items (PointItemKeys and their extensions): experience, reputation, trade points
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

-- System data keys (SystemDataKeys and their extensions)
INSERT IGNORE INTO SystemData (DataKey, LongValue, DecimalValue) VALUES
    ('TradePoints', 0, 0);
