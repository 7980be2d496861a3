/*
 * Modal single-line text prompt with optional validation. Callers use the static ShowDialog
 * overloads, which clear the shared return value, build the window, block until it closes and
 * return either the typed text (OK) or null (Cancel, Escape or the window's close button). The
 * return value, the open dialog, the button mode and the invalid-border brush live in static
 * fields, so each call overwrites what the previous dialog left there. Validation runs on load and
 * after every key release, and it drives the OK button's enabled state and the border colour.
 */
namespace ZalderenWPF.Dialogs {
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System.Runtime.CompilerServices;
    
    
    /// <summary>
    /// Interaction logic for InputDialog.xaml
    /// </summary>
    public partial class InputDialog : Window {
        
        /// <summary>
        /// The dialog that Button_Click closes; ShowDialog sets it and Button_Click clears it
        /// again.
        /// </summary>
        static private InputDialog m_InputDialog;
        
        /// <summary>
        /// Text captured on OK; it stays null when the dialog ends any other way, which is how
        /// callers detect cancellation.
        /// </summary>
        static private string m_ReturnValue;
        
        /// <summary>
        /// Kept so the key handler knows whether Enter and Escape may cancel.
        /// </summary>
        static private MessageBoxButton m_MessageBoxButton;
        
        private System.Windows.Controls.ValidationRule m_ValidationRule;
        
        /// <summary>
        /// Brush taken from the XAML border and reused as the invalid-input colour; valid input
        /// swaps it for Transparent.
        /// </summary>
        static private Brush m_ValidationBorderBrush;
        
        private bool m_InputValid;
        
        private string m_Title;
        
        private string m_Description;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Assigned only when a validation rule is set; without a rule it is never written and
        /// stays false.
        /// </summary>
        public bool InputValid {
            get {
                return this.m_InputValid;
            }
            set {
                this.m_InputValid = value;
                this.NotifyPropertyChanged("InputValid");
            }
        }
        
        public string Title {
            get {
                return this.m_Title;
            }
            set {
                this.m_Title = value;
                this.NotifyPropertyChanged("Title");
            }
        }
        
        public string Description {
            get {
                return this.m_Description;
            }
            set {
                this.m_Description = value;
                this.NotifyPropertyChanged("Description");
            }
        }
        
        /// <summary>
        /// Chains to the general constructor in OKCancel mode, then replaces the captions of both
        /// buttons.
        /// </summary>
        private InputDialog(
                    Window owner, 
                    string title, 
                    string description, 
                    string buttonOkText, 
                    string buttonCancelText, 
                    ValidationRule validationRule = null, 
                    string defaultValue = "") : 
                this(owner, title, description, validationRule, defaultValue, MessageBoxButton.OKCancel) {
            this.ButtonOk.Content = buttonOkText;
            this.ButtonCancel.Content = buttonCancelText;
        }
        
        private InputDialog(
                    Window owner, 
                    string title, 
                    string description = "", 
                    ValidationRule validationRule = null, 
                    string defaultValue = "", 
                    MessageBoxButton buttons = MessageBoxButton.OKCancel) : 
                this() {
            // With no owner, or with an owner that WPF refuses (setting Owner throws
            // InvalidOperationException), the dialog centres on the screen instead.
            if (owner == null) {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else {
                try {
                    this.Owner = owner;
                }
                catch (InvalidOperationException ) {
                    this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }
            this.TitleBlock.Text = title;
            this.DescriptionBlock.Text = description;
            this.txtInput.Text = defaultValue;
            InputDialog.m_MessageBoxButton = buttons;
            this.m_ValidationRule = validationRule;
            // Selecting the default text lets the first keystroke replace it.
            this.txtInput.SelectAll();
            if (string.IsNullOrEmpty(description)) {
                this.DescriptionBlock.Visibility = Visibility.Collapsed;
            }
            // OK mode hides Cancel; OKCancel and any other value keep both buttons. OK is the
            // default button in every case.
            switch (buttons) {
                case MessageBoxButton.OK:
                    this.ButtonOk.IsDefault = true;
                    this.ButtonCancel.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.OKCancel:
                default:
                    this.ButtonOk.IsDefault = true;
                    break;
            }
        }
        
        /// <summary>
        /// Base setup shared by both private constructors: it loads the XAML, centres on the owner
        /// and records the border's original brush before validation can replace it.
        /// </summary>
        public InputDialog() {
            this.InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            InputDialog.m_ValidationBorderBrush = this.ValidationBorder.BorderBrush;
            this.txtInput.Focus();
        }
        
        static public string ShowDialog(
                    Window owner, 
                    string title, 
                    string description, 
                    string buttonOkText, 
                    string buttonCancelText, 
                    ValidationRule validationRule = null, 
                    string defaultValue = "") {
            // Reset first so a value left by an earlier dialog is never returned after a cancel.
            InputDialog.m_ReturnValue = null;
            InputDialog.m_InputDialog = new InputDialog(owner != null ? GetWindow(owner) : null, title, description, buttonOkText, buttonCancelText, validationRule, defaultValue);
            // Blocks until Button_Click or the window's close button ends the dialog.
            InputDialog.m_InputDialog.ShowDialog();
            return InputDialog.m_ReturnValue;
        }
        
        static public string ShowDialog(
                    DependencyObject owner, 
                    string title, 
                    string description = "", 
                    ValidationRule validationRule = null, 
                    string defaultValue = "", 
                    MessageBoxButton buttons = MessageBoxButton.OKCancel) {
            InputDialog.m_ReturnValue = null;
            // Any element can act as owner; Window.GetWindow looks up the window that contains it.
            InputDialog.m_InputDialog = new InputDialog(owner != null ? GetWindow(owner) : null, title, description, validationRule, defaultValue, buttons);
            InputDialog.m_InputDialog.ShowDialog();
            return InputDialog.m_ReturnValue;
        }
        
        private void Button_Click(object sender, RoutedEventArgs e) {
            if (sender == this.ButtonOk) {
                InputDialog.m_ReturnValue = this.txtInput.Text;
            }
            // Covers an instance built through the public constructor and shown directly, when no
            // static dialog was stored.
            if (InputDialog.m_InputDialog == null) {
                InputDialog.m_InputDialog = this;
            }
            InputDialog.m_InputDialog.Close();
            // Cleared so that a later Button_Click does not close an already closed dialog.
            InputDialog.m_InputDialog = null;
        }
        
        private void NotifyPropertyChanged([CallerMemberName()] string propertyName = "") {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        private void TxtInput_KeyUp(object sender, System.Windows.Input.KeyEventArgs e) {
            // Runs on every key release, so the border and the OK button follow each edit.
            bool isValid = ValidateInput(this.txtInput.Text);
            if (e.Key == Key.Enter) {
                // Enter accepts valid text; with invalid text it cancels in OKCancel mode and does
                // nothing in OK-only mode.
                if (isValid) {
                    this.Button_Click(this.ButtonOk, new RoutedEventArgs());
                }
                else if (InputDialog.m_MessageBoxButton == MessageBoxButton.OKCancel) {
                    this.Button_Click(this.ButtonCancel, new RoutedEventArgs());
                }
            }
            // Escape cancels only when a Cancel button exists.
            if (e.Key == System.Windows.Input.Key.Escape 
                        && InputDialog.m_MessageBoxButton == MessageBoxButton.OKCancel) {
                this.Button_Click(this.ButtonCancel, new RoutedEventArgs());
            }
        }
        
        private bool ValidateInput(string input) {
            // The default rule accepts any non-empty text. A supplied rule replaces it entirely,
            // so empty text passes whenever the rule accepts it.
            bool isValid = !string.IsNullOrEmpty(input);
            if (this.m_ValidationRule != null) {
                isValid = this.m_ValidationRule.Validate(input, null).IsValid;
                this.InputValid = isValid;
            }
            this.ValidationBorder.BorderBrush = (isValid ? System.Windows.Media.Brushes.Transparent : InputDialog.m_ValidationBorderBrush);
            this.ButtonOk.IsEnabled = isValid;
            return isValid;
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Checks the default value before the user types, so an empty prompt opens with OK
            // disabled.
            ValidateInput(this.txtInput.Text);
        }
    }
}
