/*
 * Text box view for a single InputField. When the data context becomes an InputField, it copies
 * the field's defaults into the box, then pushes every edit back into the field's Value and turns
 * Enter and Escape into Confirm calls. Validation feedback stays hidden while the box is focused
 * or has not yet lost focus, and appears only once the user has left an invalid field.
 */
using ZaldeRen.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZaldeRen.Dialogs
{    
    /// <summary>
    /// Interaction logic for InputFieldControl.xaml
    /// </summary>
    public partial class InputFieldControl : UserControl
    {
        /// <summary>
        /// Brush the XAML gave the validation border, kept so the border can switch between it and
        /// Transparent.
        /// </summary>
        private Brush m_ValidationBorderBrush;
        /// <summary>
        /// True until the box first loses focus, and true again while it holds focus; while it is
        /// true, errors are not shown.
        /// </summary>
        private Boolean m_IsPristine = true;
        

        public InputFieldControl()
        {
            InitializeComponent();
            m_ValidationBorderBrush = this.ValidationBorder.BorderBrush;
            // Hides the border at start; it only takes m_ValidationBorderBrush when the field is
            // invalid and not pristine.
            this.ValidationBorder.BorderBrush = Brushes.Transparent;

            this.DataContextChanged += InputField_DataContextChanged;
            this.txtInput.GotKeyboardFocus += TxtInput_GotKeyboardFocus;
            this.txtInput.LostKeyboardFocus += TxtInput_LostKeyboardFocus;
        }

        private void TxtInput_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Leaving the box marks the field as touched, so an invalid value now shows the
            // border, and the help text too unless that text is empty.
            this.m_IsPristine = false;
            ValidationBorder.BorderBrush = (this.DataContext as InputField).InputValid || m_IsPristine ? Brushes.Transparent : m_ValidationBorderBrush;
            ValidationHelpText.Visibility = (this.DataContext as InputField).InputValid || m_IsPristine || String.IsNullOrEmpty(ValidationHelpText.Text) ? Visibility.Hidden : Visibility.Visible;
        }

        private void TxtInput_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Re-entering the box hides the feedback while the user edits.
            this.m_IsPristine = true;
            ValidationBorder.BorderBrush = (this.DataContext as InputField).InputValid || m_IsPristine ? Brushes.Transparent : m_ValidationBorderBrush;
            ValidationHelpText.Visibility = (this.DataContext as InputField).InputValid || m_IsPristine || String.IsNullOrEmpty(ValidationHelpText.Text) ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// Only an InputField data context is wired up; the previous field's handler is removed,
        /// so a reused control listens to its current field alone.
        /// </summary>
        private void InputField_DataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is InputField oldInputField) oldInputField.PropertyChanged -= InputDetails_PropertyChanged;
            if (this.DataContext is InputField)
            {
                InputField inputField = DataContext as InputField;
                inputField.PropertyChanged += InputDetails_PropertyChanged;
                // The field's Value is reset to its default here, before the first edit.
                inputField.Value = inputField.DefaultValue;
                this.txtInput.CueBanner = inputField.CueBanner;
                this.txtInput.Text = inputField.DefaultValue;
                this.ValidationHelpText.Text = inputField.ValidationHelpText;
                this.txtInput.CaretIndex = this.txtInput.Text.Length;
                // Equal MinLines and MaxLines fix the box's height to the field's line count;
                // Return is accepted only by multi-line boxes, where Enter must add a line.
                this.txtInput.MinLines = inputField.NumberOfLines;
                this.txtInput.MaxLines = inputField.NumberOfLines;
                if (inputField.NumberOfLines > 1)
                {
                    this.txtInput.AcceptsReturn = true;
                }
            }
        }

        private void InputDetails_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InputValid")
            {
                this.ValidationBorder.BorderBrush = (sender as InputField).InputValid || m_IsPristine ? Brushes.Transparent : m_ValidationBorderBrush;
                this.ValidationHelpText.Visibility = (sender as InputField).InputValid || m_IsPristine || string.IsNullOrEmpty(ValidationHelpText.Text) ? Visibility.Hidden : Visibility.Visible;
            }
            else if (e.PropertyName == "Focus")
            {
                // Lets the owning dialog move keyboard focus to this box by raising a "Focus"
                // change on the field.
                Keyboard.Focus(txtInput);
            }
        }

        private void TxtInput_KeyUp(Object sender, KeyEventArgs e)
        {
            (this.DataContext as InputField).Value = txtInput.Text;
            if (e.Key == Key.Enter)
            {
                // Enter confirms only a valid single-line field; in a multi-line box it just adds
                // a line.
                if ((this.DataContext as InputField).NumberOfLines == 1 && (this.DataContext as InputField).InputValid)
                {
                    (this.DataContext as InputField).Confirm(true);
                }
            }
            else if (e.Key == Key.Escape)
            {
                (this.DataContext as InputField).Confirm(false);
            }
            // Leaves the key event unhandled so it keeps routing after the field is updated.
            e.Handled = false;
        }

        private void txtInput_TextChanged(Object sender, TextChangedEventArgs e)
        {
            (this.DataContext as InputField).Value = txtInput.Text;
        }
    }
}
