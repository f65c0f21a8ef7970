/*
 * Describes attachments to the tenant-type system: a fixed type id, display name, table and key
 * column, plus per-object name, detail URL, thumbnail, page target and width. Names and preview
 * flags come from attachmentService, and URLs come from SiteUrls. The extension at the end
 * supplies the attachment type id. That id is also used here and in AttachmentRepository.GetsInKB
 * to filter knowledge-base links.
 */
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Attachments
{
	public class AttachmentTenantProvider : ITenantProvider
	{
		public AttachmentService attachmentService { get; set; }

		public string TenantTypeId
		{
			get { return TenantTypeIds.Instance().Attachment(); }
		}

		public string TenantTypeName
		{
			get { return "文件"; }
		}

		public string TenantTableName
		{
			get { return "Attachment"; }
		}

		public string TenantTableId
		{
			get { return "Id"; }
		}

		public string TenantName(long objectId)
		{
			var attachment = attachmentService.Get(objectId);
			// An unknown id yields an empty name rather than null.
			return attachment == null ? string.Empty : attachment.Name;
		}

		public string TenantUrl(long objectId)
		{
			return SiteUrls.Instance().AttachmentDetail(objectId);
		}

		public string TenantLogo(long objectId)
		{
			return SiteUrls.Instance()
				.AttachmentThumbnailUrl(objectId, setServerUrl: true);
		}

		public PageTarget PageTarget(long objectId)
		{
			var attachment = attachmentService.Get(objectId);
			// Previewable attachments use the Blank target; every other attachment gets Slide.
			if (attachment.CanPreview == true) return TenantTypes.PageTarget.Blank;
			else return TenantTypes.PageTarget.Slide;
		}

		public int PageWidth(long objectId)
		{
			// Every object gets the same width; objectId is not consulted.
			return 404;
		}
	}

	public static class TenantTypeIdsExtensions
	{
		public static string Attachment(this TenantTypeIds tenantTypeIds)
		{
			return "Attachment";
		}
	}
}
