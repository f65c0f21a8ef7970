/*
 * Same Get and Save contract as ISettingsManager, at the repository layer.
 */
namespace Brivivel.Core.Components.SiteSetting.Repositories
{
    public interface ISettingsRepository<TSettingsEntity> where TSettingsEntity : class
    {
        TSettingsEntity Get();

        void Save(TSettingsEntity settings);
    }
}
