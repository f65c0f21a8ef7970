/*
 * Turns an organization into a Lucene document holding its id, its lower-cased name and pinyin
 * forms of that name, so searches can match Chinese characters, full pinyin or initials. The
 * field-name constants are also the keys OrganizationSearcher uses for queries, deletes and
 * updates.
 */
using Lucene.Net.Documents;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Core.Components.Organizations.Search
{
    public static class OrganizationIndexDocument
    {
        public static readonly string OrganizationId = "OrganizationId";
        public static readonly string OrganizationName = "OrganizationName";
        public static readonly string PinyinName = "PinyinName";
        public static readonly string ShortPinyinName = "ShortPinyinName";

        public static Document Convert(Organization org)
        {
            Document d = new Document();
            // A null organization yields an empty document with no id field rather than an
            // exception.
            if (org == null)
            {
                return d;
            }

            d.Add(new Field(OrganizationId, org.Id.ToString(), Field.Store.YES, Field.Index.NOT_ANALYZED));
            d.Add(new Field(OrganizationName, org.Name.ToLower(), Field.Store.YES, Field.Index.ANALYZED));
            //对中文名进行拆分，作为通过拼写查询
            d.Add(new Field(PinyinName, NPinyin.Pinyin.GetPinyin(org.Name.ToLower()), Field.Store.YES, Field.Index.ANALYZED));
            // This reuses the PinyinName field name without analysis and with spaces removed, so
            // the joined pinyin string can match as one term next to the analyzed, spaced form
            // above.
            d.Add(new Field(PinyinName, NPinyin.Pinyin.GetPinyin(org.Name.ToLower()).Replace(" ", ""), Field.Store.YES, Field.Index.NOT_ANALYZED));
            d.Add(new Field(ShortPinyinName, NPinyin.Pinyin.GetInitials(org.Name.ToLower()).ToLower(), Field.Store.YES, Field.Index.NOT_ANALYZED));
            return d;
        }

        public static IEnumerable<Document> Convert(IEnumerable<Organization> orgs)
        {
            // The result is lazy: each document is built only as the sequence is enumerated, and
            // again on every enumeration.
            return orgs.Select(n => Convert(n));
        }
    }
}
