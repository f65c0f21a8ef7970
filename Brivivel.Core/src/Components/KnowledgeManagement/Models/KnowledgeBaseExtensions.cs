/*
 * Provides extension helpers on KnowledgeBase that resolve KnowledgeService or FavoriteService
 * from DIContainer on each call and delegate to them. GetSelectedPath also builds an HTML
 * breadcrumb from the library's ancestors.
 */
using Brivivel.Environment;
using System;
using System.Collections.Generic;

namespace Brivivel.Core.Components.KnowledgeManagement.Models
{
  public static  class KnowledgeBaseExtensions
    {
          /// <summary>
        /// 获取有权限的子知识库
        /// </summary>
        /// <param name="kb">父级知识库</param>
        /// <param name="permissionItemKey">权限Item</param>
        /// <param name="userId">当前用户编号</param>
        /// <returns></returns>
      public static IEnumerable<KnowledgeBase> GetPermitedChildKBs(this KnowledgeBase kb, string permissionItemKey,long userId)
      {
          KnowledgeService knowledgeService = DIContainer.Resolve<KnowledgeService>();
          return knowledgeService.GetPermitedChildKBs(kb.Id, permissionItemKey, userId);
      }
        /// <summary>
        /// 获取选中路径
        /// </summary>
        /// <returns></returns>
        public static string GetSelectedPath(this KnowledgeBase kb)
        {
            //获取父级知识库
            KnowledgeService knowledgeService = DIContainer.Resolve<KnowledgeService>();
            // A root library at depth 0 yields the prompt text instead of a path.
            if (kb.Depth == 0)
            {
                return "请选择知识分类";
            }
            string path = string.Empty;
            foreach (var item in knowledgeService.GetAncestorKBs(kb.Id))
            {
                //不包含根节点
                if (item.Depth != 0)
                {
                    // Each non-root ancestor adds a separator icon followed by its HTML-encoded
                    // name, in the order GetAncestorKBs returns them.
                    path += " <i class='icon-angle-right'></i> " + System.Net.WebUtility.HtmlEncode(item.Name);
                }

            }
            //去除首个箭头
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^\s<.[^<]*<.i>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // The pattern matches only a leading " <i ...></i>" separator, so " <i
            // class='icon-angle-right'></i> A <i ...></i> B" becomes " A <i ...></i> B"; if every
            // ancestor is a root, the path stays empty.
            System.Text.RegularExpressions.Match ma = regex.Match(path);
            if (ma.Success)
            {
                path = regex.Replace(path, "");
            }
            return path;
        }

        /// <summary>
        /// 是否已关注
        /// </summary>
        /// <param name="kb"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static bool HasFollowed(this KnowledgeBase kb, long userId)
        {
            var favoriteService = DIContainer.Resolve<Favorites.FavoriteService>();
            // Following is checked as a favorite of kb.Id under the KnowledgeBase tenant type.
            return favoriteService.IsFavorited(userId, kb.Id, Core.TenantTypes.TenantTypeIds.Instance().KnowledgeBase());
        }
    }
}
