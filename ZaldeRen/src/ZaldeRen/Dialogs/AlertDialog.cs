/*
 * Shows a WPF alert window with a title, a description, up to four buttons and an optional opt-out
 * checkbox. The three public constructors set up which of the fixed Ok, Cancel, Yes and No buttons
 * appear. They work from a MessageBoxButton set, from labelled callbacks, or from labelled integer
 * results, and the private constructor tags the buttons 0–3 so a tag can index those arrays. The
 * static Show, ShowDialog and ShowCustomDialog methods build the window on the application
 * dispatcher. The ones that return a result use Invoke and read the static m_Result after the
 * modal window closes. Button_Click writes that result, runs any callback and closes the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Markup;
using System.Runtime.CompilerServices;

namespace ZaldeRen.Dialogs
{
    public partial class AlertDialog : Window, IComponentConnector
    {
        /// <summary>
        /// Setting either property raises PropertyChanged, but the constructors fill TitleBlock and
        /// DescriptionBlock directly and never write these backing fields.
        /// </summary>
        public string Title { get => m_Title; set { m_Title = value; NotifyPropertyChanged("Title"); } }
        public string Description { get => m_Description; set { m_Description = value; NotifyPropertyChanged("Description"); } }

        /// <summary>
        /// The static field holds only the most recently created dialog; opening a second dialog
        /// replaces it, so Button_Click closes "this" and clears the field only when it holds it.
        /// </summary>
        private static AlertDialog m_AlertDialog;
        /// <summary>
        /// Shared by every instance and reset to 0 before a modal dialog opens, so a dialog closed
        /// without a button (title bar close) returns 0.
        /// </summary>
        private static int m_Result;

        /// <summary>
        /// Callbacks indexed by button Tag (0 Ok, 1 Cancel, 2 Yes, 3 No) in the order given to the
        /// Action constructor; stays null for the other constructors.
        /// </summary>
        private Action[] m_Actions;
        /// <summary>
        /// Integer results in the same Tag order; when non-null, Button_Click returns these instead
        /// of MessageBoxResult values.
        /// </summary>
        private int[] m_ReturnValues;
        /// <summary>
        /// Runs on a button click only if the opt-out checkbox is ticked at that moment.
        /// </summary>
        private Action m_AlertOptOut;
        /// <summary>
        /// Set only by the Action overload of ShowCustomDialog; when true, a click runs its
        /// callback and sets the result but leaves the window open.
        /// </summary>
        private bool m_KeepOpenAfterButtonClick;
        private string m_Title;
        private string m_Description;

        public AlertDialog(Window owner, string title, string description, MessageBoxButton buttons, Tuple<bool, Action> alertOptOut = null)
            : this()
        {
            // With no owner the window centres on the screen; if WPF rejects the owner with
            // InvalidOperationException, the same fallback is used instead of failing.
            if (owner == null)
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            else
            {
                try
                {
                    this.Owner = owner;
                }
                catch (System.InvalidOperationException e)
                {
                    this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }
            this.TitleBlock.Text = title;
            this.DescriptionBlock.Text = description;

            // Item1 picks the label: AlertDialogOptOutSession when true, AlertDialogOptOut
            // otherwise. Item2 is the callback run if the box is ticked.
            if (alertOptOut != null)
            {
                this.AlertOptOut.Content = alertOptOut.Item1 ? Localization.Zalderen.AlertDialogOptOutSession : Localization.Zalderen.AlertDialogOptOut;
                m_AlertOptOut = alertOptOut.Item2;
                this.AlertOptOut.Visibility = Visibility.Visible;
            }
            else
                this.AlertOptOut.Visibility = Visibility.Collapsed;

            // Only the buttons outside the chosen set are collapsed; the rest keep their markup
            // visibility. IsDefault lets Enter press that button, and YesNo sets no default.
            switch (buttons)
            {
                case MessageBoxButton.OK:
                    this.ButtonYes.Visibility = Visibility.Collapsed;
                    this.ButtonNo.Visibility = Visibility.Collapsed;
                    this.ButtonCancel.Visibility = Visibility.Collapsed;
                    this.ButtonOk.IsDefault = true;
                    break;
                case MessageBoxButton.OKCancel:
                    this.ButtonYes.Visibility = Visibility.Collapsed;
                    this.ButtonNo.Visibility = Visibility.Collapsed;
                    this.ButtonCancel.IsDefault = true;
                    break;
                case MessageBoxButton.YesNoCancel:
                    this.ButtonOk.Visibility = Visibility.Collapsed;
                    this.ButtonCancel.IsDefault = true;
                    break;
                case MessageBoxButton.YesNo:
                    this.ButtonOk.Visibility = Visibility.Collapsed;
                    this.ButtonCancel.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        public AlertDialog(Window owner, string title, string description, Tuple<string, bool, Action>[] buttons, Tuple<bool, Action> alertOptOut = null)
            : this()
        {
            // Only four buttons exist, so a fifth entry has nowhere to go and is rejected.
            if (buttons != null && buttons.Length > 4)
                throw new NotImplementedException();

            if (owner == null)
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            else
            {
                try
                {
                    Owner = owner;
                }
                catch (InvalidOperationException e)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }

            TitleBlock.Text = title;
            DescriptionBlock.Text = description;

            if (alertOptOut != null)
            {
                AlertOptOut.Content = alertOptOut.Item1 ? Localization.Zalderen.AlertDialogOptOutSession : Localization.Zalderen.AlertDialogOptOut;
                m_AlertOptOut = alertOptOut.Item2;
                AlertOptOut.Visibility = Visibility.Visible;
            }
            else
                AlertOptOut.Visibility = Visibility.Collapsed;

            // Every button starts collapsed, so a null array returns with no buttons and the
            // window can only be closed from its title bar.
            ButtonOk.Visibility = Visibility.Collapsed;
            ButtonCancel.Visibility = Visibility.Collapsed;
            ButtonYes.Visibility = Visibility.Collapsed;
            ButtonNo.Visibility = Visibility.Collapsed;

            if (buttons == null)
                return;

            // Array order maps to Ok, Cancel, Yes, No; e.g. {("Save",true,a),("Discard",false,b)}
            // shows Save on Ok as default and Discard on Cancel, and clicking Discard runs b
            // through Tag 1.
            if (buttons.Length > 0)
            {
                m_Actions = buttons.Select(b => b.Item3).ToArray();
                this.ButtonOk.Visibility = Visibility.Visible;
                this.ButtonOk.Content = buttons[0].Item1;
                if (buttons[0].Item2)
                    this.ButtonOk.IsDefault = true;
            }
            if (buttons.Length > 1)
            {
                this.ButtonCancel.Visibility = Visibility.Visible;
                this.ButtonCancel.Content = buttons[1].Item1;
                if (buttons[1].Item2)
                    this.ButtonCancel.IsDefault = true;
            }
            if (buttons.Length > 2)
            {
                this.ButtonYes.Visibility = Visibility.Visible;
                this.ButtonYes.Content = buttons[2].Item1;
                if (buttons[2].Item2)
                    this.ButtonYes.IsDefault = true;
            }
            if (buttons.Length > 3)
            {
                this.ButtonNo.Visibility = Visibility.Visible;
                this.ButtonNo.Content = buttons[3].Item1;
                if (buttons[3].Item2)
                    this.ButtonNo.IsDefault = true;
            }
        }

        /// <summary>
        /// Mirrors the Action constructor, but stores an integer result per button instead of a
        /// callback.
        /// </summary>
        public AlertDialog(Window owner, string title, string description, Tuple<string, bool, int>[] buttons, Tuple<bool, Action> alertOptOut = null)
            : this()
        {
            if (buttons != null && buttons.Length > 4)
                throw new NotImplementedException();

            if (owner == null)
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            else
            {
                try
                {
                    Owner = owner;
                }
                catch (InvalidOperationException e)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }

            TitleBlock.Text = title;
            DescriptionBlock.Text = description;

            if (alertOptOut != null)
            {
                AlertOptOut.Content = alertOptOut.Item1 ? Localization.Zalderen.AlertDialogOptOutSession : Localization.Zalderen.AlertDialogOptOut;
                m_AlertOptOut = alertOptOut.Item2;
                AlertOptOut.Visibility = Visibility.Visible;
            }
            else
                AlertOptOut.Visibility = Visibility.Collapsed;

            ButtonOk.Visibility = Visibility.Collapsed;
            ButtonCancel.Visibility = Visibility.Collapsed;
            ButtonYes.Visibility = Visibility.Collapsed;
            ButtonNo.Visibility = Visibility.Collapsed;

            if (buttons.Length > 0)
            {
                // E.g. {("Retry",true,5),("Abort",false,9)}: clicking Abort, which sits on Cancel
                // with Tag 1, makes the dialog return 9.
                m_ReturnValues = buttons.Select(b => b.Item3).ToArray();
                ButtonOk.Visibility = Visibility.Visible;
                ButtonOk.Content = buttons[0].Item1;
                if (buttons[0].Item2)
                    ButtonOk.IsDefault = true;
            }
            if (buttons.Length > 1)
            {
                ButtonCancel.Visibility = Visibility.Visible;
                ButtonCancel.Content = buttons[1].Item1;
                if (buttons[1].Item2)
                    ButtonCancel.IsDefault = true;
            }
            if (buttons.Length > 2)
            {
                ButtonYes.Visibility = Visibility.Visible;
                ButtonYes.Content = buttons[2].Item1;
                if (buttons[2].Item2)
                    ButtonYes.IsDefault = true;
            }
            if (buttons.Length > 3)
            {
                ButtonNo.Visibility = Visibility.Visible;
                ButtonNo.Content = buttons[3].Item1;
                if (buttons[3].Item2)
                    ButtonNo.IsDefault = true;
            }
        }

        /// <summary>
        /// InitializeComponent must run first because it creates the named controls used below. The
        /// Tags 0–3 are the indices Button_Click uses into m_Actions and m_ReturnValues.
        /// </summary>
        private AlertDialog()
        {
            this.InitializeComponent();
            this.ButtonOk.Tag = 0;
            this.ButtonCancel.Tag = 1;
            this.ButtonYes.Tag = 2;
            this.ButtonNo.Tag = 3;
            m_Actions = null;

            // CenterOwner is the default; the public constructors switch to CenterScreen when
            // there is no usable owner.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Window.GetWindow finds the window hosting the owner element. Dispatcher.Invoke blocks
        /// the caller until the modal window closes, so m_Result already holds the clicked value;
        /// with no Application it returns Cancel.
        /// </summary>
        public static MessageBoxResult ShowDialog(System.Windows.DependencyObject owner, string title, string description, MessageBoxButton buttons, Tuple<bool, Action> alertOptOut = null)
        {
            if (Application.Current != null)
            {
                return (MessageBoxResult)Application.Current.Dispatcher.Invoke(delegate 
                {
                    m_AlertDialog = new AlertDialog(owner is null ? null : Window.GetWindow(owner), title, description, buttons, alertOptOut);
                    // Resetting the shared result to None means closing from the title bar returns
                    // None rather than a value left by an earlier dialog.
                    m_Result = (int)MessageBoxResult.None;
                    m_AlertDialog.ShowDialog();
                    return m_Result;
                });
            }

            return MessageBoxResult.Cancel;
        }

        /// <summary>
        /// Same blocking pattern as ShowDialog, but returns the integer attached to the clicked
        /// button. It returns 0 when the window closes without a click, and -1 when there is no
        /// Application.
        /// </summary>
        public static int ShowCustomDialog(System.Windows.DependencyObject owner, string title, string description, Tuple<string, bool, int>[] buttons, Tuple<bool, Action> alertOptOut = null)
        {
            if (Application.Current != null)
            {
                return (int)Application.Current.Dispatcher.Invoke(delegate
                {
                    m_AlertDialog = new AlertDialog(owner is null ? null : Window.GetWindow(owner), title, description, buttons, alertOptOut);
                    m_Result = 0;
                    m_AlertDialog.ShowDialog();
                    return m_Result;
                });
            }

            return -1;
        }

        /// <summary>
        /// BeginInvoke queues the work and returns at once, so outcomes reach the caller only
        /// through the button callbacks. A null Application or Dispatcher makes the call do
        /// nothing.
        /// </summary>
        public static void ShowCustomDialog(System.Windows.DependencyObject owner, string title, string description, Tuple<string, bool, Action>[] buttons, Tuple<bool, Action> alertOptOut = null, bool keepOpenAfterButtonClick = false)
        {
            Application.Current?.Dispatcher?.BeginInvoke(new Action(delegate
            {
                m_AlertDialog = new AlertDialog(owner is null ? null : Window.GetWindow(owner), title, description, buttons, alertOptOut);
                if (keepOpenAfterButtonClick)
                    m_AlertDialog.m_KeepOpenAfterButtonClick = true;

                m_AlertDialog.ShowDialog();
            }), System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Opens a non-modal window after the queued call runs; the caller neither waits nor gets a
        /// result.
        /// </summary>
        public static void Show(System.Windows.DependencyObject owner, string title, string description, MessageBoxButton buttons, Tuple<bool, Action> alertOptOut = null)
        {
            Application.Current?.Dispatcher?.BeginInvoke(new Action(delegate
            {
                m_AlertDialog = new AlertDialog(owner is null ? null : Window.GetWindow(owner), title, description, buttons, alertOptOut);
                m_AlertDialog.Show();
            }), System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// With the default null buttons, the window shows only the title, the description and the
        /// optional checkbox.
        /// </summary>
        public static void Show(System.Windows.DependencyObject owner, string title, string description, Tuple<string, bool, Action>[] buttons = null, Tuple<bool, Action> alertOptOut = null)
        {
            Application.Current?.Dispatcher?.BeginInvoke(new Action(delegate
            {
                m_AlertDialog = new AlertDialog(owner is null ? null : Window.GetWindow(owner), title, description, buttons, alertOptOut);
                m_AlertDialog.Show();
            }), System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Runs the clicked button's callback, when callbacks were supplied, before the result
            // is set and the window closes; null entries are skipped.
            if (m_Actions != null && ((int)(sender as Button).Tag <= m_Actions.Length))
                m_Actions[(int)(sender as Button).Tag]?.Invoke();

            if (m_AlertOptOut != null)
            {
                // IsChecked is nullable for three-state checkboxes, so the callback runs only on
                // an explicit true.
                if (this.AlertOptOut.IsChecked.HasValue)
                {
                    if (this.AlertOptOut.IsChecked.Value == true)
                        m_AlertOptOut();
                }
            }

            // Custom integer results win over the MessageBoxResult mapping. Since m_Result is
            // static, the most recent click from any dialog is what a waiting caller reads.
            if (m_ReturnValues != null)
                m_Result = m_ReturnValues[(int)(sender as Button).Tag];

            else if (sender == this.ButtonOk)
                m_Result = (int)MessageBoxResult.OK;
            else if (sender == this.ButtonYes)
                m_Result = (int)MessageBoxResult.Yes;
            else if (sender == this.ButtonNo)
                m_Result = (int)MessageBoxResult.No;
            else if (sender == this.ButtonCancel)
                m_Result = (int)MessageBoxResult.Cancel;
            else
                m_Result = (int)MessageBoxResult.None;

            if (!m_KeepOpenAfterButtonClick)
            {
                // A newer dialog may have replaced the static field, so it is cleared only when it
                // still refers to this window.
                if (m_AlertDialog == this)
                    m_AlertDialog = null;
                this.Close();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
