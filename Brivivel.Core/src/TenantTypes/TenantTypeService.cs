/*
 * Answers tenant questions (name, URLs, logo, page target and width, type name) by finding the
 * provider registered for a tenant type id, and returns a fixed default when none is registered.
 * The injected provider sequences are turned into dictionaries keyed by TenantTypeId on the first
 * lookup, so later changes to those sequences are not seen. DeleteUselessData uses the same
 * providers to learn each tenant's table and key column, then deletes rows whose referenced tenant
 * row no longer exists.
 */
using Brivivel.Core.Components.Points;
using Brivivel.Database.PetaPoco;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Core.TenantTypes
{
    public class TenantTypeService
    {
        /// <summary>
        /// This is built from providers on the first lookup and stays null until then.
        /// </summary>
        private Dictionary<string, ITenantProvider> providerDic;
        private Dictionary<string, IMobileTenantProvider> mobileProviderDic;

        public IEnumerable<ITenantProvider> providers { get; set; }

        public IEnumerable<IMobileTenantProvider> mobileProviders { get; set; }

        public string GetTenantName(string tenantTypeId, long objectId)
        {
            var provider = GetTenantProvider(tenantTypeId);
            if (provider != null)
            {
                return provider.TenantName(objectId);
            }
            else
            {
                return string.Empty;
            }
        }

        public string GetTenantUrl(string tenantTypeId, long objectId)
        {
            var provider = GetTenantProvider(tenantTypeId);
            if (provider != null)
            {
                return provider.TenantUrl(objectId);
            }
            else
            {
                // Unknown tenant types get a link that does nothing; GetTenantLogo returns the
                // same string.
                return "javascript:;";
            }
        }

        public string GetMobileTenantUrl(string tenantTypeId, long objectId)
        {
            var provider = GetMobileTenantProvider(tenantTypeId);
            if (provider != null)
            {
                return provider.MobileTenantUrl(objectId);
            }
            else
            {
                // Without a mobile provider the fixed string mobile is returned.
                return "mobile";
            }
        }

        public string GetTenantLogo(string tenantTypeId, long objectId)
        {
            var provider = GetTenantProvider(tenantTypeId);
            if (provider != null)
            {
                return provider.TenantLogo(objectId);
            }
            else
            {
                return "javascript:;";
            }
        }

        public PageTarget GetTenantPageTarget(string tenantTypeId, long objectId)
        {
            var provider = GetTenantProvider(tenantTypeId);
            if (provider != null)
            {
                return provider.PageTarget(objectId);
            }
            else
            {
                return PageTarget.None;
            }
        }

        public int GetTenantPageWidth(string tenantTypeId, long objectId)
        {
            var provider = GetTenantProvider(tenantTypeId);
            if (provider != null)
            {
                return provider.PageWidth(objectId);
            }
            else
            {
                return 0;
            }
        }

        public string GetTenantTypeName(string tenantTypeId)
        {
            var provider = GetTenantProvider(tenantTypeId);
            if (provider != null)
            {
                return provider.TenantTypeName;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 删除无用数据
        /// </summary>
        public void DeleteUselessData(string tableName, string referenceFieldName = null, string referenceTenantTypeFieldName = null)
        {
            // Without a tenant type column there is nothing to group rows by, so nothing is
            // deleted.
            if (string.IsNullOrEmpty(referenceTenantTypeFieldName))
            {
                return;
            }

            PetaPocoDatabase db = PetaPocoDatabase.CreateInstance();
            var sql = Sql.Builder.Select("distinct " + referenceTenantTypeFieldName).From(tableName);
            // Each distinct tenant type value stored in the table is handled separately below.
            var tenantTypes = db.Fetch<string>(sql);
            if (tenantTypes.Count == 0)
            {
                return;
            }

            List<Sql> sqls = new List<Sql>();
            // If referenceFieldName is empty, no statements are built and the list passed to
            // Execute stays empty.
            if (!string.IsNullOrEmpty(referenceFieldName) && !string.IsNullOrEmpty(referenceTenantTypeFieldName))
            {
                foreach (string tenantTypeId in tenantTypes)
                {
                    var p = GetTenantProvider(tenantTypeId);
                    if (p != null)
                    {
                        // Example: for table T with reference column R and type column K, a
                        // provider with table P and key column Id yields delete T where not exists
                        // (select 1 from P where P.Id = T.R) and K = @0. PetaPoco joins the second
                        // Where with AND and binds @0 to the tenant type id. Rows of tenant types
                        // with no registered provider are kept.
                        sql = Sql.Builder.Append("Delete " + tableName).Where("not exists(select 1 from " + p.TenantTableName + " where " + p.TenantTableName + "." + p.TenantTableId + " = " + tableName + "." + referenceFieldName + ")");
                        sql = sql.Where(referenceTenantTypeFieldName + "=@0", tenantTypeId);
                        sqls.Add(sql);
                    }
                }
            }

            // All built statements go to a single Execute call.
            db.Execute(sqls);
        }

        private ITenantProvider GetTenantProvider(string tenantTypeId)
        {
            if (providerDic == null)
            {
                // ToDictionary throws if two providers share a TenantTypeId.
                providerDic = providers.ToDictionary(n => n.TenantTypeId);
            }

            ITenantProvider provider = null;
            // TryGetValue leaves provider null for an unregistered id, and every public method
            // turns that into its default.
            providerDic.TryGetValue(tenantTypeId, out provider);
            return provider;
        }

        private IMobileTenantProvider GetMobileTenantProvider(string tenantTypeId)
        {
            if (mobileProviderDic == null)
            {
                // This is kept apart from providerDic because mobile providers come from their own
                // injected sequence.
                mobileProviderDic = mobileProviders.ToDictionary(n => n.TenantTypeId);
            }

            IMobileTenantProvider provider = null;
            mobileProviderDic.TryGetValue(tenantTypeId, out provider);
            return provider;
        }
    }
}
