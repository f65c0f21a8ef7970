/*
 * Gets and saves one settings object of class type TSettingsEntity.
 */
namespace Brivivel.Core.Components.SiteSetting
{
    public interface ISettingsManager<TSettingsEntity> where TSettingsEntity : class
    {
        TSettingsEntity Get();

        void Save(TSettingsEntity settings);
    }
}
