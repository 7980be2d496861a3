/*
 * Shows a modal text-input dialog and returns the entered text, or null when the dialog is
 * dismissed without OK. Each static ShowDialog clears the shared result, builds an instance
 * through the private constructor chain, blocks on the modal ShowDialog and then reads the static
 * result that Button_Click set. ValidateInput runs on load and after every key release. It enables
 * OK and switches the border brush. Enter and Escape reach the same Button_Click path as the
 * buttons. The last dialog created, its button set and its captured border brush are kept in
 * static fields that every instance shares.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace ZaldeRen.Dialogs
{
    public partial class InputDialog : Window
    {

        /// <summary>
        /// Only ValidateInput sets this, and only when a validation rule exists, so without a rule
        /// it stays false.
        /// </summary>
        public bool InputValid
        {
            get
            {
                return this.m_InputValid;
            }
            set
            {
                this.m_InputValid = value;
                this.NotifyPropertyChanged("InputValid");
            }
        }

        public string Title
        {
            get
            {
                return this.m_Title;
            }
            set
            {
                this.m_Title = value;
                this.NotifyPropertyChanged("Title");
            }
        }

        public string Description
        {
            get
            {
                return this.m_Description;
            }
            set
            {
                this.m_Description = value;
                this.NotifyPropertyChanged("Description");
            }
        }

        /// <summary>
        /// The dialog instance and its result are static, so only one input dialog should be open
        /// at a time; each ShowDialog clears m_ReturnValue first.
        /// </summary>
        private static InputDialog m_InputDialog;
        /// <summary>
        /// Stays null unless OK is clicked, so a null return means the dialog was cancelled or
        /// closed.
        /// </summary>
        private static string m_ReturnValue;
        /// <summary>
        /// Static and overwritten by each constructed dialog; the key handler reads it to decide
        /// whether Enter and Escape may cancel.
        /// </summary>
        private static MessageBoxButton m_MessageBoxButton;
        /// <summary>
        /// Null means ValidateInput falls back to its non-empty check.
        /// </summary>
        private ValidationRule m_ValidationRule;
        /// <summary>
        /// Captures the XAML border brush (Red) once, so the invalid state can restore it after it
        /// has been set to Transparent.
        /// </summary>
        private static System.Windows.Media.Brush m_ValidationBorderBrush;
        private bool m_InputValid;
        private string m_Title;
        private string m_Description;

        /// <summary>
        /// Always builds an OK/Cancel dialog, then replaces the captions set by the chained
        /// constructors.
        /// </summary>
        private InputDialog(Window owner, string title, string description, string buttonOkText, string buttonCancelText, ValidationRule validationRule = null, string defaultValue = "")
            : this(owner, title, description, validationRule, defaultValue, MessageBoxButton.OKCancel)
        {
            ButtonOk.Content = buttonOkText;
            ButtonCancel.Content = buttonCancelText;
        }

        /// <summary>
        /// Setting Owner throws InvalidOperationException when the owner cannot be used, for
        /// example before it has been shown; the dialog is then centred on the screen.
        /// </summary>
        private InputDialog(Window owner, string title, string description = "", ValidationRule validationRule = null, string defaultValue = "", MessageBoxButton buttons = MessageBoxButton.OKCancel)
            : this()
        {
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
            TitleBlock.Text = title;
            DescriptionBlock.Text = description;
            this.txtInput.Text = defaultValue;
            m_MessageBoxButton = buttons;
            m_ValidationRule = validationRule;
            // Selects the default text so that typing replaces it.
            this.txtInput.SelectAll();
            if (string.IsNullOrEmpty(description))
                this.DescriptionBlock.Visibility = Visibility.Collapsed;

            // Every case makes OK the default button; only MessageBoxButton.OK hides Cancel, and
            // YesNo or YesNoCancel fall to the default branch and still show OK and Cancel.
            switch (buttons)
            {
                case MessageBoxButton.OK:
                    ButtonOk.IsDefault = true;
                    ButtonCancel.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.OKCancel:
                default:
                    ButtonOk.IsDefault = true;
                    break;
            }
        }

        public InputDialog()
        {
            this.InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Read here, before any validation has changed the border, so the value restored later
            // is the one set in the XAML.
            m_ValidationBorderBrush = ValidationBorder.BorderBrush;
            this.txtInput.Focus();
        }

        public static string ShowDialog(Window owner, string title, string description, string buttonOkText, string buttonCancelText, ValidationRule validationRule = null, string defaultValue = "")
        {
            // Cleared before the dialog is built so that a previous OK result cannot be returned
            // after a cancel.
            m_ReturnValue = null;
            m_InputDialog = new InputDialog(owner is null ? null : Window.GetWindow(owner), title, description, buttonOkText, buttonCancelText, validationRule, defaultValue);
            m_InputDialog.ShowDialog();
            return m_ReturnValue;
        }

        public static string ShowDialog(System.Windows.DependencyObject owner, string title, string description = "", ValidationRule validationRule = null, string defaultValue = "", MessageBoxButton buttons = MessageBoxButton.OKCancel)
        {
            m_ReturnValue = null;
            m_InputDialog = new InputDialog(owner is null ? null : Window.GetWindow(owner), title, description, validationRule, defaultValue, buttons);
            m_InputDialog.ShowDialog();
            return m_ReturnValue;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Any other sender leaves m_ReturnValue null, which ShowDialog returns as the
            // cancelled result.
            if (sender == this.ButtonOk)
                m_ReturnValue = this.txtInput.Text;
            // Falls back to this instance when the static field has already been cleared.
            if (m_InputDialog == null)
                m_InputDialog = this;
            m_InputDialog.Close();
            // Clearing the field ends the modal ShowDialog call in the static method, which then
            // returns m_ReturnValue.
            m_InputDialog = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void TxtInput_KeyUp(object sender, KeyEventArgs e)
        {
            // Validation runs on every key release, so OK and the border follow each edit.
            bool valid = ValidateInput(txtInput.Text);
            // Enter submits when the input is valid; otherwise it cancels, but only if a Cancel
            // button is shown.
            if (e.Key == Key.Enter)
            {
                // For example, with the OK-only button set and empty input without a rule, Enter
                // does nothing and the dialog stays open.
                if (valid)
                    Button_Click(ButtonOk, new RoutedEventArgs());
                else if (m_MessageBoxButton == MessageBoxButton.OKCancel)
                    Button_Click(ButtonCancel, new RoutedEventArgs());
            }

            if (e.Key == Key.Escape && m_MessageBoxButton == MessageBoxButton.OKCancel)
                Button_Click(ButtonCancel, new RoutedEventArgs());
        }

        /// <summary>
        /// Without a rule, empty input is invalid; a rule replaces that check entirely, so it
        /// decides whether empty input is allowed.
        /// </summary>
        private bool ValidateInput(string input)
        {
            // Without a rule, "" gives false and any non-empty text gives true.
            var valid = !string.IsNullOrEmpty(input);
            if (m_ValidationRule != null)
            {
                // The rule receives a null culture, and its result replaces the non-empty check.
                valid = m_ValidationRule.Validate(input, null).IsValid;
                InputValid = valid;
            }
            // Valid input hides the border; invalid input restores the brush captured in the
            // constructor.
            ValidationBorder.BorderBrush = valid ? Brushes.Transparent : m_ValidationBorderBrush;
            ButtonOk.IsEnabled = valid;
            return valid;
        }

        /// <summary>
        /// Runs validation once on load so OK starts disabled when the default value is invalid.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Without this call OK would stay enabled for an invalid default value until the first
            // key release.
            ValidateInput(txtInput.Text);
        }
    }
}
