// Stand-in for the maker's licence client FenleNex.Win.SharedDependencies.LicenseController, which
// talks to a licence server that cannot be reached here. It ALWAYS refuses: no key, setting, date or
// file makes a licence valid.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using FenleNex.Win.SharedDependencies.LicenseController.License.Types;

namespace FenleNex.Win.SharedDependencies.LicenseController.License.Types
{
    public enum LicenseState
    {
        NO_VALID_LICENSE,
        Valid,
        Trial,
        Demo,
        TrialExpired,
        INACTIVE,
        BLACKLISTED_BY_CUSTOMER,
        BLACKLISTED_BY_ME,
        TRIALLICENSE_ACTIVE,
        TRIALLICENSE_ACTIVE_GRACEPREIOD
    }

    public enum LicenseError { NoError, ActivationRefused, NotActivated, PerpetualUpdatesExpired }

    public enum PaidUpdatesState { UpdatesAllowed, AllowedVersionsAvailable, VersionTooNew, LicenseInvalid }

    public class LicenseInformation
    {
        public string ProductKey { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string AccountHolderFirstname { get; set; }
        public string AccountHolderLastname { get; set; }
        public string LicenseTypeDescription { get; set; }
        public bool LicenseActive { get; set; }
        public bool Pro { get; set; }
        public DateTime? UpdatesUntil { get; set; }
        public LicenseState LicenseState { get; set; } = LicenseState.NO_VALID_LICENSE;
        public PaidUpdatesState PaidUpdatesState { get; set; }
        public LicenseError Error { get; set; }
        public string ErrorDescription { get; set; }
    }

    public class VersionInformation
    {
        public Version Version { get; set; }
        public string DownloadUrl { get; set; }
    }

    /// <summary>The versions the licence allows; a refusing server names none, so they stay 0.0.</summary>
    public class AllowedVersion
    {
        public Version RunningVersion { get; set; }
        public VersionInformation LatestVersion { get; set; }
        public VersionInformation RollbackVersion { get; set; }
    }

    /// <summary>Local check of the key's form (groups of letters and digits joined by '-').</summary>
    public class ProductKeyValidationRule : ValidationRule
    {
        private static readonly Regex KeyPattern = new Regex("^[A-Z0-9]{4,}(-[A-Z0-9]{4,})+$", RegexOptions.IgnoreCase);

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return KeyPattern.IsMatch(Convert.ToString(value)?.Trim() ?? string.Empty)
                ? ValidationResult.ValidResult
                : new ValidationResult(false, "This is not a product key.");
        }
    }
}

namespace FenleNex.Win.SharedDependencies.LicenseController.License
{
    public class LicenseController
    {
        public static LicenseController Instance { get; } = new LicenseController();

        public event EventHandler LicenseChangedEvent;

        public LicenseInformation LicenseInformation { get; } = new LicenseInformation();

        public AllowedVersion AllowedVersion { get; } = new AllowedVersion
        {
            RunningVersion = (System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly()).GetName().Version,
            LatestVersion = new VersionInformation { Version = new Version(0, 0) },
            RollbackVersion = new VersionInformation { Version = new Version(0, 0) }
        };

        public ValidationRule ProductKeyValidation => new ProductKeyValidationRule();

        /// <summary>Set by the window to show the current error; returns whether it was shown.</summary>
        public Func<DependencyObject, string, bool> ShowLicenseError { get; set; } = (owner, productKey) => false;

        /// <summary>No server answers, so no licence is found.</summary>
        public Task CheckLicense()
        {
            SetNoLicense(LicenseError.NoError, null);
            return Task.CompletedTask;
        }

        public Task ActivateLicense(string productKey, bool showProgress)
        {
            LicenseInformation.ProductKey = productKey;
            SetNoLicense(LicenseError.ActivationRefused, "The licence server refused to activate this product key.");
            return Task.CompletedTask;
        }

        public Task<bool> DeactivateLicense(bool isUserDeactivation, bool showProgress = false)
        {
            SetNoLicense(LicenseError.NotActivated, "There is no activated licence on this computer.");
            return Task.FromResult(false);
        }

        private void SetNoLicense(LicenseError error, string errorDescription)
        {
            LicenseInformation.LicenseState = LicenseState.NO_VALID_LICENSE;
            LicenseInformation.LicenseActive = false;
            LicenseInformation.Pro = false;
            LicenseInformation.Error = error;
            LicenseInformation.ErrorDescription = errorDescription;
            LicenseChangedEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
