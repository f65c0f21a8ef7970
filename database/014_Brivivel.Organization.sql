-- Organization (014) has no tables of its own: organizations, members, positions and roles are
-- Core's (006_Brivivel.Core.sql). Two more users of the company, for the organization jobs that
-- move a user and change a password without touching the users that other modules sign in with.
INSERT INTO `Users` (`UserId`, `UserName`, `Password`, `Email`, `Mobile`, `TrueName`, `NickName`, `IsBanned`, `HasAvatar`, `ExtNumber`, `PositionId`, `Gender`, `Birthday`, `Home`, `School`, `QQ`, `Introduction`, `FeaturedImageId`, `Integrity`, `DateCreated`, `JoinDate`) VALUES
  (1401, 'wangwu', MD5('User@123'), NULL, NULL, '王五', 'wangwu', 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, UTC_TIMESTAMP(), UTC_TIMESTAMP()),
  (1402, 'zhaoliu', MD5('User@123'), NULL, NULL, '赵六', 'zhaoliu', 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, UTC_TIMESTAMP(), UTC_TIMESTAMP());

INSERT INTO `UserInTeam` (`UserId`, `OwnerId`, `TenantTypeId`, `IsLeader`, `IsManager`, `IsSpectator`, `JoinDate`) VALUES
  (1401, 1, 'Organization', 0, 0, 0, UTC_TIMESTAMP()),
  (1402, 1, 'Organization', 0, 0, 0, UTC_TIMESTAMP());
