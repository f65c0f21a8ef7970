/*
 * Bound reply form that AsComment turns into a Comment credited to the current user.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Brivivel.Core.Components.Users;
using Brivivel.Utilities;
using Brivivel.Core.Components.Comments;

namespace Brivivel.Core.ViewModels
{
	public class CommentVM
	{
		public long Id { get; set; }
		public long ParentId { get; set; }
		public long ReplyId { get; set; }
		
		/// <summary>
		/// Body is the only required field.
		/// </summary>
		[Required(ErrorMessage = "请输入回复")]
		public string Body { get; set; }

		public long ReferenceId { get; set; }
		public string Subject { get; set; }
		public long ReferenceOwnerId { get; set; }

		public string ReferenceTenantTypeId { get; set; }

		public Comment AsComment()
		{
			// A null subject becomes empty before it is trimmed to 200 characters. The new comment
			// starts with ChildCount 0 and takes UserId and TrueName from UserContext.CurrentUser.
			var comment = new Comment()
			{
				ParentId = ParentId,
				ReplyId = ReplyId,
				ReferenceId = ReferenceId,
				ReferenceOwnerId = ReferenceOwnerId,
				ReferenceTenantTypeId = ReferenceTenantTypeId,
				Subject = StringUtility.Trim(Subject ?? string.Empty, 200),
				ChildCount = 0,
				UserId = UserContext.CurrentUser.UserId,
				Author = UserContext.CurrentUser.TrueName,
				Body = Body
			};

			return comment;
		}
	}
}
