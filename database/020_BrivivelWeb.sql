-- Seed of the site's own screens (Brivivel.Web), loaded after 006_BrivivelCore.sql.
-- The activity stream (Activity/_Activities): two activities of the company organization (id 1),
-- which every member's stream shows; the modules that raise activities are not in the build yet.
INSERT IGNORE INTO `Activity` (`Id`, `OwnerId`, `OwnerType`, `ActivityItemKey`, `ApplicationId`, `UserId`, `SourceId`, `SourceTenantTypeId`, `ReferenceId`, `ReferenceTenantTypeId`, `IsInSiteBox`, `DateCreated`, `LastModified`) VALUES
  (1, 1, 'Organization', 'JoinOrganization', 0, 2, 2, 'User', 1, 'Organization', 0, UTC_TIMESTAMP() - INTERVAL 1 HOUR, UTC_TIMESTAMP() - INTERVAL 1 HOUR),
  (2, 1, 'Organization', 'JoinOrganization', 0, 3, 3, 'User', 1, 'Organization', 0, UTC_TIMESTAMP(), UTC_TIMESTAMP());
