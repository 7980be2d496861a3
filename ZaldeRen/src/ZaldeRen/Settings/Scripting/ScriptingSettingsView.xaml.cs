/*
 * Lets the user attach a Python script file to each supported event and turn event scripting on.
 * The view is a UserControl that only loads its XAML; the view model does the work. On
 * construction it lists the supported events sorted by name and fills each one's ScriptPath from
 * the "EventScript" setting, keyed by the event's Setting name. Browse and Clear then update the
 * selected event and write the same key back to that setting. ClearButtonEnabled follows the
 * selected event's path but reads false whenever AllowProOption is false.
 */
using EventLogging.Interfaces;
using EventLogging;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using FenleNex.Win.SharedDependencies.Utilities.Python;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using ZaldeRen.Dialogs;
using Localization;
using Microsoft.WindowsAPICodePack.Dialogs;
using FenleNex.Win.SharedDependencies.Utilities.Browser;
using Settings;
using Settings.Interfaces;
using ZaldeRen.ViewModels;

namespace ZaldeRen.Settings.Scripting
{
    /// <summary>
    /// Interaction logic for ScriptingSettingsView.xaml
    /// </summary>
    public partial class ScriptingSettingsView : UserControl
    {
        public ScriptingSettingsView()
        {
            this.InitializeComponent();
        }
    }

    public class ScriptingSettingsViewModel : SettingsTabBaseViewModel
    {
        public ICommand BrowseScriptFileButtonClick { get; set; }
        public ICommand ClearScriptFileClick { get; set; }
        public ICommand ScriptingLearnMoreButtonClick { get; set; }
        
        public ICommand AllowScriptingButtonClick { get; set; }

        private ObservableCollection<EventScriptInformation> _eventScriptInformationCollection;
        private EventScriptInformation _selectedEvent;
        private bool _clearButtonEnabled;

        /// <summary>
        /// SettingWindow is assigned before PopulateEventsList and before any command can run,
        /// because the browse dialog and the error alert use it as their owner.
        /// </summary>
        public ScriptingSettingsViewModel(Window settingsWindow)
        {
            BrowseScriptFileButtonClick = new RelayCommand(BrowseScriptFile);
            ClearScriptFileClick = new RelayCommand(ClearScriptFile);
            ScriptingLearnMoreButtonClick = new RelayCommand(OpenScriptingDocs);
            AllowScriptingButtonClick = new RelayCommand(SetAllowScripting);

            ClearButtonEnabled = IsProLicence;

            SettingWindow = settingsWindow;

            PopulateEventsList();
        }

        /// <summary>
        /// Asks PythonHelper on every read and raises no change notification, so a binding sees a
        /// new value only when it re-reads.
        /// </summary>
        public bool PythonInstalled => PythonHelper.isPyLauncherInstalled();

        public ObservableCollection<EventScriptInformation> EventsList { get; set; }

        public EventScriptInformation SelectedEvent
        {
            get
            {
                return _selectedEvent;
            }
            set
            {
                _selectedEvent = value;
                // Clear is enabled only for a selected event that has a non-empty path; selecting
                // null or an event whose ScriptPath is "" sets it to false.
                ClearButtonEnabled = SelectedEvent != null && !string.IsNullOrEmpty(SelectedEvent.ScriptPath);
                OnPropertyChanged("SelectedEvent");
            }
        }

        /// <summary>
        /// Fills EventsList from the event provider in name order and copies in each stored script
        /// path. An empty or null stored value leaves the event's ScriptPath untouched. The first
        /// event is then selected, or null when the provider returns none, which also sets
        /// ClearButtonEnabled through the SelectedEvent setter.
        /// </summary>
        private void PopulateEventsList()
        {
            var sortedEvents = EventLogsProvider.Instance.GetSupportedEvents().OrderBy(e => e.Name).ToList();

            _eventScriptInformationCollection = new ObservableCollection<EventScriptInformation>(sortedEvents);

            ISpecificSetting eventScriptSetting = SettingProvider.Instance.GetSetting("EventScript");

            foreach (EventScriptInformation info in _eventScriptInformationCollection)
            {
                var path = eventScriptSetting.GetValue<string>(info.Setting);

                if (!string.IsNullOrEmpty(path))
                {
                    info.ScriptPath = path;
                }
            }

            EventsList = _eventScriptInformationCollection;

            SelectedEvent = EventsList.FirstOrDefault();
        }

        /// <summary>
        /// Opens a single-file picker owned by the settings window with a "*.py" filter. If the
        /// dialog is cancelled, nothing changes. On OK with a .py file, the path is stored both on
        /// the selected event and in the "EventScript" setting under that event's Setting key.
        /// </summary>
        private void BrowseScriptFile()
        {
            string scriptPath = string.Empty;
            
            var openFileDialog = new CommonOpenFileDialog();

            openFileDialog.IsFolderPicker = false;
            openFileDialog.Multiselect = false;
            openFileDialog.AllowNonFileSystemItems = false;

            openFileDialog.Filters.Add(new CommonFileDialogFilter(Zalderen.SettingsScriptingBrowseScriptFileFilter, "*.py"));

            var result = openFileDialog.ShowDialog(this.SettingWindow);

            if (result == CommonFileDialogResult.Ok)
            {
                scriptPath = openFileDialog.FileName;

                // The filter alone does not stop other extensions, such as typed names, so the
                // extension is checked again. The comparison ignores case, so ".PY" is accepted.
                if (!string.Equals(Path.GetExtension(scriptPath), ".py", System.StringComparison.OrdinalIgnoreCase))
                {
                    AlertDialog.ShowDialog(SettingWindow, Zalderen.SettingsScriptingBrowseScriptFileErrorTitle, Zalderen.SettingsScriptingBrowseScriptFileErrorMessage, MessageBoxButton.OK);
                    return;
                }

                // Expects an event to be selected, because its Setting name is the key the path is
                // stored under.
                var selectedEvent = SelectedEvent;

                selectedEvent.ScriptPath = scriptPath;
                ClearButtonEnabled = true;

                SettingProvider.Instance.GetSetting("EventScript").SetValue<string>(scriptPath, selectedEvent.Setting);
            }
        }

        /// <summary>
        /// Empties the selected event's path both in the view model and in the stored "EventScript"
        /// setting, and disables Clear; an event must be selected.
        /// </summary>
        private void ClearScriptFile()
        {
            var selectedEvent = SelectedEvent;

            selectedEvent.ScriptPath = string.Empty;
            ClearButtonEnabled = false;

            SettingProvider.Instance.GetSetting("EventScript").SetValue<string>(string.Empty, selectedEvent.Setting);
        }

        private void SetAllowScripting()
        {
            AllowScripting = true;
            OnPropertyChanged("SetAllowScripting");
        }
        
        /// <summary>
        /// Reads the "AllowScripting" key of the "EventScript" setting on every access, with no
        /// local cache. The setter writes and notifies only when the value differs, so setting true
        /// twice raises one notification.
        /// </summary>
        public bool AllowScripting
        {
            get { return SettingProvider.Instance.GetSetting("EventScript").GetValue<bool>("AllowScripting"); }
            set { if (value != SettingProvider.Instance.GetSetting("EventScript").GetValue<bool>("AllowScripting")) { SettingProvider.Instance.GetSetting("EventScript").SetValue<bool>(value, "AllowScripting"); OnPropertyChanged("AllowScripting"); } }
        }

        public bool ClearButtonEnabled
        {
            get
            {
                // The stored flag is ANDed with the licence check; for example, a flag of true
                // with AllowProOption false reads as false.
                return _clearButtonEnabled && AllowProOption;
            }
            set
            {
                _clearButtonEnabled = value;

                OnPropertyChanged("ClearButtonEnabled");
            }
        }

        private void OpenScriptingDocs()
        {
            BrowserHelper.OpenInDefaultBrowser("https://www.vendor.example/app/zalderen/docs/scripting-windows");
        }

    }
}
