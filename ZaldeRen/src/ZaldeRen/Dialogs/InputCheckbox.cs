/*
 * Holds a bindable header and boolean value for a checkbox input. Both setters store the value and
 * raise PropertyChanged with the property's name only when it actually changes, so bound views
 * skip redundant refreshes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZaldeRen.Dialogs
{
    public class InputCheckbox : INotifyPropertyChanged
    {
        private string m_Header;
        private bool m_Value;

        public string Header
        {
            get
            {
                return m_Header;
            }
            set
            {
                if (value != m_Header)
                {
                    m_Header = value;
                    NotifyPropertyChanged("Header");
                }
            }
        }

        public bool Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                if (value != m_Value)
                {
                    m_Value = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// The constructor goes through the setters, so a false default leaves Value unchanged and
        /// raises nothing.
        /// </summary>
        public InputCheckbox(string header, bool defaultValue)
        {
            Header = header;
            Value = defaultValue;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
