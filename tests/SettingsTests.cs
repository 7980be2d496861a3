/*
 * Tests for the settings store: stored values are read back, defaults apply when nothing is
 * stored, detail names match without case, invalid access is refused, and some values can be
 * deleted. The constructor deletes the registry subtree before each test so every test starts from
 * defaults. The assembly-wide attribute turns off parallel runs, because these tests and the
 * report engine tests share singletons and the registry.
 */
using System;
using System.Globalization;
using System.Threading;
using Microsoft.Win32;
using Settings;
using Settings.Interfaces;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZaldeRen.Tests
{
    public class SettingsTests
    {
        public SettingsTests()
        {
            // The false argument means no exception is thrown when the key is already absent.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\ZaldeRen", false);
        }

        [Fact]
        public void WrittenPreferenceIsReadBackAndDefaultsApplyWhenNothingIsStored()
        {
            var settings = SettingProvider.Instance.GetSetting("Settings");
            // These are the values returned when nothing is stored: three stills and the dark PDF
            // theme.
            Assert.Equal(3, settings.GetValue<int>("NumberOfStills"));
            Assert.Equal(PDFTheme.DARKMODE, SettingProvider.Instance.GetSetting("PDF").GetValue<PDFTheme>("Theme"));

            settings.SetValue(5, "NumberOfStills");
            settings.SetValue(false, "GroupReports");
            SettingProvider.Instance.GetSetting("PDF").SetValue(PDFOrientation.LANDSCAPE, "Orientation");
            SettingProvider.Instance.GetSetting("Project").SetValue("Night shoot", "Name");

            // The detail was written as "NumberOfStills" and is read back here in lower case, so
            // names are matched without regard to case.
            Assert.Equal(5, settings.GetValue<int>("numberofstills"));
            Assert.False(settings.GetValue<bool>("GroupReports"));
            Assert.Equal(PDFOrientation.LANDSCAPE, SettingProvider.Instance.GetSetting("PDF").GetValue<PDFOrientation>("Orientation"));
            Assert.Equal("Night shoot", SettingProvider.Instance.GetSetting("Project").GetValue<string>("Name"));
        }

        [Fact]
        public void DetailNamesMatchWithoutCaseUnderATurkishCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // Under tr-TR a culture-aware upper-casing of "i" gives a dotted capital I, so this
            // test fails unless detail names are compared independent of culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
            try
            {
                SettingProvider.Instance.GetSetting("PDF").SetValue(PDFOrientation.LANDSCAPE, "orientation");
                SettingProvider.Instance.GetSetting("EventScript").SetValue(true, "AllowScripting");

                Assert.Equal(PDFOrientation.LANDSCAPE, SettingProvider.Instance.GetSetting("PDF").GetValue<PDFOrientation>("orientation"));
                Assert.True(SettingProvider.Instance.GetSetting("EventScript").GetValue<bool>("AllowScripting"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UnknownSettingOrDetailOrWrongTypeIsRefused()
        {
            Assert.Throws<ArgumentException>(() => SettingProvider.Instance.GetSetting("NoSuchSetting"));
            Assert.Throws<ArgumentException>(() => SettingProvider.Instance.GetSetting("Settings").GetValue<int>("NoSuchDetail"));
            Assert.Throws<ArgumentException>(() => SettingProvider.Instance.GetSetting("Project").SetValue("x", "NoSuchDetail"));
            // NumberOfStills holds an int, so passing a long is refused rather than converted.
            Assert.Throws<NotSupportedException>(() => SettingProvider.Instance.GetSetting("Settings").SetValue(5L, "NumberOfStills"));
            // ReleaseType is refused when a value is written to it, with NotImplementedException
            // instead of an argument error.
            Assert.Throws<NotImplementedException>(() => SettingProvider.Instance.GetSetting("ReleaseType").SetValue("Beta"));
        }

        [Fact]
        public void DeletingLutFileAndRec709KeepsTheOtherSettings()
        {
            var settings = SettingProvider.Instance.GetSetting("Settings");
            settings.SetValue(@"C:\LUTs\look.cube", "LutFile");
            settings.SetValue(false, "Rec709ColorConversionEnabled");
            settings.SetValue(7, "NumberOfStills");

            settings.DeleteValue("LutFile");
            settings.DeleteValue("Rec709ColorConversionEnabled");

            // Deleting a value restores its default: an empty string for LutFile and true for
            // Rec709 conversion, while NumberOfStills keeps its stored 7.
            Assert.Equal(string.Empty, settings.GetValue<string>("LutFile"));
            Assert.True(settings.GetValue<bool>("Rec709ColorConversionEnabled"));
            Assert.Equal(7, settings.GetValue<int>("NumberOfStills"));
            // NumberOfStills cannot be deleted, which shows deletion is limited to certain
            // details.
            Assert.Throws<ArgumentException>(() => settings.DeleteValue("NumberOfStills"));
        }
    }
}
