/*
 * Holds one text input for a dialog: display settings in public fields, the entered text, and a
 * validity flag recomputed on every Value assignment. Setting Value runs ValidateInput first, so
 * InputValid, which notifies only on change, is already updated when Value's own notification
 * fires. Confirm and Focus hold no logic of their own; they pass requests to listeners through the
 * Confirmed event and a "Focus" property-change name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace ZaldeRen.Dialogs
{
    public class InputField : INotifyPropertyChanged
    {
        public int NumberOfLines;
        public bool Mandatory;
        public string CueBanner;
        public string DefaultValue;
        public ValidationRule ValidationRule;
        public string ValidationHelpText;

        private string m_Value;
        private bool m_InputValid;

        public string Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
                ValidateInput();
                NotifyPropertyChanged("Value");
            }
        }

        public bool InputValid
        {
            get
            {
                return m_InputValid;
            }
            set
            {
                if (value != m_InputValid)
                {
                    m_InputValid = value;
                    NotifyPropertyChanged("InputValid");
                }
            }
        }

        public event System.EventHandler<bool> Confirmed;

        /// <summary>
        /// Value is not set here, so InputValid starts false and DefaultValue is not copied into
        /// Value until something assigns it.
        /// </summary>
        public InputField(int numberOfLines, string cueBanner, string defaultValue, ValidationRule validationRule, string validationHelpText, bool mandatory)
        {
            NumberOfLines = numberOfLines;
            CueBanner = cueBanner;
            DefaultValue = defaultValue;
            ValidationRule = validationRule;
            ValidationHelpText = validationHelpText;
            Mandatory = mandatory;
        }

        private void ValidateInput()
        {
            // Without a rule, empty or null text is invalid only when Mandatory. When a rule is
            // set, its result replaces that check, so a mandatory empty field passes if the rule
            // accepts empty text.
            var valid = !string.IsNullOrEmpty(m_Value) || !Mandatory;
            if (ValidationRule != null)
            {
                valid = ValidationRule.Validate(m_Value, null).IsValid;
            }
            InputValid = valid;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises Confirmed with the flag passed in; listeners decide what confirmed or cancelled
        /// means.
        /// </summary>
        public void Confirm(bool confirmed)
        {
            Confirmed?.Invoke(this, confirmed);
        }

        public void Focus()
        {
            NotifyPropertyChanged("Focus");
        }
    }
}
