using System;
using Brivivel.Database.PetaPoco;
using Newtonsoft.Json;

namespace Brivivel.Core.Components.SiteSetting.Repositories
{
    /// <summary>
    /// Keeps one settings object of each type as JSON in the Settings table, one row for each
    /// type (ClassType is the type's full name). A type with no row yet gets its defaults.
    /// </summary>
    public class SettingsRepository<TSettingsEntity> : ISettingsRepository<TSettingsEntity> where TSettingsEntity : class, new()
    {
        private static readonly string classType = typeof(TSettingsEntity).FullName;

        private readonly object lockObject = new object();

        private TSettingsEntity settings;

        public TSettingsEntity Get()
        {
            lock (lockObject)
            {
                if (settings == null)
                {
                    var sql = Sql.Builder.Append("select Settings from Settings where ClassType = @0", classType);
                    string json = PetaPocoDatabase.CreateInstance().ExecuteScalar<string>(sql);
                    settings = string.IsNullOrEmpty(json) ? new TSettingsEntity() : JsonConvert.DeserializeObject<TSettingsEntity>(json);
                }
                return settings;
            }
        }

        public void Save(TSettingsEntity settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            string json = JsonConvert.SerializeObject(settings);
            var sql = Sql.Builder.Append("insert into Settings (ClassType, Settings) values (@0, @1) on duplicate key update Settings = @1", classType, json);
            PetaPocoDatabase.CreateInstance().Execute(sql);
            lock (lockObject)
            {
                this.settings = settings;
            }
        }
    }
}
