/*
 * Modal dialog that collects a list of text inputs and checkboxes. Callers add fields with the
 * chained AddInput and AddCheckbox calls and then call ShowDialog. ShowDialog wires each
 * InputField's validity and confirm events, blocks until the window closes, and returns the
 * values, or null if OK was not chosen. While it runs, OK is enabled only when every field is
 * valid, and a field confirming with Enter or Escape acts as a click on OK or Cancel. The dialog
 * is single-use, because ShowDialog clears and drops its field list after closing.
 */
using Sentry;
using Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;

namespace ZaldeRen.Dialogs
{
    /// <summary>
    /// Interaction logic for MultipleInputDialog.xaml
    /// </summary>
    public partial class MultipleInputDialog : Window
    {
        /// <summary>
        /// Stays null unless OK is clicked, which is how a cancel or a closed window shows up as a
        /// null result.
        /// </summary>
        private List<String> m_ReturnValues;
        private List<InputField> m_InputDetails;
        private List<InputCheckbox> m_checkBoxes;
        private Boolean m_InputValid;
        private String m_Title;
        private String m_Description;
        
        public Boolean InputValid
        {
            get
            {
                return m_InputValid;
            }
            set
            {
                m_InputValid = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Title and Description only store a value and raise PropertyChanged; ShowDialog writes
        /// its title and description straight into TitleBlock and DescriptionBlock instead.
        /// </summary>
        public String Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                m_Title = value;
                NotifyPropertyChanged();
            }
        }

        public String Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
                NotifyPropertyChanged();
            }
        }

        public MultipleInputDialog()
        {
            InitializeComponent();

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_InputDetails = new List<InputField>();
            m_checkBoxes = new List<InputCheckbox>();
            
            // Both lists are plain Lists that raise no change notices, so fields are added before
            // the dialog is shown.
            InputFieldsControl.ItemsSource = m_InputDetails;
            InputCheckboxesControl.ItemsSource = m_checkBoxes;

            PreviewKeyDown += MultipleInputDialog_PreviewKeyDown;
        }

        private void MultipleInputDialog_PreviewKeyDown(Object sender, KeyEventArgs e)
        {
            // With a multi-line field only Escape is swallowed, so Enter can still add a line in
            // that field; otherwise both keys are stopped at key-down and are then acted on by the
            // fields' key-up handler, which calls Confirm.
            if (m_InputDetails.Any(input => input.NumberOfLines > 1)) 
            {
                e.Handled = e.Key == Key.Escape;
            }
            else
            {
                e.Handled = e.Key == Key.Enter || e.Key == Key.Escape;
            }
        }

        public List<String> ShowDialog(Window owner, String title, String description, MessageBoxButton buttons = MessageBoxButton.OKCancel)
        {
            // Takes the OK and Cancel texts from Zalderen.AlertOk and Zalderen.AlertCancel, with
            // OKCancel buttons by default.
            return ShowDialog(owner, title, description, buttons, Zalderen.AlertOk, Zalderen.AlertCancel);
        }
        public List<String> ShowDialog(Window owner, String title, String description, String buttonOkText, String buttonCancelText)
        {
            return ShowDialog(owner, title, description, MessageBoxButton.OKCancel, buttonOkText, buttonCancelText);
        }

        private List<String> ShowDialog(DependencyObject owner, String title, String description, MessageBoxButton buttons, String buttonOkText, String buttonCancelText)
        {
            ButtonOk.Content = buttonOkText;
            ButtonCancel.Content = buttonCancelText;

            // This is the only reliable way of getting the parent window from a dependencyobject in all cases. 
            // Return the Parent Window
            if(owner == null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                try
                {
                    this.Owner = Window.GetWindow(owner);
                }
                catch (InvalidOperationException)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }

            TitleBlock.Text = title;
            DescriptionBlock.Text = description;

            if (String.IsNullOrEmpty(description))
            {
                DescriptionBlock.Visibility = Visibility.Collapsed;
            }

            // MessageBoxButton.OK hides Cancel; every other value, including YesNo, behaves as
            // OKCancel.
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

            m_ReturnValues = null;

            m_InputDetails.ForEach(inputField =>
            {
                inputField.PropertyChanged += InputField_PropertyChanged;
                inputField.Confirmed += InputField_Confirmed;
            });

            ShowDialog();
            // Handlers are detached once the modal loop returns, so the fields no longer reach
            // this window.
            m_InputDetails.ForEach(inputField =>
            {
                inputField.PropertyChanged -= InputField_PropertyChanged;
                inputField.Confirmed -= InputField_Confirmed;
            });
            m_InputDetails.Clear();
            m_InputDetails = null;

            return m_ReturnValues;
        }

        private void InputField_Confirmed(Object sender, Boolean e)
        {
            if (e)
            {
                // Example: if field A is valid and field B is invalid, Enter focuses B instead of
                // closing; once both are valid, Enter acts as OK.
                if (m_InputDetails.All(inputField => inputField.InputValid))
                {
                    Button_Click(ButtonOk, new RoutedEventArgs());
                }
                else
                {
                    m_InputDetails.First(inputField => !inputField.InputValid).Focus();
                }
            }
            else
            {
                Button_Click(ButtonCancel, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Returns the dialog itself so calls can be chained; the defaults make a field mandatory,
        /// with no rule and empty texts.
        /// </summary>
        public MultipleInputDialog AddInput(Int32 numberOfLines, String cueBanner = "", String defaultValue = "", ValidationRule validationRule = null, String validationHelpText = "", Boolean mandatory = true)
        {
            m_InputDetails.Add(new InputField(numberOfLines, cueBanner, defaultValue, validationRule, validationHelpText, mandatory));

            return this;
        }
        public MultipleInputDialog AddCheckbox(String header, Boolean defaultValue = false)
        {
            m_checkBoxes.Add(new InputCheckbox(header, defaultValue));
            return this;
        }
        
        private void InputField_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Re-evaluated on any property change of any field, so OK follows the combined
            // validity.
            ButtonOk.IsEnabled = InputValid = m_InputDetails.All(inputField => inputField.InputValid);
        }

        private void Button_Click(Object sender, RoutedEventArgs e)
        {
            if (sender == ButtonOk)
            {
                // Input values come first in the order added, then each checkbox as Boolean text.
                // Example: inputs "a" and "b" with one ticked checkbox give ["a", "b", "True"].
                m_ReturnValues = m_InputDetails.Select(input => input.Value).ToList();
                m_checkBoxes.ForEach(cb => m_ReturnValues.Add(cb.Value.ToString()));
            }

            this.Close();
        }

        public new event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            // Focus goes to the first field without a default value; when all fields have
            // defaults, none is focused here.
            InputField firstEmptyField = m_InputDetails.FirstOrDefault(field => string.IsNullOrEmpty(field.DefaultValue));
            if (firstEmptyField != null) firstEmptyField.Focus();
            
        }
    }
}
