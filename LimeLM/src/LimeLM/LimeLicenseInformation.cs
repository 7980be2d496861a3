using Settings;
using Settings.Interfaces;


namespace LimeLM
{
    /// <summary>
    /// Contains information about the current product's licensing.
    /// </summary>
    public class LimeLicenseInformation
    {
        #region properties
        /// <summary>
        /// The product key.
        /// </summary>
        public string ProductKey { get; set; }

        /// <summary>
        /// The lincensee's email address.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// The licensee's first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// The licensee's last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// The license type description.
        /// </summary>
        public string LicenseTypeDescription { get; set; }

        /// <summary>
        /// The licence type ID (the property name has to be like this for TurboActiavte to cach the information).
        /// </summary>
        public int LicenseTypeId { get; set; }

        /// <summary>
        /// The numer of seats this license permits.
        /// </summary>
        public int Seats { get; set; }

        /// <summary>
        /// A user message like an advert or an information conzerning the activation.
        /// </summary>
        public string UserMessage { get; set; }

        /// <summary>
        /// The description of the error, if any occured.
        /// </summary>  
        public string LimeErrorDescription { get; set; }

        /// <summary>
        /// The error code of the last transaction.
        /// </summary>
        public LimeError Error { get; set; }

        /// <summary>
        /// The currrent state of the license.
        /// </summary>
        private LicenseState m_LicenseState;
        /// <summary>
        /// Setting the property also writes the new value to SettingProvider.Instance.LicenseState,
        /// so the stored setting follows this object; the write happens only when the value
        /// actually changes.
        /// </summary>
        public LicenseState LicenseState
        {
            get
            {
                return m_LicenseState;
            }
            set
            {
                // Equal values are skipped, so assigning the same state twice never touches the
                // settings store a second time.
                if (value != m_LicenseState)
                {
                    m_LicenseState = value;
                    SettingProvider.Instance.LicenseState = value;
                }
            }
        }
        #endregion properties

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LimeLicenseInformation()
        {
            // Goes through the setter, so a new instance pushes unlicensed to the settings only if
            // its field default differs from unlicensed.
            LicenseState = LicenseState.unlicensed;
        }
    }
}
