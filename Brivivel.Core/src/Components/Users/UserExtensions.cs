/*
 * Adds lookups to User, each resolving its service from the DI container on every call. They cover
 * the organization, the position name, the avatar URL and follow-group names. They also give a
 * pronoun relative to the current user and a home-area string built from the area hierarchy.
 */
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Positions;
using Brivivel.Core.Components.Following;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Core.Components.Users
{
	public static class UserExtensions
	{
		public static Organization GetOrganization(this User user)
		{
			var service = Brivivel.Environment.DIContainer.Resolve<OrganizationService>();

			return service.GetOrganizationByUserId(user.UserId);
		}

		public static string GetPosition(this User user)
		{
			// With no position id the result is an empty string, and PositionService is never
			// resolved.
			if(!user.PositionId.HasValue)
			{
				return string.Empty;
			}

			var service=Brivivel.Environment.DIContainer.Resolve<PositionService>();

			return service.GetName(user.PositionId.Value);
		}

		public static string GetAvatarDirectlyUrl(this User user, AvatarSizeType avatarSizeType = AvatarSizeType.Medium)
		{
			var userService = Brivivel.Environment.DIContainer.Resolve<UserService>();
			var filePath = userService.GetAvatarDirectlyUrl(user, avatarSizeType);
			return filePath;
		}
		
		public static string GetFollowGroup(this User user, long userId)
		{
			Brivivel.Core.Components.Categories.CategoryService categoryService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Categories.CategoryService>();
			Brivivel.Core.Components.Following.FollowService followService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Following.FollowService>();
			Brivivel.Core.Components.Following.Follow follow = followService.Get(userId, user.UserId);
			var categories = categoryService.GetCategoriesOfItem(follow.Id, Brivivel.Core.TenantTypes.TenantTypeIds.Instance().Follow());
			string groupNames = string.Empty;
			// Walks the categories from last to first, appending each name plus a comma, and stops
			// once the text passes 10 characters. With Friends, Work, Family it builds "Family,"
			// (7 characters), then "Family,Work," (12) and stops, returning "Family,Work".
			for (int i = categories.Count(); i > 0; i--)
			{
				groupNames += categories.ElementAt(i - 1).Name + ",";
				if (groupNames.Length > 10) { break; }
			}
			return groupNames.TrimEnd(',');
		}
		public static string ThirdPerson(this User user)
		{
			long currentUserId = Core.Components.Users.UserContext.CurrentUser.UserId;
			// The current user gets "我" (me). Otherwise a true Gender gives "他" (he), false gives
			// "她" (she), and no gender gives "Ta".
			if (currentUserId == user.UserId)
			{
				return "我";
			}
			
			if (user.Gender.HasValue) {
				if (user.Gender.Value) { return "他"; }
				else { return "她"; }
			}
			return "Ta";
		}
		public static string GetHome(this User user)
		{
			string home = string.Empty;
			if (!string.IsNullOrEmpty(user.Home))
			{
				var service = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Areas.AreaService>();
				var userArea = service.Get(user.Home);
				IEnumerable<Brivivel.Core.Components.Areas.Area> areaList = service.GetAncestorAreas(userArea.Code);
				foreach (Brivivel.Core.Components.Areas.Area area in areaList)
				{
					// Depth-0 ancestors are skipped and names are joined with no separator, so a
					// depth-1 ancestor "Zhejiang" and the area "Hangzhou" give "ZhejiangHangzhou".
					if(area.Depth != 0)
					home += area.Name;
				}
				home += userArea.Name;
			}
			return home;
		}
	}
}
