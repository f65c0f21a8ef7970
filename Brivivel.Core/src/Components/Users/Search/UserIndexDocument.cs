/*
 * Turns a User into a Lucene Document for the user search index, and the static string fields name
 * each indexed field. Convert reads the user's own properties and also resolves AreaService,
 * TagService and OrganizationService from DIContainer to add home-area codes, tags and the
 * organization id, so each conversion calls those services. Text is lower-cased before indexing.
 * Names are also indexed as pinyin, both in full and as initials.
 */
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Tags;
using Brivivel.Environment;
using Brivivel.Logging;
using Lucene.Net.Documents;
using Brivivel.Core.Components.Areas;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Users.Search
{
    /// <summary> 查找用户的索引文档信息 </summary>
    public static class UserIndexDocument
    {
        #region Fields

        public static readonly string UserId = "UserId";
        public static readonly string UserName = "UserName";
        public static readonly string PinyinName = "PinyinName";
        public static readonly string ShortPinyinName = "ShortPinyinName";
        public static readonly string TrueName = "TrueName";
        public static readonly string NickName = "NickName";
        public static readonly string Home = "Home";
        public static readonly string School = "School";
        public static readonly string Tag = "Tag";
        public static readonly string OrganizationId = "OrganizationId";
        public static readonly string TrueNameToSort = "TrueNameToSort";

        #endregion

        #region Methods

        public static Document Convert(User user)
        {
            Document document = new Document();
            // A null user yields an empty Document rather than null, so the batch Convert never
            // produces null items.
            if (user == null)
                return document;

            //用户Id
            document.Add(new Field(UserId, user.UserId.ToString(), Field.Store.YES, Field.Index.NOT_ANALYZED));

            //用户名
            document.Add(new Field(UserName, user.UserName.ToLower(), Field.Store.YES, Field.Index.ANALYZED));

            //真实姓名
            document.Add(new Field(TrueName, user.TrueName.ToLower(), Field.Store.YES, Field.Index.ANALYZED));

            // Pinyin with spaces removed, neither stored nor analyzed, gives one whole term per
            // user, which suits sorting by name.
            document.Add(new Field(TrueNameToSort, NPinyin.Pinyin.GetPinyin(user.TrueName.ToLower()).Replace(" ", ""), Field.Store.NO, Field.Index.NOT_ANALYZED));

            //昵称
            if (!string.IsNullOrEmpty(user.NickName))
            {
                document.Add(new Field(NickName, user.NickName.ToLower(), Field.Store.YES, Field.Index.ANALYZED));
            }

            //姓名的拼音
            document.Add(new Field(PinyinName, NPinyin.Pinyin.GetPinyin(user.TrueName.ToLower()), Field.Store.YES, Field.Index.ANALYZED));
            // PinyinName is added twice. The analyzed copy, with spaces, matches individual
            // syllables, and the unanalyzed joined copy matches the whole spelling as a single
            // term.
            document.Add(new Field(PinyinName, NPinyin.Pinyin.GetPinyin(user.TrueName.ToLower()).Replace(" ", ""), Field.Store.YES, Field.Index.NOT_ANALYZED));

            //姓名的简拼
            document.Add(new Field(ShortPinyinName, NPinyin.Pinyin.GetInitials(user.TrueName.ToLower()).ToLower(), Field.Store.YES, Field.Index.NOT_ANALYZED));

            //户籍
            if (!string.IsNullOrEmpty(user.Home))
            {
                var areaService = DIContainer.Resolve<AreaService>();
                // The home area's ancestors plus the area itself are each indexed as a separate
                // Home value, so a search on any enclosing area code also finds the user.
                var areas = areaService.GetAncestorAreas(user.Home).ToList();
                areas.Add(areaService.Get(user.Home));
                foreach (var area in areas)
                {
                    var field = new Field(Home, area.Code, Field.Store.YES, Field.Index.NOT_ANALYZED);
                    // The boost is 3^(2·depth): depth 1 gives 9, depth 2 gives 81 and depth 3
                    // gives 729. Matches on more specific areas therefore weigh far more.
                    var boost = (float)System.Math.Pow(3, area.Depth * 2);
                    field.Boost = boost; //值越大，在搜索中的相关性 Relevance 越高
                    document.Add(field);
                }
            }

            //学校
            if (!string.IsNullOrEmpty(user.School))
            {
                document.Add(new Field(School, user.School.ToLower(), Field.Store.NO, Field.Index.ANALYZED));
            }

            //标签
            var tagService = DIContainer.Resolve<TagService>();
            IEnumerable<TagReference> tagReferences = tagService.GetTagReferences(user.UserId, TenantTypeIds.Instance().User());
            foreach (var tagReference in tagReferences)
            {
                // Tags are lower-cased but not analyzed, so a search must give the full tag name
                // to match.
                document.Add(new Field(Tag, tagReference.TagName.ToLower(), Field.Store.YES, Field.Index.NOT_ANALYZED));
            }

            //部门
            var organizationService = DIContainer.Resolve<OrganizationService>();
            var organization = organizationService.GetOrganizationByUserId(user.UserId);
            if (organization != null)
            {
                string _organizationId = organization.Id.ToString();//主要为了前端html标签类名属性处理方便，之前是GUID被转成字符串处理
                document.Add(new Field(OrganizationId, _organizationId, Field.Store.YES, Field.Index.NOT_ANALYZED));
            }
            else
            {
                // A user with no organization still gets a document; the only effect is the error
                // log entry.
                LoggerFactory.GetLogger().Error(string.Format("用户： {0}({1})不属于任何部门。", user.UserName, user.UserId));
            }
            return document;
        }

        public static IEnumerable<Document> Convert(IEnumerable<User> users)
        {
            // Select is deferred, so users are converted only when the result is enumerated, and
            // again on each later enumeration.
            return users.Select(n => Convert(n));
        }

        #endregion
    }
}
