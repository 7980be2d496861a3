/*
 * Lists individual settings and looks one up by its name.
 */
using System.Collections.Generic;

namespace Settings.Interfaces
{
    public interface ISetting
    {
        IReadOnlyList<ISpecificSetting> Settings { get; }

        ISpecificSetting GetSetting(string settingName);
    }
}
