/*
 * Queries the Attachment table through PetaPoco SQL builders: version histories, attachments whose
 * creator has no Users row, per-user lists, knowledge-base listings, bulk owner reassignment,
 * lookup by storage location and per-period creation counts. Paged methods hand their SQL to the
 * base GetPagingEntities. The other methods fetch or execute through CreateDAO directly. Several
 * queries keep to rows with ReferenceId 0, which excludes the rows GetHistories returns for some
 * attachment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Attachments.Repositories
{
	public class AttachmentRepository : Repository<Attachment>, IAttachmentRepository
	{
		public IEnumerable<Attachment> GetHistories(long attachmentId, int topNum)
		{
			// History rows point back to attachmentId through ReferenceId. Fetch(1, topNum, …)
			// takes the first page of topNum rows, so with newest versions first the result is the
			// topNum highest versions.
			var sql = Sql.Builder.Where("ReferenceId=@0", attachmentId).OrderBy("Version DESC");
			return CreateDAO().Fetch<Attachment>(1, topNum, sql);
		}

		

		public IEnumerable<Attachment> GetUselessAttachments()
		{
			// Picks attachments whose UserCreated matches no Users.UserId.
			var sql = Sql.Builder.Select("*").From("Attachment").Where("not exists(select 1 from Users where Users.UserId=Attachment.UserCreated)");
			var attachments = CreateDAO().Fetch<Attachment>(sql);
			return attachments;
		}



		public IEnumerable<Attachment> GetUserAttachments(long userId)
		{
			var sql = Sql.Builder.Where("UserCreated=@0", userId);
			var attachments = CreateDAO().Fetch<Attachment>(sql);
			return attachments;
		}

		public PagingDataSet<Attachment> GetUserAttachments(long userId, int pageSize, int pageIndex)
		{
			// ReferenceId=0 keeps only top-level attachments, most recently modified first.
			var sql = Sql.Builder.Where("UserCreated=@0", userId).Where("ReferenceId=0").OrderBy("DateModified DESC");
			return GetPagingEntities(pageSize, pageIndex, sql);
		}

		public PagingDataSet<Attachment> GetsInKB(long? kbId, int pageSize, int pageIndex)
		{
			var sql = Sql.Builder.Select("Attachment.*").From("Attachment")
				.InnerJoin("KnowledgeInBase").On("KnowledgeInBase.KnowledgeId=Attachment.Id")
				.Where("KnowledgeInBase.TenantTypeId=@0", TenantTypeIds.Instance().Attachment());
			// A null kbId skips this filter, so attachments linked to any knowledge base are
			// paged.
			if (kbId != null) sql.Where("KnowledgeInBase.KBId=@0", (long)kbId);
			return GetPagingEntities(pageSize, pageIndex, sql);
		}

		public void TakeoverUserData(long fromUserId, long toUserId)
		{
			// Reassigns every attachment created by fromUserId in a single statement; other
			// columns are untouched.
			var sql = Sql.Builder.Append("update Attachment set UserCreated=@0 where UserCreated=@1", toUserId, fromUserId);
			CreateDAO().Execute(sql);
		}

		public IEnumerable<Attachment> GetsByStorePathName(string storePath, string storeName)
		{
			// Each Where numbers its own parameters, so both @0 placeholders bind to different
			// values.
			var sql = Sql.Builder.Where("StorePath=@0", storePath).Where("StoreName=@0", storeName);
			var attachments = CreateDAO().Fetch<Attachment>(sql);
			return attachments;
		}
		public IEnumerable<int> GetAttachmentCount(IEnumerable<DateTime> dateTimes, StatisticType statisticType)
		{
			var sql = Sql.Builder;
			for (int i = 0; i < dateTimes.Count(); i++)
			{
				if (i > 0) sql.Append("union");
				var dateTime = dateTimes.ElementAt(i);
				if (statisticType == StatisticType.Day)
				{
					// Each period becomes one SELECT tagged with its index i as Orderby, counting
					// top-level rows in [date, date+1 day). The index keeps rows distinct, so
					// UNION cannot merge two periods with equal counts. Example: days d and d+1
					// give rows (0, count of d) and (1, count of d+1).
					sql.Append("select @2 as Orderby, count(*) as Count from Attachment where DateCreated >= @0 and DateCreated< @1 and ReferenceId = 0", dateTime, dateTime.AddDays(1), i);
				}
				else
				{
					// Any type other than Day counts a calendar month from each date: [date,
					// date+1 month).
					sql.Append("select @2 as Orderby, count(*) as Count from Attachment where DateCreated >= @0 and DateCreated< @1 and ReferenceId = 0", dateTime, dateTime.AddMonths(1), i);
				}
			}
			// Sorting by the index returns counts in the same order as dateTimes. With no dates,
			// no ORDER BY is added.
			if (dateTimes.Any()) sql.Append("order by Orderby");
            var result = CreateDAO().Fetch<dynamic>(sql).Select(s => s.Count).Cast<int>();
            return result;
		}
	}
}
