/*
 * Contract for one named setting: generic get, set and delete, each with an overload taking an
 * extra detail string.
 */
namespace Settings.Interfaces
{
    public interface ISpecificSetting
    {
        string SettingName { get; }

        T GetValue<T>();

        T GetValue<T>(string settingDetail);


        void SetValue<T>(T newValue);

        void SetValue<T>(T newValue, string settingDetail);

        void DeleteValue();

        void DeleteValue(string settingDetail);
    }
}
