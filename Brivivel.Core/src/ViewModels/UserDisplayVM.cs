/*
 * Builds a read-only view of a user for lists and profiles. It copies the plain fields, then looks
 * up derived values: avatar URLs from SiteUrls, the department and its path from
 * OrganizationService, and the position name from PositionService. Each service is resolved from
 * the DI container during construction, so building one instance per user in a long list runs
 * several lookups per user.
 */
using System.Linq;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Positions;
using Brivivel.Core.Components.Users;
using Brivivel.Environment;

namespace Brivivel.Core.ViewModels
{
    /// <summary>用户列表模型</summary>
    public class UserDisplayVM
    {
        #region 构造方法

        /// <summary>构造方法</summary>
        /// <param name="user">用户</param>
        public UserDisplayVM(User user)
        {
            UserId = user.UserId;
            UserName = user.UserName;
            TrueName = user.TrueName;
            NickName = user.NickName;
            Email = user.Email;
            Mobile = user.Mobile;
            ExtNumber = user.ExtNumber;
            QQ = user.QQ;
            Gender = user.Gender;
            Introduction = user.Introduction;

            // Both avatar URLs are built from the user Id and a size, with no further lookup of
            // the user here.
            AvatarUrl = SiteUrls.Instance().UserAvatar(user.UserId, AvatarSizeType.Big);
            LargeAvatarUrl = SiteUrls.Instance().UserAvatar(user.UserId, AvatarSizeType.Large);


            var organizationService = DIContainer.Resolve<OrganizationService>();
            var organization = organizationService.GetOrganizationByUserId(user.UserId);

            // A user with no department keeps OrganizationId 0, and Organization and
            // OrganizationLogo stay null.
            if (organization != null)
            {
                OrganizationId = organization.Id;

                // A top-level department, whose ParentId is 0, shows only its own name.
                if (organization.ParentId == 0)
                {
                    Organization = organization.Name;
                }
                else
                {
                    // A nested department shows its ancestors plus itself, joined by "-", with
                    // every node whose ParentId is 0 dropped, so the root never appears. For
                    // example, if the ancestors come back root first as Root(0) and Sales, then
                    // department East gives "Sales-East".
                    var organizations = organizationService.GetParentOrganizations(organization).ToList();
                    organizations.Add(organization);

                    Organization = string.Join("-", organizations.Where(n => n.ParentId > 0).Select(n => n.Name));
                }

                //部门LOGO
                OrganizationLogo = SiteUrls.Instance().OrganizationLogo(organization.Logo, true);
            }

            // Position stays null when the user has no position Id; otherwise it holds whatever
            // GetName returns.
            if (user.PositionId != null)
            {
                var positionService = DIContainer.Resolve<PositionService>();

                Position = positionService.GetName(user.PositionId.Value);
            }
        }

        #endregion

        #region 属性

        /// <summary>用户Id</summary>
        public long UserId { get; set; }

        /// <summary>用户名</summary>
        public string UserName { get; set; }

        /// <summary>真实姓名</summary>
        public string TrueName { get; set; }

        /// <summary>昵称</summary>
        public string NickName { get; set; }

        /// <summary>邮箱地址</summary>
        public string Email { get; set; }

        /// <summary>手机号码</summary>
        public string Mobile { get; set; }

        /// <summary>分机号码</summary>
        public string ExtNumber { get; set; }

        /// <summary>QQ</summary>
        public string QQ { get; set; }

        /// <summary>性别</summary>
        public bool? Gender { get; set; }

        /// <summary>自我评估</summary>
        public string Introduction { get; set; }

        /// <summary>头像地址</summary>
        public string AvatarUrl { get; set; }

        /// <summary>大图头像地址</summary>
        public string LargeAvatarUrl { get; set; }

        /// <summary>部门Id</summary>
        public long OrganizationId { get; set; }

        /// <summary>部门</summary>
        public string Organization { get; set; }

        /// <summary>部门LOGO</summary>
        public string OrganizationLogo { get; set; }

        /// <summary>职位</summary>
        public string Position { get; set; }
        #endregion
    }
}
