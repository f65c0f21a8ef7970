/*
 * Runs the core services directly, resolved from the container that the shared CoreFixture builds
 * once for the "Core" collection, with no HTTP in between. Each test creates its own organizations
 * and users under generated names, so its counts start from zero and do not depend on other tests.
 * Assertions read state back through the same services, or through count and owner-data stores
 * that event handlers update. The mail test pairs a queued item and an outbox on a loopback port
 * with ReceiveOneMail, which plays the mail host.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Email;
using Brivivel.Core.Components.Email.Repositories;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Counting;
using Brivivel.Core.Components.Messaging;
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.OwnerDatas;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Core.Components.Points;
using Brivivel.Core.Components.Points.Models;
using Brivivel.Core.Components.SystemTasks.Tasks;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Users.Search;
using Brivivel.Core.TenantTypes;
using Brivivel.Environment;
using Xunit;

namespace Brivivel.Tests
{
    /// <summary>
    /// xUnit builds one CoreFixture for every class in this collection and disposes it after the
    /// last one. The container is therefore set up before any test class is constructed.
    /// </summary>
    [CollectionDefinition("Core")]
    public class CoreCollection : ICollectionFixture<CoreFixture>
    {
    }

    /// <summary>
    /// Core's jobs through its own services, as the site's container joins them.
    /// </summary>
    [Collection("Core")]
    public class CoreTests
    {
        /// <summary>
        /// Field initializers run for each test instance, after the fixture has built the
        /// container.
        /// </summary>
        private readonly UserService userService = DIContainer.Resolve<UserService>();
        private readonly OrganizationService organizationService = DIContainer.Resolve<OrganizationService>();

        /// <summary>
        /// The returned object's Id is used afterwards, so callers rely on CreateOrganization
        /// filling it in.
        /// </summary>
        private Organization CreateOrganization(long parentId)
        {
            var organization = new Organization { Name = CoreFixture.Unique("部门"), ParentId = parentId, IsPublic = true };
            Assert.True(organizationService.CreateOrganization(organization));
            return organization;
        }

        /// <summary>
        /// The user name is generated, and the email is built from it so it differs for each user.
        /// </summary>
        private User CreateUser(long organizationId, string trueName = "测试用户")
        {
            string userName = CoreFixture.Unique("user");
            return userService.Create(new User { UserName = userName, Password = "Secret@1", TrueName = trueName, Email = userName + "@example.test" }, organizationId);
        }

        [Fact]
        public void TheSeededAdministratorSignsInWithItsPasswordOnly()
        {
            Assert.Equal(UserLoginStatus.Success, userService.ValidateUser("admin", "Admin@123"));
            // A wrong password and an unknown name must give the same status.
            Assert.Equal(UserLoginStatus.InvalidCredentials, userService.ValidateUser("admin", "wrong"));
            Assert.Equal(UserLoginStatus.InvalidCredentials, userService.ValidateUser("nobody", "Admin@123"));
        }

        [Fact]
        public void AnOrganizationTreeHoldsAUserWhoMovesBetweenItsUnits()
        {
            // The company id serves as the root, so each test's tree hangs under it.
            Organization parent = CreateOrganization(organizationService.GetCompanyId());
            Organization child = CreateOrganization(parent.Id);
            User user = CreateUser(parent.Id);
            // A new user belongs to the organization passed at creation.
            Assert.Equal(parent.Id, organizationService.GetOrganizationByUserId(user.UserId).Id);

            Assert.True(organizationService.MoveUser(user.UserId, child.Id));

            Assert.Equal(child.Id, organizationService.GetOrganizationByUserId(user.UserId).Id);
            // The tree must be readable in both directions after the move.
            Assert.Contains(child.Id, organizationService.GetChildOrganizations(parent.Id).Select(n => n.Id));
            Assert.Contains(parent.Id, organizationService.GetParentOrganizations(child.Id).Select(n => n.Id));
        }

        [Fact]
        public void OrganizationRulesRefuseADuplicateSiblingAndDeletingAUnitWithChildren()
        {
            Organization parent = CreateOrganization(organizationService.GetCompanyId());
            Organization child = CreateOrganization(parent.Id);

            // A second unit with the same name under the same parent must be refused.
            Assert.False(organizationService.CreateOrganization(new Organization { Name = child.Name, ParentId = parent.Id }));
            // A unit that still has a child cannot be deleted. Once the child is deleted, Get
            // returns null for it.
            Assert.False(organizationService.DeleteOrganization(parent.Id));
            Assert.True(organizationService.DeleteOrganization(child.Id));
            Assert.Null(organizationService.Get(child.Id));
        }

        [Fact]
        public void AnUpdatedOrganizationIsReadBackChangedAndPagesAreCut()
        {
            Organization organization = CreateOrganization(organizationService.GetCompanyId());
            Assert.Equal(organization.Name, organizationService.Get(organization.Id).Name);
            organization.Name = CoreFixture.Unique("改名");
            // The rename must show when the organization is read back by Get.
            organizationService.UpdateOrgnization(organization);
            Assert.Equal(organization.Name, organizationService.Get(organization.Id).Name);

            for (int i = 0; i < 3; i++)
            {
                CreateUser(organization.Id);
            }
            // With three users and both numeric arguments set to 2, the second page of two holds
            // exactly one user, whichever argument is the page size and whichever is the index.
            var page = organizationService.GetPagingUsers(organization.Id, 2, 2);
            Assert.Equal(3, page.TotalRecords);
            Assert.Single(page);
        }

        [Fact]
        public void ANewUserIsIndexedByItsEventModuleAndFoundByAWordOfItsName()
        {
            User user = CreateUser(organizationService.GetCompanyId(), "司马光明");

            // The search uses only the last two characters of the name, so this checks word-level
            // matching. No explicit indexing call is made, so the index must be updated when the
            // user is created.
            var found = DIContainer.Resolve<UserSearcher>().Search("光明");

            Assert.Contains(user.UserId, found.Select(n => n.UserId));
        }

        [Fact]
        public void AMessageIsUnreadUntilTheReceiverReadsTheSession()
        {
            var messageService = DIContainer.Resolve<MessageService>();
            User sender = CreateUser(organizationService.GetCompanyId());
            User receiver = CreateUser(organizationService.GetCompanyId());
            // The session belongs to the receiver, with the sender as its other party.
            var session = new MessageSession { UserId = sender.UserId, OwnerId = receiver.UserId, OwnerType = TenantTypeIds.Instance().User() };
            messageService.CreateSession(session);

            messageService.SendMessage(session.Id, new Message { UserId = sender.UserId, Body = "你好" });

            // Unread counts are kept per user: the sender's own message does not count for the
            // sender.
            Assert.Equal(1, messageService.GetUnReadMessageCount(receiver.UserId, session.Id));
            Assert.Equal(0, messageService.GetUnReadMessageCount(sender.UserId, session.Id));
            // Reading the session sets the receiver's count back to 0.
            messageService.ReadSession(receiver.UserId, session.Id);
            Assert.Equal(0, messageService.GetUnReadMessageCount(receiver.UserId, session.Id));
        }

        [Fact]
        public void ANoticeCountsAsUnhandledUntilItIsHandled()
        {
            var noticeService = DIContainer.Resolve<NoticeService>();
            User user = CreateUser(organizationService.GetCompanyId());

            Notice notice = noticeService.Send(1, user.UserId, "请处理", "/", 600);

            Assert.Equal(1, noticeService.GetUnhandledCount(user.UserId));
            noticeService.SetHandled(notice.Id);
            Assert.Equal(0, noticeService.GetUnhandledCount(user.UserId));
        }

        [Fact]
        public void AFavoriteIsCountedAndListedAndGoneAfterCancelling()
        {
            var favoriteService = DIContainer.Resolve<FavoriteService>();
            var countService = DIContainer.Resolve<CountService>();
            User user = CreateUser(organizationService.GetCompanyId());
            // An arbitrary object id. The count is read first so that favorites left by earlier
            // runs do not break the comparisons.
            const long objectId = 9001;
            string tenantTypeId = TenantTypeIds.Instance().User();
            int before = countService.Get(TenantTypeIds.Instance().Favorite(), tenantTypeId, objectId);

            Assert.True(favoriteService.Favorite(user.UserId, objectId, tenantTypeId, "User"));
            // Favoriting the same object twice must fail the second time and must not raise the
            // count again.
            Assert.False(favoriteService.Favorite(user.UserId, objectId, tenantTypeId, "User"));
            Assert.True(favoriteService.IsFavorited(user.UserId, objectId, tenantTypeId));
            Assert.Equal(before + 1, countService.Get(TenantTypeIds.Instance().Favorite(), tenantTypeId, objectId));
            Assert.Contains(objectId, favoriteService.GetPagingFavorites(user.UserId, tenantTypeId, 20, 1).Select(n => n.ReferenceId));

            Assert.True(favoriteService.CancelFavorite(user.UserId, objectId, tenantTypeId, "User"));
            Assert.False(favoriteService.IsFavorited(user.UserId, objectId, tenantTypeId));
            // Cancelling brings the count back to its value before the test.
            Assert.Equal(before, countService.Get(TenantTypeIds.Instance().Favorite(), tenantTypeId, objectId));
        }

        [Fact]
        public void AnAttachmentCountsForItsLibrarysOwnerUntilItIsDeleted()
        {
            var knowledgeService = DIContainer.Resolve<KnowledgeService>();
            var attachmentService = DIContainer.Resolve<AttachmentService>();
            var ownerDataService = DIContainer.Resolve<OwnerDataService>();
            User user = CreateUser(organizationService.GetCompanyId());
            // A built-in library owned by the new user, so the knowledge count starts at 0.
            var kb = new KnowledgeBase { Path = "/", OwnerId = user.UserId, TenantTypeId = TenantTypeIds.Instance().User(), Name = "我的文库", Description = "我的文库", IsBuiltIn = true,
                UserCreated = user.UserId, UserModified = user.UserId, DateCreated = System.DateTime.UtcNow, DateModified = System.DateTime.UtcNow };
            knowledgeService.CreateKB(kb);
            var attachment = new Attachment { Name = CoreFixture.Unique("计划"), Extension = "txt", StoreName = CoreFixture.Unique("store"), MediaType = MediaType.Text,
                UserCreated = user.UserId, UserModified = user.UserId, DateCreated = System.DateTime.UtcNow, DateModified = System.DateTime.UtcNow };
            attachmentService.Create(attachment);
            // Adding the attachment to the library raises the owner's knowledge count to 1.
            knowledgeService.AddKnowledge(attachment.Id, TenantTypeIds.Instance().Attachment(), kb.Id);
            Assert.Equal(1, ownerDataService.GetLong(user.UserId, kb.TenantTypeId, OwnerDataKeys.Instance().KnowledgeCount()));

            // Deleting the attachment alone, with no call on the library, must bring the count
            // back to 0.
            attachmentService.Delete(attachment);
            Assert.Equal(0, ownerDataService.GetLong(user.UserId, kb.TenantTypeId, OwnerDataKeys.Instance().KnowledgeCount()));
        }

        [Fact]
        public void ADeletedRoleIsGoneFromItsUsersRolesAtOnce()
        {
            var permissionService = DIContainer.Resolve<PermissionService>();
            User user = CreateUser(organizationService.GetCompanyId());
            string roleName = CoreFixture.Unique("role");
            permissionService.CreateRole(new Role { RoleName = roleName, DisplayName = roleName });
            permissionService.AddUserInRole(user.UserId, roleName);
            Assert.NotNull(permissionService.GetUserInRole(user.UserId, roleName));
            Assert.Contains(roleName, permissionService.GetUserInRoles(user.UserId).Select(n => n.RoleName));

            // After DeleteRole, the role must be gone from both the single lookup and the user's
            // list right away.
            Assert.True(permissionService.DeleteRole(roleName));
            Assert.Null(permissionService.GetUserInRole(user.UserId, roleName));
            Assert.DoesNotContain(roleName, permissionService.GetUserInRoles(user.UserId).Select(n => n.RoleName));
        }

        [Fact]
        public void PointsForAnItemRaiseTheUsersPointsByItsValues()
        {
            var pointService = DIContainer.Resolve<PointService>();
            var ownerDataService = DIContainer.Resolve<OwnerDataService>();
            User user = CreateUser(organizationService.GetCompanyId());
            // Reads the item's current values, so the expected totals follow whatever the panel
            // has set.
            PointItem item = pointService.GetPointItem("CreateComment");
            string userTenant = TenantTypeIds.Instance().User();

            // Two awards on a new user, whose points start at zero, must give exactly twice each
            // value.
            pointService.AddUserPoint(user.UserId, item.ItemKey, "评论");
            pointService.AddUserPoint(user.UserId, item.ItemKey, "评论");

            Assert.Equal(2 * item.ExperiencePoints, ownerDataService.GetLong(user.UserId, userTenant, OwnerDataKeys.Instance().ExperiencePoints()));
            Assert.Equal(2 * item.TradePoints, ownerDataService.GetLong(user.UserId, userTenant, OwnerDataKeys.Instance().TradePoints()));
        }

        [Fact]
        public void AQueuedMailIsSentToTheOutboxHostAndLeavesTheQueue()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string received = null;
            // A background thread, so a receiver that never gets a client does not keep the test
            // process alive.
            var receiver = new Thread(() => received = ReceiveOneMail(listener)) { IsBackground = true };
            receiver.Start();
            var emailService = DIContainer.Resolve<EmailService>();
            var queue = DIContainer.Resolve<IEmailQueueRepository>();
            emailService.CreateOutbox(new EmailOutbox { EmailAddress = "site@example.test", Host = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, DailyLimit = 100 });
            // The next try time lies a minute in the past, so the item is due when the task runs.
            queue.Insert(new EmailQueueItem { MailFrom = "site@example.test", MailTo = "user@example.test", Subject = "找回密码", Body = "验证码 123456", NextTryTime = System.DateTime.UtcNow.AddMinutes(-1), DateCreated = System.DateTime.UtcNow });

            // Runs the send task once, on this thread, instead of waiting for the scheduler.
            new SendEmailTask().Execute();

            // Join returns false if no full SMTP exchange ends within ten seconds.
            Assert.True(receiver.Join(10000));
            listener.Stop();
            Assert.Contains("user@example.test", received);
            // A sent item must leave the queue, so nothing is left to dequeue.
            Assert.Empty(queue.Dequeue(-1));
        }

        /// <summary>
        /// A small SMTP receiver: answers one client and gives back what it sent.
        /// </summary>
        internal static string ReceiveOneMail(TcpListener listener)
        {
            // Serves only the first client, then returns.
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                // Collects every line the client sends, commands and body alike, so the caller can
                // search the whole exchange.
                var all = new StringBuilder();
                writer.WriteLine("220 localhost");
                string line;
                bool data = false;
                while ((line = reader.ReadLine()) != null)
                {
                    all.AppendLine(line);
                    // Inside a message body, lines are only recorded. A lone "." ends the body and
                    // is answered with "250 OK".
                    if (data)
                    {
                        if (line == ".")
                        {
                            data = false;
                            writer.WriteLine("250 OK");
                        }
                        continue;
                    }
                    // The command is read from its first four characters in upper case. A shorter
                    // line is compared as it stands.
                    string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line;
                    if (command == "DATA")
                    {
                        data = true;
                        writer.WriteLine("354 go on");
                    }
                    else if (command == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        break;
                    }
                    else
                    {
                        writer.WriteLine("250 OK");
                    }
                }
                // Returns after QUIT or when the client closes the connection.
                return all.ToString();
            }
        }
    }
}
