/*
 * Manages user accounts, the files stored for each user, and the rows that link users to teams.
 * Account writes go through Create and Update, and both regenerate the user's vCard QR image in
 * the same per-user store folder as the avatar. Membership changes go through AddUserInTeam and
 * UpdateUserInTeam, which also re-run Update when the team is an organization. Events go out on
 * EventBus after each successful write. The public dependency properties must all be assigned
 * before any method runs, because none of them is checked for null. GetRecommendedUsers fills a
 * list of up to 20 users, trying several sources in a fixed order.
 */
using System.IO;
namespace Brivivel.Core.Components.Users
{
    using Brivivel.Database.Paging;
    using Brivivel.Core.Components.Following;
    using Brivivel.Core.Components.Organizations;
    using Brivivel.Core.Components.Positions;
    using Brivivel.Core.Components.Tags;
    using Brivivel.Core.Components.Users.Repositories;
    using Brivivel.Core.Components.Users.Search;
    using Brivivel.FileSystem;
    using Brivivel.Imaging;
    using Brivivel.Imaging.Filters;
    using Brivivel.Search;
    using Brivivel.Security;
    using Brivivel.Utilities;
    using System.Configuration;
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using System.Text;
    using Gma.QrCodeNet.Encoding.Windows.Render;
    using Gma.QrCodeNet.Encoding;
    using System.Drawing;
    using System.Drawing.Imaging;
    using Brivivel.Events;
    using Brivivel.CommunicationServer;
    using Brivivel.CommunicationService;
    using Brivivel.Core.TenantTypes;

    public partial class UserService
    {
        /// <summary>
        /// Used in every avatar and QR file name built below, so all stored images end in ".jpg",
        /// which matches the JPEG format of the rendered QR code.
        /// </summary>
        private static readonly string AvatarFileExtension = "jpg";
        /// <summary>
        /// The first segment of each user's store path, and also the folder that holds the shared
        /// default avatars.
        /// </summary>
        private static readonly string AvatarDirectory = "Avatars";

        /// <summary>
        /// Dependencies set through public setters; every method uses them directly and would throw
        /// if one were left unassigned.
        /// </summary>
        public IUserRepository userRepository { get; set; }
        public IUserInTeamRepository userInTeamRepository { get; set; }
        public IStoreProvider storeProvider { get; set; }
        public TagService tagService { get; set; }
        public UserSearcher userSearcher { get; set; }
        public FollowService followService { get; set; }
        public PositionService positionService { get; set; }
        public Organizations.OrganizationService organizationService { get; set; }

        /// <summary>
        /// 上传头像:会生成4种尺寸的图片，通过AvatarSizeType来区分具体的某张图片
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="originalStream">原始流</param>
        /// <param name="cropStream">已裁剪的流</param>
        public void UploadAvatar(long userId, Stream originalStream, Stream cropStream = null)
        {
            // With no original image nothing is stored and HasAvatar keeps its old value.
            if (originalStream == null)
            {
                return;
            }

            // One folder per user, shared by all avatar sizes and by the QR image.
            string directory = GetAvatarRelativePath(userId);

            //1024 x 1024
            //100 x 100 (FriendList，一跳关系)
            //50 x 50 (SearchUserList，列表里的头像)
            //25 x 25 (在右侧的卡片效果里)
            using (Stream large = ImageProcessor.Resize(originalStream, 1024, 1024, ResizeMethod.Scale))
            {
                // The Large copy always comes from the original, scaled to fit 1024 x 1024,
                // whether or not a crop was supplied.
                storeProvider.AddOrUpdateFile(directory, GetAvatarFileName(userId, AvatarSizeType.Large), large);
            }

            // A supplied crop is stored as the Big file without any resizing, so its size is
            // whatever the caller sent; without a crop, the original is scaled to 100 x 100.
            if (cropStream != null)
            {
                storeProvider.AddOrUpdateFile(directory, GetAvatarFileName(userId, AvatarSizeType.Big), cropStream);
            }
            else
            {
                using (Stream big = ImageProcessor.Resize(originalStream, 100, 100, ResizeMethod.Scale))
                {
                    storeProvider.AddOrUpdateFile(directory, GetAvatarFileName(userId, AvatarSizeType.Big), big);
                }
            }

            //用户中心中放大后的图片
            if (cropStream != null)
            {
                // Medium and Mini are cut from the crop with ResizeMethod.Crop when one exists,
                // and otherwise scaled from the whole original. No separate Small file is written,
                // because GetAvatarFileName maps Small onto the medium file.
                using (Stream medium = ImageProcessor.Resize(cropStream, 50, 50, ResizeMethod.Crop))
                {
                    storeProvider.AddOrUpdateFile(directory, GetAvatarFileName(userId, AvatarSizeType.Medium), medium);
                }
            }
            else
            {
                using (Stream medium = ImageProcessor.Resize(originalStream, 50, 50, ResizeMethod.Scale))
                {
                    storeProvider.AddOrUpdateFile(directory, GetAvatarFileName(userId, AvatarSizeType.Medium), medium);
                }
            }

            if (cropStream != null)
            {
                // The Mini size is saved under the "_small" file name (see GetAvatarFileName), at
                // 25 x 25.
                using (Stream mini1 = ImageProcessor.Resize(cropStream, 25, 25, ResizeMethod.Crop))
                {
                    storeProvider.AddOrUpdateFile(directory, GetAvatarFileName(userId, AvatarSizeType.Mini), mini1);
                }
            }
            else
            {
                using (Stream mini = ImageProcessor.Resize(originalStream, 25, 25, ResizeMethod.Scale))
                {
                    storeProvider.AddOrUpdateFile(directory, GetAvatarFileName(userId, AvatarSizeType.Mini), mini);
                }
            }

            // The method disposes both input streams itself, so callers hand over ownership and
            // must not use them after the call.
            if (originalStream != null)
            {
                originalStream.Dispose();
            }

            if (cropStream != null)
            {
                cropStream.Dispose();
            }

            //为User对象设置头像属性
            var user = GetUser(userId);
            // Update also stamps DateCreated with the current time, which changes the "?lq=" query
            // in GetAvatarDirectlyUrl so that the new image is fetched.
            user.HasAvatar = true;
            Update(user);
        }

        #region 头像相关方法
        /// <summary>
        /// 获取头像url
        /// </summary>
        /// <param name="user">User对象</param>
        /// <param name="avatarSizeType">头像尺寸类型</param>
        /// <returns>头像url</returns>
        public string GetAvatarDirectlyUrl(User user, AvatarSizeType avatarSizeType)
        {
            // The store's own public root is preferred; if it is empty, the
            // FileLocalStoreDirectory app setting is resolved into a URL instead.
            var directlyUrl = storeProvider.DirectlyRootUrl;
            if (string.IsNullOrEmpty(directlyUrl))
            {
                var localStoreDirectory = ConfigurationManager.AppSettings["FileLocalStoreDirectory"];
                directlyUrl = WebUtility.ResolveUrl(localStoreDirectory);
            }
            if (user.HasAvatar)
            {
                // The path is joined by the store provider and may contain backslashes, so they
                // are turned into URL slashes. Example for user 1234567 and Big:
                // root/Avatars/00000/00012/34567/1234567_big.jpg.
                directlyUrl = directlyUrl + "/" + GetAvatarRelativePath(user.UserId).Replace('\\', '/') + "/" +
                              GetAvatarFileName(user.UserId, avatarSizeType);
            }
            else
            {
                // Users without an upload share one file per gender and size, directly under
                // Avatars, for example root/Avatars/avatar_female_medium.jpg.
                directlyUrl = directlyUrl + "/" + AvatarDirectory + "/" +
                              GetDefaultAvatarFileName(user, avatarSizeType);
            }
            if (user.HasAvatar)
            {
                // DateCreated is reset by every Update, so its ticks act as a version stamp that
                // changes whenever the user record is saved.
                directlyUrl = directlyUrl + "?lq=" + user.DateCreated.Ticks;
            }
            return directlyUrl;
        }

        /// <summary>
        /// 获取用户头像的文件夹路径
        /// 这里头像放到共享目录下面
        /// </summary>
        public string GetAvatarRelativePath(long userId)
        {
            // Pads the id to 15 digits and splits it into three 5-digit folders to spread users
            // out. Example: 1234567 becomes "000000001234567", giving Avatars/00000/00012/34567.
            var userIdString = userId.ToString().PadLeft(15, '0');
            return storeProvider.JoinDirectory(new string[] { AvatarDirectory, userIdString.Substring(0, 5), userIdString.Substring(5, 5), userIdString.Substring(10, 5) });
        }

        /// <summary>
        /// 获取头像文件名
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="avatarSizeType"></param>
        /// <returns></returns>
        private string GetAvatarFileName(long userId, AvatarSizeType avatarSizeType)
        {
            string prefix;
            // Upload writes only large, big, medium and small files. Small therefore reuses the
            // medium file, Mini maps to the "_small" file, and any other value falls back to big.
            switch (avatarSizeType)
            {
                case AvatarSizeType.Large:
                    prefix = string.Format("{0}_large.{1}", userId, AvatarFileExtension);
                    break;
                case AvatarSizeType.Big:
                    prefix = string.Format("{0}_big.{1}", userId, AvatarFileExtension);
                    break;
                case AvatarSizeType.Medium:
                    prefix = string.Format("{0}_medium.{1}", userId, AvatarFileExtension);
                    break;
                case AvatarSizeType.Small:
                    prefix = string.Format("{0}_medium.{1}", userId, AvatarFileExtension);
                    break;
                case AvatarSizeType.Mini:
                    prefix = string.Format("{0}_small.{1}", userId, AvatarFileExtension);
                    break;
                default:
                    prefix = string.Format("{0}_big.{1}", userId, AvatarFileExtension);
                    break;
            }

            return prefix;
        }

        /// <summary>
        /// 根据性别获取默认图片的文件名
        /// </summary>
        private string GetDefaultAvatarFileName(User user, AvatarSizeType avatarSizeType)
        {
            string prefix = string.Empty;

            // A null Gender selects the neutral image, true selects male and false selects female.
            // The size suffix then follows the same mapping as GetAvatarFileName.
            if (!user.Gender.HasValue)
            {
                prefix = "avatar_default";
            }
            else if (user.Gender.Value)
            {
                prefix = "avatar_male";
            }
            else
            {
                prefix = "avatar_female";
            }

            switch (avatarSizeType)
            {
                case AvatarSizeType.Large:
                    prefix = string.Format("{0}_large.{1}", prefix, AvatarFileExtension);
                    break;
                case AvatarSizeType.Big:
                    prefix = string.Format("{0}_big.{1}", prefix, AvatarFileExtension);
                    break;
                case AvatarSizeType.Medium:
                    prefix = string.Format("{0}_medium.{1}", prefix, AvatarFileExtension);
                    break;
                case AvatarSizeType.Small:
                    prefix = string.Format("{0}_medium.{1}", prefix, AvatarFileExtension);
                    break;
                case AvatarSizeType.Mini:
                    prefix = string.Format("{0}_small.{1}", prefix, AvatarFileExtension);
                    break;
                default:
                    prefix = string.Format("{0}_big.{1}", prefix, AvatarFileExtension);
                    break;
            }

            return prefix;
        }

        #endregion

        /// <summary>
        /// 用户名是否存在
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool IsUserNameExist(string userName)
        {
            // Existence is judged only by whether the repository returns a user for the name.
            var user = GetUser(userName);
            return user != null;
        }

        /// <summary>
        /// 邮箱是否存在
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public bool IsEmailExist(string email)
        {
            var user = userRepository.GetUserByEmail(email);
            return user != null;
        }

        /// <summary>
        /// 手机号是否存在
        /// </summary>
        /// <param name="extNumber"></param>
        /// <returns></returns>
        public bool IsMobileExist(string extNumber)
        {
            // Despite the parameter name, the value is looked up as a mobile number.
            var user = userRepository.GetUserByMobile(extNumber);
            return user != null;
        }

        /// <summary>
        /// 获取User对象
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public User GetUser(long userId)
        {
            return userRepository.Get(userId);
        }

        /// <summary>
        /// 获取User对象
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public User GetUser(string userName)
        {
            return userRepository.GetUserByUserName(userName);
        }
        /// <summary>
        /// 根据昵称获得User对象
        /// </summary>
        /// <param name="nickName"></param>
        /// <returns></returns>
        public User GetUserByNickName(string nickName)
        {
            return userRepository.GetUserByNickName(nickName);
        }

        public User GetUserByEmail(string email)
        {
            return userRepository.GetUserByEmail(email);
        }

        /// <summary>
        /// 获取User对象集合
        /// </summary>
        /// <param name="userIds"></param>
        public IEnumerable<User> GetUsers(IEnumerable<long> userIds)
        {
            // Resolves a list of ids to entities in one repository call; GetTeamMembers and the
            // other list lookups below reuse this for their id results.
            return userRepository.PopulateEntitiesByEntityIds(userIds);
        }

        /// <summary>
        /// 获取User对象分页列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public PagingDataSet<User> GetUsers(int pageIndex, int pageSize)
        {
            return userRepository.GetUsers(pageIndex, pageSize);
        }

        /// <summary>
        /// 根据职务获得人员列表
        /// </summary> 
        public IEnumerable<User> GetUsersByPositionId(long positionId)
        {
            return userRepository.GetUsersByPositionId(positionId);
        }

        /// <summary>
        /// 得到最新加入的用户
        /// </summary>
        /// <param name="topNumber"></param>
        /// <returns></returns>
        public IEnumerable<User> GetNewUsersOrderByUserCreateDateDesc(int topNumber, long userId)
        {
            return userRepository.GetNewUsersOrderByUserCreateDateDesc(topNumber, userId);
        }

        /// <summary>
        /// 得到生日在一周内的用户
        /// </summary>
        /// <returns></returns>
        public IEnumerable<User> GetUsersByBirthday()
        {
            return userRepository.GetUsersByBirthday();
        }

        /// <summary>
        /// 获取数据库中最后一个更新的用户记录
        /// </summary>
        /// <returns></returns>
        public User GetLastModifiedUser()
        {
            return userRepository.GetLastModifiedUser();
        }

        /// <summary>
        /// 创建新的用户记录
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public User Create(User user, long orgId)
        {
            // A new id comes from IdGenerator, whatever UserId the caller set, and the plain
            // password is replaced by its hash before anything is saved.
            user.UserId = IdGenerator.Next();
            user.Password = EncodePassword(user.Password);
            if (!user.JoinDate.HasValue)
            {
                user.JoinDate = DateTime.UtcNow;
            }
            // The repository's returned entity replaces the argument, so later steps and the
            // caller see what was stored.
            user = userRepository.Create(user);
            // The QR code is generated before the user is added to the organization, so the ORG
            // line reflects whatever GetOrganizationByUserId finds at this point.
            GenerateUserQRCode(user);
            this.organizationService.AddUserToOrganization(user.UserId, orgId);


            // The Create event is raised only when the stored user has a positive id.
            if (user.UserId > 0) EventBus<User>.Instance().OnAfter(user, new CommonEventArgs(EventOperationType.Instance().Create()));
            return user;
        }


        /// <summary>
        /// 更新用户记录
        /// </summary>
        /// <param name="user"></param>
        public void Update(User user)
        {
            // DateCreated is overwritten on every update; GetAvatarDirectlyUrl relies on it
            // changing to bust cached avatar URLs.
            user.DateCreated = DateTime.UtcNow;
            userRepository.Update(user);
            // Every update rebuilds and rewrites the QR image, so vCard fields such as the name,
            // email, mobile, org and title stay current.
            GenerateUserQRCode(user);
            EventBus<User>.Instance().OnAfter(user, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        /// <summary>
        /// 生成user对象的QRCode
        /// </summary>
        /// <param name="user"></param>
        private void GenerateUserQRCode(User user)
        {
            // Builds a vCard 3.0 text; the N line is always written, while EMAIL, TEL, ORG and
            // TITLE are added only when their data is present.
            var content = new StringBuilder();
            content.AppendLine("BEGIN:VCARD");
            content.AppendLine("VERSION:3.0");
            content.AppendLine(string.Format("N:{0}", user.TrueName));
            if (!string.IsNullOrEmpty(user.Email))
            {
                content.AppendLine(string.Format("EMAIL:{0}", user.Email));
            }
            if (!string.IsNullOrEmpty(user.Mobile))
            {
                content.AppendLine(string.Format("TEL:{0}", user.Mobile));
            }

            // The ORG value can be two levels deep: a user in "Sales" under parent "East" gets
            // "ORG:East-Sales"; higher ancestors are not included.
            var organization = this.organizationService.GetOrganizationByUserId(user.UserId);
            if (organization != null)
            {
                var org = organization.Name;
                if (organization.ParentId > 0)
                {
                    var parentOrg = this.organizationService.Get(organization.ParentId);
                    org = parentOrg.Name + "-" + org;
                }
                content.AppendLine(string.Format("ORG:{0}", org));
            }

            // The title is added only for a positive PositionId and uses the position service's
            // name for it.
            if (user.PositionId.HasValue && user.PositionId.Value > 0)
            {
                var position = this.positionService.Get(user.PositionId.Value);
                content.AppendLine(string.Format("TITLE:{0}", position.Name));
            }

            content.AppendLine("END:VCARD");
            var vcard = content.ToString();

            // Medium error-correction level; the encoder's success flag is not checked before the
            // matrix is rendered.
            var qrcodeWriter = new QrEncoder(ErrorCorrectionLevel.M);
            QrCode qrCode;
            qrcodeWriter.TryEncode(vcard, out qrCode);
            // A fixed 200-pixel image with no quiet-zone border, black on white, rendered as JPEG
            // into memory.
            var render = new GraphicsRenderer(new FixedCodeSize(200, QuietZoneModules.Zero), Brushes.Black, Brushes.White);
            using (var stream = new MemoryStream())
            {
                render.WriteToStream(qrCode.Matrix, ImageFormat.Jpeg, stream);
                var directory = GetAvatarRelativePath(user.UserId);
                // Stored next to the avatars as "{userId}_qrcode.jpg"; GetQRCodeDirectlyUrl builds
                // the same name.
                var fileName = string.Format("{0}_qrcode.{1}", user.UserId, AvatarFileExtension);
                storeProvider.AddOrUpdateFile(directory, fileName, stream);
            }
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="newPassword"></param>	
        public bool ResetPassword(long userId, string newPassword)
        {
            // Returns false, changing nothing, when no user has this id.
            User existUser = userRepository.Get(userId);
            if (existUser == null)
            {
                return false;
            }

            string encodePassword = EncodePassword(newPassword);
            existUser.Password = encodePassword;
            // Saves through the repository directly rather than through Update, so DateCreated,
            // the QR image and the Update event are left untouched; the repository's ResetPassword
            // is then called with the same hash.
            userRepository.Update(existUser);
            userRepository.ResetPassword(existUser, encodePassword);
            return true;
        }

        /// <summary>
        /// 验证会员账户信息
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public UserLoginStatus ValidateUser(string userName, string password)
        {
            // The checks run in order: unknown user, wrong password, then banned. A banned user is
            // only reported as Banned after the correct password is given.
            var user = GetUser(userName);
            if (user == null)
            {
                return UserLoginStatus.InvalidCredentials;
            }

            string encodePassword = EncodePassword(password);
            // Both sides are hashes from EncodePassword, so this compares the stored hash with the
            // hash of the attempt.
            if (encodePassword == null || !encodePassword.Equals(user.Password))
            {
                return UserLoginStatus.InvalidCredentials;
            }

            if (user.IsBanned)
            {
                return UserLoginStatus.Banned;
            }

            return UserLoginStatus.Success;
        }

        /// <summary>
        /// 计算用户信息的完整度
        /// 满分100
        /// </summary>
        /// <param name="userId"></param>
        public void Integrity(long userId)
        {
            // Ten checks worth 10 points each, for a maximum of 100. Example: a user with only an
            // email and a mobile scores 10 + 10 + 10 for the contact check on the next lines,
            // giving 30.
            var integrity = 0;
            var user = GetUser(userId);
            if (user != null)
            {
                integrity += string.IsNullOrEmpty(user.Email) ? 0 : 10;
                integrity += string.IsNullOrEmpty(user.Mobile) ? 0 : 10;
                integrity += string.IsNullOrEmpty(user.ExtNumber) ? 0 : 10;
                integrity += user.Gender.HasValue ? 10 : 0;
                integrity += user.Birthday.HasValue ? 10 : 0;
                integrity += string.IsNullOrEmpty(user.Home) ? 0 : 10;
                integrity += string.IsNullOrEmpty(user.School) ? 0 : 10;
                // This item scores when at least one of email, mobile, extension or QQ is set, so
                // a single email counts both here and on its own line.
                integrity += string.IsNullOrEmpty(user.Email) && string.IsNullOrEmpty(user.Mobile) && string.IsNullOrEmpty(user.ExtNumber) && string.IsNullOrEmpty(user.QQ) ? 0 : 10;
                integrity += string.IsNullOrEmpty(user.Introduction) ? 0 : 10;
                integrity += user.HasAvatar ? 10 : 0;
                user.Integrity = integrity;
                // Saving through Update also refreshes DateCreated and the QR image and raises the
                // Update event. An unknown id does nothing.
                this.Update(user);
            }
        }

        /// <summary>
        /// 对密码进行MD5加密
        /// </summary>
        /// <param name="password">未加密的密码</param>
        /// <returns>MD5 32位加密后的字符串</returns>
        public string EncodePassword(string password)
        {
            // Create, ResetPassword and ValidateUser all hash through this method, so stored and
            // compared values are produced the same way.
            return EncryptionUtility.MD5(password);
        }

        public string GetQRCodeDirectlyUrl(User user)
        {
            // The root URL is chosen with the same fallback as in GetAvatarDirectlyUrl.
            string directlyUrl = storeProvider.DirectlyRootUrl;
            if (string.IsNullOrEmpty(directlyUrl))
            {
                var localStoreDirectory = ConfigurationManager.AppSettings["FileLocalStoreDirectory"];
                directlyUrl = WebUtility.ResolveUrl(localStoreDirectory);
            }
            string fileName = string.Format("{0}_qrcode.{1}", user.UserId, AvatarFileExtension);
            // Unlike avatar URLs, no version query is added, even though Update rewrites this file
            // each time.
            directlyUrl = directlyUrl + "/" + GetAvatarRelativePath(user.UserId).Replace('\\', '/') + "/" + fileName;
            return directlyUrl;
        }


        #region UserInTeam 中间表操作

        /// <summary>
        /// 获取UserInTeam对象
        /// </summary>
        /// <param name="userInTeamId"></param>
        /// <returns></returns>
        public UserInTeam GetUserInTeam(long userInTeamId)
        {
            return userInTeamRepository.Get(userInTeamId);
        }

        /// <summary>
        /// 获取一个User在某个团队中的信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="teamId"></param>
        /// <returns></returns>
        public UserInTeam GetUserInTeam(long userId, long teamId)
        {
            return userInTeamRepository.GetUserInTeam(userId, teamId);
        }

        /// <summary>
        /// 获取一个User所在所有团队的信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IEnumerable<UserInTeam> GetUserInTeams(long userId)
        {
            // Delegates with no tenant type filter.
            return GetUserInTeams(userId, null);
        }

        /// <summary>
        /// 获取一个User所在所有团队的信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tenantTypeId">被遍历团队的类别</param>
        /// <returns></returns>
        public IEnumerable<UserInTeam> GetUserInTeams(long userId, string tenantTypeId)
        {
            // Fetches everything as one page: page 1 with int.MaxValue rows, with leader rows
            // included.
            return GetUserInTeams(userId, tenantTypeId, true, int.MaxValue, 1);
        }

        /// <summary>
        /// 获取一个User所在所有团队的信息  分页
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tenantTypeId">被遍历团队的类别</param>
        /// <param name="includeLeader">是否需要返回user作为leader的团队</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<UserInTeam> GetUserInTeams(long userId, string tenantTypeId, bool includeLeader, int pageSize, int pageIndex)
        {
            return userInTeamRepository.GetUserInTeams(userId, tenantTypeId, includeLeader, pageSize, pageIndex);
        }

        /// <summary>
        /// 获取UserInTeam对象分页列表
        /// </summary>
        /// <param name="ownerIds"></param>
        /// <param name="exceptUserIds" >需要排除的关系</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<UserInTeam> GetPagingUserInTeams(IEnumerable<long> ownerIds, IEnumerable<long> exceptUserIds, int pageSize, int pageIndex)
        {
            return userInTeamRepository.GetPagingUserInTeams(ownerIds, exceptUserIds, pageSize, pageIndex);
        }

        #region 成员
        /// <summary>
        /// 获取一个团队中所有的成员
        /// </summary>
        /// <param name="teamId"></param>
        /// <param name="isIncludeManager">成员中是否包括经理</param>
        /// <param name="topNumber">返回的条数</param>
        /// <returns></returns>
        public IEnumerable<User> GetTeamMembers(long teamId, bool isIncludeManager = true, int? topNumber = null)
        {
            // Calls the GetTeamMemberIds overload whose second parameter is topNumber, so the
            // arguments are passed in that order.
            var userIds = GetTeamMemberIds(teamId, topNumber, isIncludeManager);
            return userRepository.PopulateEntitiesByEntityIds(userIds);
        }

        /// <summary>
        /// 获取一个团队中所有的成员
        /// 顺带扩展了过滤观察员
        /// </summary>
        /// <param name="teamId"></param>
        /// <param name="isIncludeManager">成员中是否包括经理</param>
        /// <param name="topNumber">返回的条数</param>
        /// <returns></returns>
        public IEnumerable<User> GetTeamMembers(long teamId, bool isIncludeManager, bool isIncludeSpectator, int? topNumber = null)
        {
            // Positional bools resolve to the overload that can also include or exclude
            // spectators.
            var userIds = GetTeamMemberIds(teamId, isIncludeManager, isIncludeSpectator, topNumber);
            return userRepository.PopulateEntitiesByEntityIds(userIds);
        }

        /// <summary>
        /// 获取一个团队中所有全职成员的ID
        /// </summary>
        /// <param name="teamId"></param>
        /// <param name="topNumber"></param>
        /// <param name="isIncludeManager"></param>
        /// <returns></returns>
        public IEnumerable<long> GetTeamMemberIds(long teamId, int? topNumber = null, bool isIncludeManager = true)
        {
            // The repository takes the flag before the count, which is the reverse of this
            // method's parameter order.
            return userInTeamRepository.GetTeamMemberIds(teamId, isIncludeManager, topNumber);
        }

        /// <summary>
        /// 获取一个团队中成员的ID
        /// 顺带扩展了过滤观察员
        /// </summary>
        /// <param name="teamId"></param>
        /// <param name="topNumber"></param>
        /// <param name="isIncludeManager"></param>
        /// <returns></returns>
        public IEnumerable<long> GetTeamMemberIds(long teamId, bool isIncludeManager, bool isIncludeSpectator = false, int? topNumber = null)
        {
            return userInTeamRepository.GetTeamMemberIds(teamId, isIncludeManager, isIncludeSpectator, topNumber);
        }

        /// <summary>
        /// 获取一个团队中所有的观察员
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public IEnumerable<long> GetSpectatorMemberIds(long projectId)
        {
            return userInTeamRepository.GetSpectatorMemberIds(projectId);
        }

        /// <summary>
        /// 获取一个团队中所有的观察员
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public IEnumerable<User> GetSpectatorMembers(long projectId)
        {
            var userIds = GetSpectatorMemberIds(projectId);
            return userRepository.PopulateEntitiesByEntityIds(userIds);
        }

        /// <summary>
        /// 获取一个团队中全职成员的数量
        /// 注意：当团队成员是组织时，需要递归遍历所有团队，将成员累计起来
        /// </summary>
        /// <param name="teamId"></param>
        /// <param name="tenantTypeId">团队类别Id</param>
        /// <returns></returns>
        public int GetTeamMemberCount(long teamId, string tenantTypeId)
        {
            // The team itself is always counted; for an organization, its child organizations are
            // added as well.
            var teamIds = new List<long>() { teamId };

            //若类型是组织，则递归子部门
            if (tenantTypeId == TenantTypeIds.Instance().Organization())
            {
                // Child organizations are taken as GetChildOrganizations returns them for the
                // false flag, and any whose id equals the one from GetLeavedId is dropped; that id
                // is looked up again for each child.
                var childOrgIds = this.organizationService.GetChildOrganizations(teamId, false).Select(n => n.Id).Where(n => n != this.organizationService.GetLeavedId());
                teamIds.AddRange(childOrgIds);
            }

            // Counts the rows returned as a single page of every UserInTeam owned by these teams,
            // with no user excluded.
            return userInTeamRepository.GetPagingUserInTeams(teamIds, null, int.MaxValue, 1).Count();
        }

        #endregion

        /// <summary>
        /// 获取一个团队中所有管理员，注意leader也必然是manager
        /// </summary>
        /// <param name="teamId"></param>
        /// <param name="isIncludeLeader"></param>
        /// <returns></returns>
        public IEnumerable<User> GetTeamManagers(long teamId, bool isIncludeLeader = true)
        {
            var userIds = GetTeamManagerIds(teamId, isIncludeLeader);
            return userRepository.PopulateEntitiesByEntityIds(userIds);
        }

        /// <summary>
        /// 获取一个团队中所有管理员的ID 注意leader也必然是manager
        /// </summary>
        /// <param name="teamId"></param>
        /// <param name="isIncludeLeader"></param>
        /// <returns></returns>
        public IEnumerable<long> GetTeamManagerIds(long teamId, bool isIncludeLeader = true)
        {
            return userInTeamRepository.GetTeamManagerIds(teamId, isIncludeLeader);
        }

        /// <summary>
        /// 获取一个团队的负责人
        /// </summary>
        /// <param name="teamId"></param>
        /// <returns></returns>
        public User GetTeamLeader(long teamId)
        {
            var leaderId = userInTeamRepository.GetTeamLeaderId(teamId);
            // Looks up the leader's id first, then loads that user by id.
            return userRepository.Get(leaderId);
        }

        /// <summary>
        /// 获取一个或多个团队新成员
        /// </summary>
        /// <param name="teamIds"></param>
        /// <param name="topNumber"></param>
        /// <returns></returns>
        public IEnumerable<User> GetNewTeamMembers(IEnumerable<long> teamIds, int topNumber = 12)
        {
            // A null or empty team list returns an empty list without touching the repository.
            if (teamIds == null || teamIds.Count() == 0)
            {
                return new List<User>();
            }
            var userIds = userInTeamRepository.GetNewTeamMemberIds(teamIds, topNumber);
            return userRepository.PopulateEntitiesByEntityIds(userIds);
        }


        /// <summary>
        /// 用户是否是团队负责人
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="teamId"></param>
        /// <returns></returns>
        public bool IsTeamLeader(long userId, long teamId)
        {
            // Compares the user with the single leader id the repository reports for the team.
            var leaderId = userInTeamRepository.GetTeamLeaderId(teamId);
            return leaderId == userId;
        }

        /// <summary>
        /// 用户是否是团队管理员
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="teamId"></param>
        /// <returns></returns>
        public bool IsTeamManager(long userId, long teamId)
        {
            // Uses the repository's manager-id overload with only the team id and checks whether
            // the user is in that list.
            var ids = userInTeamRepository.GetTeamManagerIds(teamId);
            return ids.Contains(userId);
        }

        /// <summary>
        /// 用户是否是团队的全职成员
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="teamId"></param>
        /// <returns></returns>
        public bool IsTeamMember(long userId, long teamId)
        {
            // True whenever the repository finds a row for this user and team, whatever its flags.
            var userInTeam = userInTeamRepository.GetUserInTeam(userId, teamId);
            return userInTeam != null;
        }

        /// <summary>
        /// 给某个团队添加成员
        /// </summary>
        /// <param name="userInTeam"></param>
        /// <returns></returns>
        public bool AddUserInTeam(UserInTeam userInTeam)
        {
            //在现有的团队中加入其他的用户,判断此用户是否存在,则不继续执行
            var existingUserInGroup = this.userInTeamRepository.GetUserInTeam(userInTeam.UserId, userInTeam.OwnerId);
            // An existing membership counts as success: nothing is inserted, no events are raised,
            // and its flags are left as they were.
            if (existingUserInGroup != null)
            {
                return true;
            }

            var result = userInTeamRepository.Insert(userInTeam);
            // The insert result is treated as a number, and only a positive value means the row
            // was created.
            if (Convert.ToInt64(result) > 0)
            {
                // For organization memberships the user is saved again, which regenerates the QR
                // code whose ORG line depends on the organization.
                if (userInTeam.TenantTypeId == TenantTypeIds.Instance().Organization())
                {
                    var user = GetUser(userInTeam.UserId);
                    this.Update(user);
                }
                // Only the Create event is raised here; the overload that takes an operator also
                // raises JoinTeam.
                EventBus<UserInTeam>.Instance().OnAfter(userInTeam, new CommonEventArgs(EventOperationType.Instance().Create()));
                return true;
            }
            return false;
        }

        /// <summary>
        /// 给某个团队添加成员
        /// </summary>
        /// <param name="userInTeam"></param>
        /// <returns></returns>
        public bool AddUserInTeam(UserInTeam userInTeam, long operatorId)
        {
            //在现有的团队中加入其他的用户,判断此用户是否存在,则不继续执行
            var existingUserInGroup = this.userInTeamRepository.GetUserInTeam(userInTeam.UserId, userInTeam.OwnerId);
            if (existingUserInGroup != null)
            {
                return true;
            }

            var result = userInTeamRepository.Insert(userInTeam);
            if (Convert.ToInt64(result) > 0)
            {
                if (userInTeam.TenantTypeId == TenantTypeIds.Instance().Organization())
                {
                    var user = GetUser(userInTeam.UserId);
                    this.Update(user);
                }
                EventBus<UserInTeam>.Instance().OnAfter(userInTeam, new CommonEventArgs(EventOperationType.Instance().Create()));
                // The second event carries the operator's id so that listeners can tell who added
                // the member.
                EventBus<UserInTeam>.Instance().OnAfter(userInTeam, new CommonEventArgs(EventOperationType.Instance().JoinTeam(), operatorId));
                return true;
            }
            return false;
        }

        /// <summary>
        /// 更新用户在某个团队中的信息
        /// </summary>
        /// <param name="userInTeam"></param>
        public void UpdateUserInTeam(UserInTeam userInTeam)
        {
            var existedUserInTeam = userInTeamRepository.Get(userInTeam.Id);
            // After the row is saved, an organization membership also triggers a user Update so
            // the QR image can pick up the change; the Update event follows.
            userInTeamRepository.Update(userInTeam);
            if (userInTeam.TenantTypeId == TenantTypeIds.Instance().Organization())
            {
                var user = GetUser(userInTeam.UserId);
                this.Update(user);
            }
            EventBus<UserInTeam>.Instance().OnAfter(userInTeam, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        /// <summary>
        /// 设置某个用户为一个团队中的观察员身份
        /// </summary>
        /// <param name="spectatorId"></param>
        /// <param name="teamId"></param>
        public void SetTeamSpectator(long spectatorId, long teamId, string tenantTypeIds)
        {
            var spectator = GetUserInTeam(spectatorId, teamId);
            // Without a row the user is added as a spectator; with a row, that row is turned into
            // a spectator instead.
            if (spectator == null)
            {
                AddUserInTeam(new UserInTeam()
                {
                    IsManager = false,
                    IsLeader = false,
                    IsSpectator = true,
                    TenantTypeId = tenantTypeIds,
                    OwnerId = teamId,
                    UserId = spectatorId,
                    JoinDate = DateTime.UtcNow
                });
            }
            else
            {
                spectator.Clone();
                // Spectator, manager and leader are treated as exclusive here, so both manager and
                // leader flags are cleared.
                spectator.IsManager = false;
                spectator.IsLeader = false;
                spectator.IsSpectator = true;
                UpdateUserInTeam(spectator);
            }
            // The row is read back so that the event carries the stored state; the current user
            // from UserContext is recorded as the operator and must be present.
            spectator = GetUserInTeam(spectatorId, teamId);
            EventBus<UserInTeam>.Instance().OnAfter(spectator, new CommonEventArgs(EventOperationType.Instance().SetTeamSpectator(), UserContext.CurrentUser.UserId));
        }

        /// <summary>
        /// 设置某个用户为一个团队的负责人
        /// </summary>
        /// <param name="newLeader"></param>
        /// <param name="teamId"></param>
        public void SetTeamLeader(long newLeader, long teamId, long? oldLeader, string tenantTypeIds)
        {
            // The old leader is demoted to a plain member, so that row must exist when oldLeader
            // is given. If oldLeader equals newLeader, the row is demoted and then promoted again
            // below, ending as leader.
            if (oldLeader != null)
            {
                var leader = GetUserInTeam(oldLeader.Value, teamId);
                leader.IsManager = false;
                leader.IsLeader = false;
                leader.IsSpectator = false;
                UpdateUserInTeam(leader);
            }

            // A new leader is both manager and leader. Other members' leader flags are not
            // touched, except the oldLeader row handled above.
            var nLeader = GetUserInTeam(newLeader, teamId);
            if (nLeader == null)
            {
                AddUserInTeam(new UserInTeam()
                {
                    IsManager = true,
                    IsLeader = true,
                    IsSpectator = false,
                    TenantTypeId = tenantTypeIds,
                    OwnerId = teamId,
                    UserId = newLeader,
                    JoinDate = DateTime.UtcNow
                });
            }
            else
            {
                nLeader.Clone();
                nLeader.IsManager = true;
                nLeader.IsLeader = true;
                nLeader.IsSpectator = false;
                UpdateUserInTeam(nLeader);
            }

            // The row is read back after the insert or update so that the SetTeamLeader event
            // carries the saved flags.
            nLeader = GetUserInTeam(newLeader, teamId);
            EventBus<UserInTeam>.Instance().OnAfter(nLeader, new CommonEventArgs(EventOperationType.Instance().SetTeamLeader(), UserContext.CurrentUser.UserId));
        }

        /// <summary>
        /// 设置某个用户为一个团队的管理员
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="teamId"></param>
        /// <param name="setOrCancel">true设置为管理员，false取消管理员</param>
        public void SetTeamManager(long userId, long teamId, bool setOrCancel)
        {
            // The user must already have a row in the team, since the lookup result is cloned
            // directly. Only IsManager changes, so a leader stays a leader even when the manager
            // flag is cancelled.
            var nManager = GetUserInTeam(userId, teamId).Clone();
            if (setOrCancel)
            {
                nManager.IsManager = true;
            }
            else
            {
                nManager.IsManager = false;
            }
            // The clone is saved and passed to the event in place of the cached lookup result.
            UpdateUserInTeam(nManager);
            EventBus<UserInTeam>.Instance().OnAfter(nManager, new CommonEventArgs(EventOperationType.Instance().SetTeamManager(), UserContext.CurrentUser.UserId));
        }

        /// <summary>
        /// 删除某个用户在某个团队中的信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="teamId"></param>
        public bool DeleteUserInTeam(long userId, long teamId)
        {
            // The row is read before deleting so that the Delete event can carry the removed data.
            var userInTeam = GetUserInTeam(userId, teamId);
            // The event is raised only when the repository reports a deletion, but the method
            // returns true in both cases.
            if (userInTeamRepository.Delete(userId, teamId))
                EventBus<UserInTeam>.Instance().OnAfter(userInTeam, new CommonEventArgs(EventOperationType.Instance().Delete(), UserContext.CurrentUser.UserId));
            return true;
        }

        /// <summary>
        /// 删除某个团队中所有UserInTeam
        /// </summary>
        /// <param name="teamId"></param>
        /// <returns></returns>
        public bool DeleteUserInTeamByTeamId(long teamId)
        {
            // Removes every row for the team without raising any event, unlike DeleteUserInTeam.
            return userInTeamRepository.Delete(null, teamId);
        }

        /// <summary>
        /// 删除某个团队中包含userId的UserInTeams
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool DeleteUserInTeamByUserId(long userId)
        {
            // Removes all of the user's team rows, again without raising events.
            return userInTeamRepository.Delete(userId, null);
        }
        #endregion

        #region 查找非好友

        /// <summary>
        /// 专一维度推荐一度好友
        /// </summary>
        /// <param name="currentUserId">当前登录用户Id</param>
        /// <param name="organizationId">用户选择的维度，可为空</param>
        public IEnumerable<User> GetRecommendedUsers(long currentUserId, long? organizationId = null, UserSearchRange? searchRange = null)
        {
            // The current user must exist; its home, school, tags and organization drive every
            // source below.
            var currentUser = GetUser(currentUserId);
            var recommendedUsers = new List<User>();
            IEnumerable<User> users1 = null, users2 = null, users4 = null;
            IEnumerable<TagReference> tagReferencesOfUser = null;
            var tagWords = string.Empty;
            // With a search range, only that single search runs: the first 100 hits with no
            // organization scope, trimmed by AddToRecommendedList. An unknown range returns an
            // empty list.
            if (searchRange.HasValue)
            {
                switch (searchRange.Value)
                {
                    case UserSearchRange.Home:
                        users1 = userSearcher.Search(currentUser.Home, UserSearchRange.Home, 100, 1, null);
                        AddToRecommendedList(recommendedUsers, users1);
                        return recommendedUsers;
                    case UserSearchRange.School:
                        users2 = userSearcher.Search(currentUser.School, UserSearchRange.School, 100, 1, null);
                        AddToRecommendedList(recommendedUsers, users2);
                        return recommendedUsers;
                    case UserSearchRange.Tag:
                        tagReferencesOfUser = tagService.GetTagReferences(currentUser.UserId, TenantTypeIds.Instance().User());
                        // The user's tag names are joined with spaces into one query string for
                        // the tag search.
                        tagWords = string.Join(" ", tagReferencesOfUser.Select(n => n.TagName));
                        users4 = userSearcher.Search(tagWords, UserSearchRange.Tag, 100, 1, null);
                        AddToRecommendedList(recommendedUsers, users4);
                        return recommendedUsers;
                    default:
                        return recommendedUsers;
                }
            }

            // The chained sources below expect the user to belong to an organization, since its
            // properties are read without a null check.
            var organization = organizationService.GetOrganizationByUserId(currentUser.UserId);

            #region 连续推荐

            //1.我的直属同事
            var companyId = organizationService.GetCompanyId();
            // The head of the user's own organization is added first, unless that head is the user
            // or is already followed.
            if (organization.UserInCharge != null && organization.UserInCharge.Value != currentUser.UserId && !followService.IsFollowed(currentUser.UserId, organization.UserInCharge.Value))
            {
                recommendedUsers.Add(GetUser(organization.UserInCharge.Value));
            }

            //2.推荐我母部门中的人
            var parentOrgs = organizationService.GetParentOrganizations(organization);
            if (parentOrgs != null && parentOrgs.Any())
            {
                foreach (var org in parentOrgs)
                {
                    // With no organization chosen, or the company chosen, every parent
                    // organization's head qualifies; otherwise only the parent whose id matches
                    // the choice does.
                    if ((org.Id == organizationId) || (organizationId == null || organizationId == companyId))
                    {
                        if (org.UserInCharge != null
                        && !recommendedUsers.Select(n => n.UserId).Contains(org.UserInCharge.Value)
                        && org.UserInCharge != currentUser.UserId
                        && !followService.IsFollowed(currentUser.UserId, org.UserInCharge.Value))
                        {
                            recommendedUsers.Add(GetUser(org.UserInCharge.Value));
                        }
                    }
                }
            }

            //3.推荐的部门的下属员工
            var orgMembers = GetTeamMembers(organization.Id, true, null);
            // Each step stops the method once AddToRecommendedList reports the list full, so later
            // and broader sources are used only to fill remaining space.
            if (AddToRecommendedList(recommendedUsers, orgMembers))
            {
                return recommendedUsers;
            }

            //4.推荐公司（new）
            var allOrgs = organizationService.GetAllOrganization();
            // Newest members, up to 100, either from the chosen organization alone or, when none
            // or the company is chosen, from every organization except the one from GetLeavedId.
            users4 = GetNewTeamMembers((organizationId != null && organizationId != companyId)
                    ? (from n in allOrgs
                       where n.Id != organizationService.GetLeavedId()
                       where n.Id == organizationId
                       select n.Id)
                    : from n in allOrgs where n.Id != organizationService.GetLeavedId() select n.Id, 100);
            if (AddToRecommendedList(recommendedUsers, users4))
            {
                return recommendedUsers;
            }

            //4.推荐所有看过籍贯信息表示熟悉的好友(new) 籍贯
            users1 = userSearcher.Search(currentUser.Home, UserSearchRange.Home, 100, 1,
                (organizationId != null && organizationId != companyId) ? organizationId : null);
            // The home and school searches take the 100 top hits and are scoped to the chosen
            // organization, except when none or the company is chosen, in which case they are
            // unscoped.
            if (AddToRecommendedList(recommendedUsers, users1))
            {
                return recommendedUsers;
            }

            //5.推荐所有看过学校信息表示熟悉的好友(new) 学校
            users2 = userSearcher.Search(currentUser.School, UserSearchRange.School, 100, 1,
                (organizationId != null && organizationId != companyId) ? organizationId : null);
            if (AddToRecommendedList(recommendedUsers, users2))
            {
                return recommendedUsers;
            }
            #endregion
            // Reached when every source ran without filling the list, so the result can hold fewer
            // than 20 users.
            return recommendedUsers;
        }

        /// <summary>
        /// 把两个集合中的数据并起来
        /// </summary>
        /// <param name="targetUsers"></param>
        /// <param name="sourceUsers"></param>
        /// <returns></returns>
        private bool AddToRecommendedList(List<User> targetUsers, IEnumerable<User> sourceUsers)
        {
            // Exclusions use the logged-in user from UserContext, not the currentUserId passed to
            // GetRecommendedUsers.
            var currentUserId = UserContext.CurrentUser.UserId;
            if (sourceUsers != null && sourceUsers.Count() > 0)
            {
                foreach (var u in sourceUsers)
                {
                    // Returns true only on finding exactly 20 before the next candidate. If the
                    // 20th user is added from the last candidate, the method returns false, the
                    // caller runs its next source, and that call returns true at its first
                    // candidate.
                    if (targetUsers.Count == 20)
                    {
                        return true;
                    }
                    // Duplicates, the current user and users the current user already follows are
                    // skipped, so a source can add fewer users than it returned.
                    if (!targetUsers.Select(n => n.UserId).Contains(u.UserId) && u.UserId != currentUserId && !followService.IsFollowed(currentUserId, u.UserId))
                    {
                        targetUsers.Add(u);
                    }
                }
            }
            // A null or empty source, or one that never brings the list to 20 before its next
            // candidate, returns false so that the caller tries its next source.
            return false;
        }
        #endregion
    }
}
