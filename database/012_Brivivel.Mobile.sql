-- Mobile (012) has no tables of its own. Three more users of the company, for the mobile jobs that
-- find colleagues by a word of their names and send requests to one another.
INSERT INTO `Users` (`UserId`, `UserName`, `Password`, `Email`, `Mobile`, `TrueName`, `NickName`, `IsBanned`, `HasAvatar`, `ExtNumber`, `PositionId`, `Gender`, `Birthday`, `Home`, `School`, `QQ`, `Introduction`, `FeaturedImageId`, `Integrity`, `DateCreated`, `JoinDate`) VALUES
  (1201, 'mobilea', MD5('User@123'), NULL, NULL, '移动甲', 'mobilea', 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, UTC_TIMESTAMP(), UTC_TIMESTAMP()),
  (1202, 'mobileb', MD5('User@123'), NULL, NULL, '移动乙', 'mobileb', 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, UTC_TIMESTAMP(), UTC_TIMESTAMP()),
  (1203, 'mobilec', MD5('User@123'), NULL, NULL, '移动丙', 'mobilec', 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, UTC_TIMESTAMP(), UTC_TIMESTAMP());

INSERT INTO `UserInTeam` (`UserId`, `OwnerId`, `TenantTypeId`, `IsLeader`, `IsManager`, `IsSpectator`, `JoinDate`) VALUES
  (1201, 1, 'Organization', 0, 0, 0, UTC_TIMESTAMP()),
  (1202, 1, 'Organization', 0, 0, 0, UTC_TIMESTAMP()),
  (1203, 1, 'Organization', 0, 0, 0, UTC_TIMESTAMP());
