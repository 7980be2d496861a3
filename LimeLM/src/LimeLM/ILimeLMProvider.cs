using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Settings.Interfaces;

namespace LimeLM
{
    /// <summary>
    /// Defines an interface to interact with LimeLM.
    /// </summary>
    public interface ILimeLMProvider
    {
        /// <summary>
        /// The current license information.
        /// </summary>
        LimeLicenseInformation LicenseInformation { get; }

        /// <summary>
        /// A <see cref="ValidationRule"/> which validates the format of a product key.
        /// </summary>
        ValidationRule ProductKeyValidation { get; }

        /// <summary>
        /// Checks if a product key is valid without activating.
        /// </summary>
        /// <param name="productKey">The product key to check.</param>
        /// <returns><c>true</c>, if the product key is valid, <c>false</c> otherwise.</returns>
        bool IsProductKeyValid(string productKey);

        /// <summary>
        /// A title for error dialogs.
        /// </summary>
        string LimeErrorTitle { get; }

        /// <summary>
        /// A description of the current error situation.
        /// </summary>
        string LimeErrorDescription { get; }

        /// <summary>
        /// Activates the license using the provieded product key.
        /// </summary>
        /// <param name="productKey">The product key to use for activation.</param>
        Task<bool> ActivateLicense(string productKey);

        /// <summary>
        /// Checks the license.
        /// </summary>
        Task CheckLicense();

        /// <summary>
        /// Deactivates the current license.
        /// </summary>
        Task<bool> DeactivateLicense();

        /// <summary>
        /// (Must be wired) A function that shows activation errors.
        /// </summary>
        Func<DependencyObject, bool> ShowActivationError { get; set; }
    }

    /// <summary>
    /// Error types that can be returned by TurboActivate.
    /// </summary>
    public enum LimeError
    {
        /// <summary>
        /// NONE is the default value and means no error; the title and description for it are
        /// empty.
        /// </summary>
        NONE,
        INVALID_KEY,
        BLOCKED,
        NO_ACTIVATIONS_LEFT,
        GENERAL,
        LIME_ERROR,
        OFFLINE,
        ALREADY_ACTIVATED
    }
}
