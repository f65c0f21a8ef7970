/*
 * Generic settings manager that passes reads and writes for one settings entity type straight to
 * an ISettingsRepository of the same type. The repository property must be set before Get or Save
 * is called.
 */
using Brivivel.Core.Components.SiteSetting.Repositories;
using Brivivel.Database.Entities;

namespace Brivivel.Core.Components.SiteSetting
{
    /// <summary>
    /// 系统设置管理器
    /// </summary>
    /// <typeparam name="TSettingsEntity">系统设置实体类型</typeparam>
    public class SettingManager<TSettingsEntity> : ISettingsManager<TSettingsEntity> where TSettingsEntity : class, IEntity,new()
    {
        /// <summary>
        /// 系统设置仓储
        /// </summary>
        public ISettingsRepository<TSettingsEntity> repository { get; set; }
        

        /// <summary>
        /// 获取系统设置
        /// </summary>
        /// <returns></returns>
        public TSettingsEntity Get()
        {
            // Returns whatever the repository yields, with no caching or defaulting added here.
            return repository.Get();
        }

        /// <summary>
        /// 保存系统设置
        /// </summary>
        /// <param name="settings"></param>
        public void Save(TSettingsEntity settings)
        {
            repository.Save(settings);
        }

    }
}
