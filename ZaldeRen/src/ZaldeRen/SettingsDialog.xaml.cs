/*
 * Code-behind for the settings window. It binds the window to itself and exposes most options as
 * properties that read and write named groups ("Project", "Report", "Settings", "PDF") in the
 * shared SettingProvider store, raising PropertyChanged only when a value really changes. Event
 * handlers cover the language choice, the project logo file, the report folder and the color
 * conversion list, which is rebuilt from the LUT folder each time its drop-down opens. License
 * fields are copied from LicenseController by SetLicenseInformation, which runs at construction,
 * after activation or deactivation, and whenever the provider reports a license change.
 */
using ZaldeRen.ViewModels.ColorConversion;
using Localization;
using Settings;
using Settings.Interfaces;
using Sentry;
using log4net;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using FenleNex.Win.SharedDependencies.LicenseController.License;
using FenleNex.Win.SharedDependencies.LicenseController.License.Types;
using FenleNex.Win.SharedDependencies.Utilities;
using FenleNex.Win.SharedDependencies.Utilities.Browser;
using FenleNex.Win.SharedDependencies.Utilities.Collection;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;
using FenleNex.Win.SharedDependencies.Utilities.Http;
using FenleNex.Win.SharedDependencies.Utilities.Numbers;
using ZaldeRen.Dialogs;
using ZaldeRen.Settings.Scripting;
using WPFLocalizeExtension.Engine;

namespace ZaldeRen
{
    #region SettingsDialog

    public partial class SettingsDialog : Window, INotifyPropertyChanged
    {
        #region Private Fields

        private readonly Action<bool> m_CloseApplicationMethod;
        private ObservableCollection<ColorConversionViewModel> _colorConversionOptions;
        private ColorConversionViewModel _selectedColorConversionOption;
        /// <summary>
        /// One logger for the declaring type, shared by all instances of the window.
        /// </summary>
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        private string m_Email;
        private string m_FirstName;
        private string m_LastName;
        private string m_LicenseType;
        private bool _isLicensed;
        private bool _hasUpdatesUntil;
        private string _updatesUntil;
        private string m_LimeProcessStateDescription;
        /// <summary>
        /// Backs LimeProcessState; its setter also keeps m_LimeProcessStateDescription in step with
        /// it.
        /// </summary>
        private LimeProcessState m_LimeProcessState;
        private bool _isStandardLicense;

        #endregion Private Fields

        #region Constructor 

        /// <summary>
        /// The order matters: named controls exist only after InitializeComponent, and
        /// ColorConversionOptions must be created before LoadColorConversionOptions calls Clear on
        /// it.
        /// </summary>
        public SettingsDialog(Action<bool> closeApplicationMethod)
        {
            // Must initialize before setting binding sources
            InitializeComponent();

            m_CloseApplicationMethod = closeApplicationMethod;

            // The languages the Localization assembly has strings for, the stored one selected.
            AvailableCultures = new ObservableCollection<CultureInfo>(CultureInfo.GetCultures(CultureTypes.AllCultures)
                .Where(culture => culture.Name.Length > 0 && Zalderen.ResourceManager.GetResourceSet(culture, true, false) != null));

            // The window is its own binding source, so every public property below is reachable
            // from XAML.
            DataContext = this;
            // The stored language is compared with CultureInfo.Name, which matches what
            // Language_SelectionChanged stores through ToString. If nothing matches, no item is
            // selected.
            cbLanguage.SelectedItem = AvailableCultures.FirstOrDefault(culture => culture.Name == SettingProvider.Instance.GetSetting("CurrentLanguage").GetValue<string>());

            SetLicenseInformation();

            // Both PDF combo boxes list every value of their enum, and their order follows the
            // enum declaration.
            cbPDFOrientation.ItemsSource = Enum.GetValues(typeof(PDFOrientation));
            cbPDFTheme.ItemsSource = Enum.GetValues(typeof(PDFTheme));
            PopulateReportLocationCombo(SettingProvider.Instance.GetSetting("Settings").GetValue<string>("ReportLocation"));

            ColorConversionOptions = new ObservableCollection<ColorConversionViewModel>();
            LoadColorConversionOptions();

            // Scripting settings panel
            ScriptingSettingsPanel.DataContext = new ScriptingSettingsViewModel(this);

            SettingProvider.Instance.PropertyChanged += SettingProvider_PropertyChanged;
        }

        #endregion Constructor

        #region Auto Functions

        /// <summary>
        /// The comparison ignores case, so "setReportLocation" also works. Any other text, null or
        /// empty does nothing.
        /// </summary>
        public void PerformAction(string action)
        {
            if (!String.IsNullOrEmpty(action))
            {
                if (action.ToUpperInvariant() == "SETREPORTLOCATION")
                {
                    // Null arguments are passed because the browse handler never reads its sender
                    // or event args. The window closes whether or not a folder was picked.
                    BrowseReportLocation_MouseDown(null, null);
                    Close();
                }
            }
        }

        /// <summary>
        /// Any other property name from the provider is ignored.
        /// </summary>
        private void SettingProvider_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "LicenseState" || e.PropertyName == "LicenseType")
            {
                SetLicenseInformation();
            }
        }

        /// <summary>
        /// TextBox Text bindings normally write back only when the box loses focus. Deactivating
        /// the window does not move focus, so each binding's source is pushed here to keep typed
        /// but uncommitted text while the General or Report tab is shown.
        /// </summary>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            if (GeneralTab.IsSelected)
            {
                foreach (TextBox control in FindVisualChildren<TextBox>(this))
                {
                    var binding = control.GetBindingExpression(TextBox.TextProperty);
                    if (binding is not null) binding.UpdateSource();
                }
            }
            else if (ReportTab.IsSelected)
            {
                foreach (TextBox control in FindVisualChildren<TextBox>(this))
                {
                    var binding = control.GetBindingExpression(TextBox.TextProperty);
                    if (binding is not null) binding.UpdateSource();
                }
            }
        }

        /// <summary>
        /// The walk is lazy and depth-first over the visual tree, yielding a matching parent before
        /// its descendants. A null root yields nothing, and elements not yet in the visual tree are
        /// not reached.
        /// </summary>
        private static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // The recursion goes into every child, matching or not, so nested text boxes
                    // inside containers are also found.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        public ObservableCollection<CultureInfo> AvailableCultures { get; private set; }

        private void Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ComboBox)
            {
                ComboBox comboBox = (ComboBox)sender;
                if (comboBox.SelectedItem is CultureInfo)
                {
                    CultureInfo info = (CultureInfo)comboBox.SelectedItem;
                    // Setting the culture here switches localized strings in the UI at once;
                    // DefaultThreadCurrentUICulture covers threads that start later.
                    LocalizeDictionary.Instance.Culture = info;
                    CultureInfo.DefaultThreadCurrentUICulture = info;

                    // CultureInfo.ToString returns the culture name, for example "de-DE". The
                    // constructor matches on that form when it restores the selection.
                    SettingProvider.Instance.GetSetting("CurrentLanguage").SetValue(info.ToString());
                }
            }
        }

        #endregion Auto Functions

        #region General

        /// <summary>
        /// The file is read from disk on every get, so raising PropertyChanged("ProjectLogo") is
        /// enough to show a new or removed logo. The stored "Logo" value is a file name relative to
        /// ApplicationDataFolder.
        /// </summary>
        public ImageSource? ProjectLogo
        {
            get
            {
                var filename = Path.Combine(SettingProvider.Instance.ApplicationDataFolder, SettingProvider.Instance.GetSetting("Project").GetValue<string>("Logo"));

                if (File.Exists(filename))
                {
                    // The System.Drawing bitmap is disposed when the getter returns. That works
                    // only because ConvertToBitmapImage copies the pixels into a separate frozen
                    // image.
                    using var bitmap = new System.Drawing.Bitmap(filename);
                    return ConvertToBitmapImage(bitmap);
                }

                return null;
            }
        }

        /// <summary>
        /// This and the string, bool, int and enum properties below follow one pattern. The getter
        /// reads the stored value, and the setter writes and notifies only when the new value
        /// differs, so re-entering the same text does not touch the store or raise PropertyChanged.
        /// </summary>
        public string ReportName
        {
            get => SettingProvider.Instance.GetSetting("Report").GetValue<string>("Name");

            set
            {
                if (value != SettingProvider.Instance.GetSetting("Report").GetValue<string>("Name"))
                {
                    SettingProvider.Instance.GetSetting("Report").SetValue(value, "Name");
                    NotifyPropertyChanged();
                }
            }
        }

        public string ReportDescription
        {
            get => SettingProvider.Instance.GetSetting("Report").GetValue<string>("Description");

            set
            {
                if (value != SettingProvider.Instance.GetSetting("Report").GetValue<string>("Description"))
                {
                    SettingProvider.Instance.GetSetting("Report").SetValue(value, "Description");
                    NotifyPropertyChanged();
                }
            }
        }

        public string ProjectName
        {
            get => SettingProvider.Instance.GetSetting("Project").GetValue<string>("Name");

            set
            {
                if (value != SettingProvider.Instance.GetSetting("Project").GetValue<string>("Name"))
                {
                    SettingProvider.Instance.GetSetting("Project").SetValue(value, "Name");
                    NotifyPropertyChanged();
                }
            }
        }

        public string ProjectDirector
        {
            get => SettingProvider.Instance.GetSetting("Project").GetValue<string>("Director");

            set
            {
                if (value != SettingProvider.Instance.GetSetting("Project").GetValue<string>("Director"))
                {
                    SettingProvider.Instance.GetSetting("Project").SetValue(value, "Director");
                    NotifyPropertyChanged();
                }
            }
        }

        public string ProjectDOP
        {
            get => SettingProvider.Instance.GetSetting("Project").GetValue<string>("DOP");

            set
            {
                if (value != SettingProvider.Instance.GetSetting("Project").GetValue<string>("DOP"))
                {
                    SettingProvider.Instance.GetSetting("Project").SetValue(value, "DOP");
                    NotifyPropertyChanged();
                }
            }
        }

        public string ProjectDIT
        {
            get => SettingProvider.Instance.GetSetting("Project").GetValue<string>("DIT");

            set
            {
                if (value != SettingProvider.Instance.GetSetting("Project").GetValue<string>("DIT"))
                {
                    SettingProvider.Instance.GetSetting("Project").SetValue(value, "DIT");
                    NotifyPropertyChanged();
                }
            }
        }

        public string ProjectNotes
        {
            get => SettingProvider.Instance.GetSetting("Project").GetValue<string>("Notes");

            set
            {
                if (value != SettingProvider.Instance.GetSetting("Project").GetValue<string>("Notes"))
                {
                    SettingProvider.Instance.GetSetting("Project").SetValue(value, "Notes");
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The bitmap is re-encoded to PNG in memory. OnLoad makes EndInit read the whole stream at
        /// once, so the MemoryStream can be disposed before the image is used. Freeze makes the
        /// result read-only, so it can be used from other threads.
        /// </summary>
        private static BitmapImage ConvertToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                // The stream must be rewound after Save, or the decoder would start at the end and
                // find no data.
                memory.Position = 0;

                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();

                return bitmapImage;
            }
        }

        /// <summary>
        /// The chosen image is copied into the application data folder under a fixed base name.
        /// Only that file name is stored, and the original file may later move without breaking the
        /// logo.
        /// </summary>
        private void ProjectLogo_AddImageClick(object sender, EventArgs e)
        {
            // Allow user to select an image
            var selectedFiles = WpfDialogs.SelectItemsDialog(false, string.Empty, false, Dispatcher.CurrentDispatcher);
            // Brings this window back to the front after the file dialog closes.
            Activate();

            if (selectedFiles is not null && selectedFiles.Length > 0 && File.Exists(selectedFiles[0]))
            {
                //Copy image and save file name
                try
                {
                    // For example, "C:\pics\logo.jpg" is copied to "ProjectLogo.jpg", replacing
                    // any earlier file of that exact name because overwrite is true.
                    File.Copy(selectedFiles[0], Path.Combine(SettingProvider.Instance.ApplicationDataFolder, "ProjectLogo" + Path.GetExtension(selectedFiles[0])), true);
                    SettingProvider.Instance.GetSetting("Project").SetValue("ProjectLogo" + Path.GetExtension(selectedFiles[0]), "Logo");
                    NotifyPropertyChanged("ProjectLogo");
                }
                catch (Exception ex)
                {
                    // A failed copy is only logged. The setting and the displayed logo stay as
                    // they were, because both updates come after the copy.
                    m_Logger.Error("Error copying ProjectLogo to appdata folder. Message: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// If the stored file no longer exists, nothing happens, and the "Logo" value stays in the
        /// settings.
        /// </summary>
        private void ProjectLogo_RemoveImageClick(object sender, EventArgs e)
        {
            string filename = Path.Combine(SettingProvider.Instance.ApplicationDataFolder, SettingProvider.Instance.GetSetting("Project").GetValue<string>("Logo"));

            if (File.Exists(filename))
            {
                File.Delete(filename);
                SettingProvider.Instance.GetSetting("Project").DeleteValue("Logo");
                NotifyPropertyChanged("ProjectLogo");
            }
        }
        public bool IgnoreProxies
        {
            get => SettingProvider.Instance.GetSetting("Settings").GetValue<bool>("IgnoreProxies");

            set
            {
                if (value != SettingProvider.Instance.GetSetting("Settings").GetValue<bool>("IgnoreProxies"))
                {
                    SettingProvider.Instance.GetSetting("Settings").SetValue(value, "IgnoreProxies");
                    NotifyPropertyChanged();
                }
            }
        }

        public int NumberOfStills
        {
            get => SettingProvider.Instance.GetSetting("Settings").GetValue<int>("NumberOfStills");
            set
            {
                if (value != SettingProvider.Instance.GetSetting("Settings").GetValue<int>("NumberOfStills"))
                {
                    SettingProvider.Instance.GetSetting("Settings").SetValue(value, "NumberOfStills");
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The public name differs from the stored key: this property reads and writes
        /// "OffsetFirstStill".
        /// </summary>
        public int OffsetOuterStills
        {
            get => SettingProvider.Instance.GetSetting("Settings").GetValue<int>("OffsetFirstStill");
            set
            {
                if (value != SettingProvider.Instance.GetSetting("Settings").GetValue<int>("OffsetFirstStill"))
                {
                    SettingProvider.Instance.GetSetting("Settings").SetValue(value, "OffsetFirstStill");
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Holds the full path of the chosen LUT file, or an empty string when no LUT is used (see
        /// ColorConversionCombo_SelectionChanged).
        /// </summary>
        public string LUTFile
        {
            get => SettingProvider.Instance.GetSetting("Settings").GetValue<string>("LutFile");
            set
            {
                if (value != SettingProvider.Instance.GetSetting("Settings").GetValue<string>("LutFile"))
                {
                    SettingProvider.Instance.GetSetting("Settings").SetValue(value, "LutFile");
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// When true, this takes priority over LUTFile when the selection is restored in
        /// LoadColorConversionOptions.
        /// </summary>
        public bool Rec709ColorConversion
        {
            get => SettingProvider.Instance.GetSetting("Settings").GetValue<bool>("Rec709ColorConversionEnabled");
            set
            {
                if (value != SettingProvider.Instance.GetSetting("Settings").GetValue<bool>("Rec709ColorConversionEnabled"))
                {
                    SettingProvider.Instance.GetSetting("Settings").SetValue(value, "Rec709ColorConversionEnabled");
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The same collection instance is cleared and refilled on reload, so the setter runs only
        /// in the constructor. The grouping set on its default view stays tied to that instance.
        /// </summary>
        public ObservableCollection<ColorConversionViewModel> ColorConversionOptions
        {
            get => _colorConversionOptions;
            set
            {
                _colorConversionOptions = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Only holds the selection. The settings are written by
        /// ColorConversionCombo_SelectionChanged.
        /// </summary>
        public ColorConversionViewModel SelectedColorConversionOption
        {
            get => _selectedColorConversionOption;
            set
            {
                if (_selectedColorConversionOption != value)
                {
                    _selectedColorConversionOption = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public PDFOrientation PDFOrientation
        {
            get => SettingProvider.Instance.GetSetting("PDF").GetValue<PDFOrientation>("Orientation");
            set
            {
                if (value != SettingProvider.Instance.GetSetting("PDF").GetValue<PDFOrientation>("Orientation"))
                {
                    SettingProvider.Instance.GetSetting("PDF").SetValue(value, "Orientation");
                    NotifyPropertyChanged();
                }
            }
        }

        public PDFTheme PDFTheme
        {
            get => SettingProvider.Instance.GetSetting("PDF").GetValue<PDFTheme>("Theme");
            set
            {
                if (value != SettingProvider.Instance.GetSetting("PDF").GetValue<PDFTheme>("Theme"))
                {
                    SettingProvider.Instance.GetSetting("PDF").SetValue(value, "Theme");
                    NotifyPropertyChanged();
                }
            }
        }

        public bool GroupReports
        {
            get => SettingProvider.Instance.GetSetting("Settings").GetValue<bool>("GroupReports");

            set
            {
                if (value != SettingProvider.Instance.GetSetting("Settings").GetValue<bool>("GroupReports"))
                {
                    SettingProvider.Instance.GetSetting("Settings").SetValue(value, "GroupReports");
                    NotifyPropertyChanged();
                }
            }
        }

        public bool SaveReportOnSource
        {
            get => SettingProvider.Instance.GetSetting("Settings").GetValue<bool>("SaveReportOnSource");

            set
            {
                if (value != SettingProvider.Instance.GetSetting("Settings").GetValue<bool>("SaveReportOnSource"))
                {
                    SettingProvider.Instance.GetSetting("Settings").SetValue(value, "SaveReportOnSource");
                    NotifyPropertyChanged();
                }
            }
        }
        #endregion General

        #region Report

        /// <summary>
        /// Marking the event handled drops any typed text that NumbersHelper.IsNumeric rejects, so
        /// non-numeric characters never reach the box.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !NumbersHelper.IsNumeric(e.Text);
        }

        private void ShowReportLocation_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FileFolderHelper.ShowItemsInNativeFileBrowser(new string[] { SettingProvider.Instance.GetSetting("Settings").GetValue<string>("ReportLocation") });
        }
        /// <summary>
        /// Opens the picker at the current report folder. A cancelled or empty result leaves the
        /// setting and the combo unchanged.
        /// </summary>
        private void BrowseReportLocation_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var selectedFolder = WpfDialogs.SelectItemsDialog(true, SettingProvider.Instance.GetSetting("Settings").GetValue<string>("ReportLocation"), false, Dispatcher.CurrentDispatcher);
            Activate();

            if (selectedFolder is not null && selectedFolder.Length > 0)
            {
                // Only the first selected item is used as the report folder.
                SettingProvider.Instance.GetSetting("Settings").SetValue(selectedFolder[0], "ReportLocation");
                PopulateReportLocationCombo(selectedFolder[0]);
            }
        }

        /// <summary>
        /// The combo holds one item that shows only the last folder name, for example
        /// "D:\Reports\Day1" shows as "Day1". The full path is in the tooltip, and selecting index
        /// 0 makes that item visible in the closed combo.
        /// </summary>
        private void PopulateReportLocationCombo(string reportLocation)
        {
            cbi_ReportLocation.Text = reportLocation.Split(Path.DirectorySeparatorChar).Last();
            cb_ReportLocation.ToolTip = reportLocation;
            cb_ReportLocation.SelectedIndex = 0;
        }
        #endregion Report

        #region Color Conversion

        /// <summary>
        /// Rebuilds the list in a fixed order: "none", Rec709, then every .cube file under the LUTs
        /// folder and its subfolders, sorted by display name. It then restores the selection from
        /// the stored settings. The folder is created first, because Directory.GetFiles throws on a
        /// missing directory.
        /// </summary>
        private void LoadColorConversionOptions()
        {
            // The inverse of AllowProOption is passed to the Rec709 and LUT entries, not to the
            // "none" entry, so "none" is never marked as a pro-only option.
            var proColorConversionOptionsDisabled = !SettingProvider.Instance.AllowProOption;

            if (!Directory.Exists(SettingProvider.Instance.LUTsFolder))
            {
                Directory.CreateDirectory(SettingProvider.Instance.LUTsFolder);
            }

            // Clear existing options
            ColorConversionOptions.Clear();

            ICollectionView view = CollectionViewSource.GetDefaultView(ColorConversionOptions);

            // Clear existing grouping
            view.GroupDescriptions.Clear();

            // Add "No color conversion" option 
            var noColorConversionOption = new NoColorConversionViewModel(Zalderen.SettingsColorConversionItemNoneSelected);
            ColorConversionOptions.Add(noColorConversionOption);

            // Add "Rec709" option 
            var rec709Option = new Rec709ColorConversionViewModel(Zalderen.SettingsColorConversionItemRec709Selected, proColorConversionOptionsDisabled);
            ColorConversionOptions.Add(rec709Option);

            // Grab LUT files from directory. Sort and add them to the list 
            var lutFiles = Directory.GetFiles(SettingProvider.Instance.LUTsFolder, "*.cube", SearchOption.AllDirectories)
                .Select(f => new LUTViewModel(Path.GetFullPath(f), Path.GetFileNameWithoutExtension(f), proColorConversionOptionsDisabled))
                .OrderBy(lutFile => lutFile.DisplayName)
                .ToList();

            foreach (var lutFile in lutFiles)
            {

                ColorConversionOptions.Add(lutFile);
            }

            // Group the LUT options
            view.GroupDescriptions.Add(new PropertyGroupDescription("Group"));

            // Stored Rec709 wins over a stored LUT path. If the stored path is no longer found,
            // for example because the file was deleted, "none" is selected instead, though this
            // method itself does not change the stored settings.
            if (Rec709ColorConversion)
            {
                SelectedColorConversionOption = rec709Option;
            }
            else
            {
                // The match is an exact string comparison against the full path recorded when the
                // LUT was chosen.
                var storedLutPathOption = ColorConversionOptions.Where(option => option is LUTViewModel).Cast<LUTViewModel>().FirstOrDefault(f => f.Path == LUTFile);
                if (storedLutPathOption is not null)
                {
                    SelectedColorConversionOption = storedLutPathOption;
                }
                else
                {
                    SelectedColorConversionOption = noColorConversionOption;
                }
            }
        }


        /// <summary>
        /// Reloading on every open picks up LUT files added to the folder while the window is open,
        /// and restores the selection from the stored settings.
        /// </summary>
        private void ColorConversionCombo_DropDownOpened(object sender, EventArgs e)
        {
            // Just reload the list in case new LUT files are added
            LoadColorConversionOptions();
        }

        /// <summary>
        /// Turns the selected entry type into the two stored settings: a LUT stores its path and
        /// clears Rec709, Rec709 clears the path, and "none" clears both. A null selection or any
        /// other type leaves the settings unchanged.
        /// </summary>
        private void ColorConversionCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedColorConversionOption is LUTViewModel selectedLutOption)
            {
                // A LUT entry with a null Path is stored as an empty string, which matches the "no
                // LUT" value.
                LUTFile = selectedLutOption.Path ?? string.Empty;
                Rec709ColorConversion = false;
            }
            else if (SelectedColorConversionOption is Rec709ColorConversionViewModel)
            {
                LUTFile = string.Empty;
                Rec709ColorConversion = true;
            }
            else if (SelectedColorConversionOption is NoColorConversionViewModel)
            {
                LUTFile = string.Empty;
                Rec709ColorConversion = false;
            }
        }

        /// <summary>
        /// The folder is created if needed, so the file browser always has a folder to show.
        /// </summary>
        private void OpenLUTFolderButton_Click(object sender, RoutedEventArgs e)
        {
            if (!Directory.Exists(SettingProvider.Instance.LUTsFolder))
            {
                Directory.CreateDirectory(SettingProvider.Instance.LUTsFolder);
            }
            FileFolderHelper.ShowItemsInNativeFileBrowser([SettingProvider.Instance.LUTsFolder]);
        }

        #endregion

        #region License 
        /// <summary>
        /// Fills the first placeholder of the localized text with the application name.
        /// </summary>
        public string UnlicensedDescription => string.Format(Zalderen.UnlicensedDescription, "ZaldeRen");
        public string UnlicensedHeader => string.Format(Zalderen.UnlicensedHeader, "ZaldeRen");

        public string Email
        {
            get => m_Email;
            set
            {
                m_Email = value;
                NotifyPropertyChanged();
            }
        }

        public string FirstName
        {
            get => m_FirstName;
            set
            {
                m_FirstName = value;
                NotifyPropertyChanged();
            }
        }

        public string LastName
        {
            get => m_LastName;
            set
            {
                m_LastName = value;
                NotifyPropertyChanged();
            }
        }

        public string LicenseType
        {
            get => m_LicenseType;

            set
            {
                m_LicenseType = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsLicensed
        {
            get => _isLicensed;
            set
            {
                _isLicensed = value;
                NotifyPropertyChanged();
            }
        }

        public bool HasUpdatesUntil
        {
            get => _hasUpdatesUntil;
            set
            {
                _hasUpdatesUntil = value;
                NotifyPropertyChanged();
            }
        }

        public string UpdatesUntil
        {
            get => _updatesUntil;
            set
            {
                _updatesUntil = value;
                NotifyPropertyChanged();
            }
        }

        public string LimeProcessStateDescription
        {
            get => m_LimeProcessStateDescription;
            set
            {
                m_LimeProcessStateDescription = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The description is recomputed only when the state really changes, so bindings to
        /// LimeProcessStateDescription update together with the state.
        /// </summary>
        public LimeProcessState LimeProcessState
        {
            get => m_LimeProcessState;
            set
            {
                if (value != m_LimeProcessState)
                {
                    m_LimeProcessState = value;
                    NotifyPropertyChanged();

                    LimeProcessStateDescription = GetLimeProcessStateDescription(m_LimeProcessState);
                }
            }
        }

        /// <summary>
        /// Only the activating and deactivating states have text. NONE and any other value give an
        /// empty string, which shows no progress message.
        /// </summary>
        private string GetLimeProcessStateDescription(LimeProcessState limeProcessState)
        {
            switch (limeProcessState)
            {
                case LimeProcessState.ACTIVATING:
                    return Zalderen.LicenseActivating;

                case LimeProcessState.DEACTIVATING:
                    return Zalderen.LicenseDeactivating;

                case LimeProcessState.NONE:
                default:
                    return string.Empty;
            }
        }

        public bool IsStandardLicense
        {
            get => _isStandardLicense;
            set
            {
                _isStandardLicense = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// A null or empty result from the input dialog counts as a cancel, and nothing else runs.
        /// ProductKeyValidation is passed so the dialog can check the key before returning it.
        /// </summary>
        private async void ActivateLicense_Click(object sender, RoutedEventArgs e)
        {
            // Ask user for product key
            var productKey = InputDialog.ShowDialog(this, String.Format(Zalderen.ActivateDialogTitle, "ZaldeRen"), String.Format(Zalderen.ActivateDialogDescription, "ZaldeRen"), Zalderen.ActivateDialogActivateButton, Zalderen.AlertCancel, LicenseController.Instance.ProductKeyValidation, "");

            if (!String.IsNullOrEmpty(productKey))
            {
                // CheckingLicense and the ACTIVATING state are set before the await and reset
                // after it, so the UI can show progress while the activation call runs.
                SettingProvider.Instance.CheckingLicense = true;
                LimeProcessState = LimeProcessState.ACTIVATING;
                await LicenseController.Instance.ActivateLicense(productKey, true);
                LimeProcessState = LimeProcessState.NONE;

                // The display is refreshed whether activation succeeded or not;
                // LicenseInformation.Error decides whether an error message follows.
                SetLicenseInformation();
                SettingProvider.Instance.CheckingLicense = false;

                if (LicenseController.Instance.LicenseInformation.Error != LicenseError.NoError)
                {
                    LicenseController.Instance.ShowLicenseError(this, productKey);
                }
            }
        }

        private void ExtendLicense_Click(object sender, RoutedEventArgs e)
        {
            // This and the next three handlers open a web page in the default browser. Each passes
            // a fixed tag naming the button; three of them also pass the current product key.
            BrowserHelper.OpenInDefaultBrowser(VanityRedirectHelper.Instance.ExtendUrl(LicenseController.Instance.LicenseInformation.ProductKey, "settings-extend-btn"));
        }

        private void AddActivations_Click(object sender, RoutedEventArgs e)
        {
            BrowserHelper.OpenInDefaultBrowser(VanityRedirectHelper.Instance.AddActivationsUrl(LicenseController.Instance.LicenseInformation.ProductKey, "settings-add-activations-btn"));
        }

        private void UpgradeToPro_Click(object sender, RoutedEventArgs e)
        {
            BrowserHelper.OpenInDefaultBrowser(VanityRedirectHelper.Instance.UpgradeToProUrl(LicenseController.Instance.LicenseInformation.ProductKey, "settings-upgrade-to-pro-btn"));
        }

        private void BuyLicense_Click(object sender, RoutedEventArgs e)
        {
            BrowserHelper.OpenInDefaultBrowser(VanityRedirectHelper.Instance.BuyLicenseUrl("settings-buy-btn"));
        }

        /// <summary>
        /// Deactivation runs only when the user picks the deactivate button; closing the dialog or
        /// choosing cancel does nothing.
        /// </summary>
        private async void DeactivateLicense_Click(object sender, RoutedEventArgs e)
        {
            // Ask if the user is sure they want to deactivate the license on this computer
            Tuple<string, bool, int>[] buttons = new Tuple<string, bool, int>[2];
            buttons[0] = new Tuple<string, bool, int>(Zalderen.DeactivateDialogDeactivateButton, false, (int)AlertDialogResponseIndex.YES);
            buttons[1] = new Tuple<string, bool, int>(Zalderen.AlertCancel, true, (int)AlertDialogResponseIndex.NO);

            if ((AlertDialogResponseIndex)AlertDialog.ShowCustomDialog(this, Zalderen.DeactivateDialogTitle, string.Format(Zalderen.DeactivateDialogDescription, "ZaldeRen"), buttons, null) == AlertDialogResponseIndex.YES)
            {
                SettingProvider.Instance.CheckingLicense = true;
                LimeProcessState = LimeProcessState.DEACTIVATING;
                // DeactivateLicense returns a success flag; the progress state and CheckingLicense
                // are reset whatever it returns.
                bool success = await LicenseController.Instance.DeactivateLicense(true, true);
                LimeProcessState = LimeProcessState.NONE;
                SettingProvider.Instance.CheckingLicense = false;

                if (success)
                {
                    // License was successfully deactivated, so lets update UI
                    SetLicenseInformation();
                    // The provider's license state is set to INACTIVE only when the controller
                    // reports that state. If the provider raises a LicenseState change,
                    // SettingProvider_PropertyChanged refreshes this window again.
                    if (LicenseController.Instance.LicenseInformation.LicenseState.In(LicenseState.INACTIVE))
                        SettingProvider.Instance.LicenseState = LicenseState.INACTIVE;
                }

                // This check runs after both success and failure, so any error the controller
                // recorded is shown.
                if (LicenseController.Instance.LicenseInformation.Error != LicenseError.NoError)
                {
                    // The user is informed regardless of what happened in LicenseController
                    LicenseController.Instance.ShowLicenseError(this, string.Empty);
                }
            }
        }

        /// <summary>
        /// Copies the controller's current license data into the bindable properties. A license
        /// that is active but blacklisted, by either party, still shows as unlicensed.
        /// </summary>
        private void SetLicenseInformation()
        {
            bool isBlacklisted = LicenseController.Instance.LicenseInformation.LicenseState.In(LicenseState.BLACKLISTED_BY_CUSTOMER, LicenseState.BLACKLISTED_BY_ME);

            // Set the license display information
            IsLicensed = LicenseController.Instance.LicenseInformation.LicenseActive && !isBlacklisted;
            Email = LicenseController.Instance.LicenseInformation.Email;
            FirstName = LicenseController.Instance.LicenseInformation.FirstName;
            LastName = LicenseController.Instance.LicenseInformation.LastName;
            LicenseType = LicenseController.Instance.LicenseInformation.LicenseTypeDescription;
            // The expiry is converted to local time and shown as a two-digit day, the full month
            // name in the current culture, and a four-digit year. With no expiry the text is empty
            // and HasUpdatesUntil is false.
            UpdatesUntil = LicenseController.Instance.LicenseInformation.UpdatesUntil != null ? LicenseController.Instance.LicenseInformation.UpdatesUntil.Value.ToLocalTime().ToString("dd MMMM yyyy") : string.Empty;
            HasUpdatesUntil = LicenseController.Instance.LicenseInformation.UpdatesUntil != null ? true : false;
            // Any license that is not Pro is treated as standard, including an inactive one.
            IsStandardLicense = !LicenseController.Instance.LicenseInformation.Pro;
        }

        #endregion License

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name. Handlers outside a property, such
        /// as the logo handlers, pass "ProjectLogo" themselves.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

    #endregion SettingsDialog
}
