// Stand-in for the maker's FenleNex.Win.SharedDependencies.UIComponents.Components.Ribbon: the
// licence/update ribbon in the corner of the main window.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace FenleNex.Win.SharedDependencies.UIComponents.Components.Ribbon
{
    public enum RibbonState { UpToDate, TryMode, LicensedUser, UpdatesAvailable, Settings }

    public class RibbonInfo
    {
        public RibbonState State { get; set; }
        public string FirstLine { get; set; }
        public string SecondLine { get; set; }
    }
}

namespace FenleNex.Win.SharedDependencies.UIComponents.Components.Ribbon.ViewModels
{
    public class RibbonViewModel : INotifyPropertyChanged, ICommand
    {
        private RibbonInfo _info = new RibbonInfo();

        public event PropertyChangedEventHandler PropertyChanged;
        event EventHandler ICommand.CanExecuteChanged { add { } remove { } }

        /// <summary>UpdatesAvailable when the ribbon offers an update, Settings for every other state.</summary>
        public event Action<RibbonState> ButtonClicked;

        public RibbonState State => _info.State;
        public string FirstLine => _info.FirstLine ?? (_info.State == RibbonState.TryMode ? "Trial" : _info.State == RibbonState.UpdatesAvailable ? "Update available" : string.Empty);
        public string SecondLine => _info.SecondLine ?? string.Empty;
        public ICommand ClickCommand => this;

        public void Initialize(RibbonInfo ribbonInfo)
        {
            _info = ribbonInfo ?? new RibbonInfo();
            NotifyPropertyChanged(nameof(State));
            NotifyPropertyChanged(nameof(FirstLine));
            NotifyPropertyChanged(nameof(SecondLine));
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => ButtonClicked?.Invoke(State == RibbonState.UpdatesAvailable ? RibbonState.UpdatesAvailable : RibbonState.Settings);

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
