/*
 * Wraps the TurboActivate library in a lazily created singleton that checks, activates and
 * deactivates a product license. It mirrors each result into one shared LimeLicenseInformation
 * object. CheckLicense runs the library's activation and genuineness queries on a worker thread
 * and copies the license's feature values in through ProcessLicenseFields. It then sets the
 * license state, which LimeLicenseInformation forwards to the settings provider. ActivateLicense
 * and DeactivateLicense first wait on the event held by a running CheckLicense, then call the
 * library and run CheckLicense again to refresh the state. Library exceptions become a LimeError
 * code and a localized description in HandleTurboActivateException, and the title and description
 * properties read that code back for dialogs.
 */
using log4net;

using Localization;

using Resources;

using Settings;
using Settings.Interfaces;

using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Utilities.Enums;
using Utilities.Formatting;

using wyDay.TurboActivate;

namespace LimeLM
{
    /// <summary>
    /// The Lime license manager provider.
    /// </summary>
    public class LimeLMProvider : ILimeLMProvider
    {
        #region private members
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The TurboActivate instance.
        /// </summary>
        private static TurboActivate m_TurboActivate;

        /// <summary>
        /// Singleton built on the first read of Instance; it stays null if the constructor throws a
        /// TurboActivateException.
        /// </summary>
        private static LimeLMProvider m_LimeLM = null;

        /// <summary>
        /// Event that exists only while CheckLicense runs, so activation and deactivation can wait
        /// for a check in progress to finish.
        /// </summary>
        private ManualResetEvent m_Waithandle;
        #endregion private members

        /// <summary>
        /// The license information.
        /// </summary>
        public LimeLicenseInformation LicenseInformation { get; private set; }

        /// <summary>
        /// A <see cref="ValidationRule"/> which validates the format of a product key.
        /// </summary>
        public ValidationRule ProductKeyValidation
        {
            get
            {
                // A new rule object is returned on every read.
                return new ProductKeyValidationRule();
            }
        }

        /// <summary>
        /// (Must be wired) A function that shows activation errors.
        /// </summary>
        public Func<string, string, bool> ShowActivationError { get; set; }

        #region singleton
        /// <summary>
        /// Built lazily without a lock. If construction throws a TurboActivateException, the error
        /// is logged, the shared license state is set to unlicensed and null is returned, so the
        /// next read tries construction again.
        /// </summary>
        public static ILimeLMProvider Instance
        {
            get
            {
                if (m_LimeLM == null)
                {
                    try
                    {
                        m_LimeLM = new LimeLMProvider();
                    }
                    catch (TurboActivateException e)
                    {
                        m_Logger.Error("TAException in Constructor: " + e.Message);
                        SettingProvider.Instance.LicenseState = LicenseState.unlicensed;
                    }
                }
                return m_LimeLM;
            }
        }
        /// <summary>
        /// Explicit interface implementation, a separate auto-property from the public
        /// ShowActivationError of a different delegate type; code holding an ILimeLMProvider reads
        /// and sets this one.
        /// </summary>
        Func<DependencyObject, bool> ILimeLMProvider.ShowActivationError { get; set; }
        #endregion singleton

        #region error handling
        /// <summary>
        /// A title for error dialogs.
        /// </summary>
        public string LimeErrorTitle
        {
            get
            {
                // Maps the last error to a dialog title: four errors share the generic activation
                // title, and NONE or any other value gives an empty string.
                switch (LicenseInformation.Error)
                {
                    case LimeError.INVALID_KEY:
                        return Zalderen.LicenseInvalidKey;
                    case LimeError.GENERAL:
                        return Zalderen.LicenseGeneralError;
                    case LimeError.OFFLINE:
                        return Zalderen.LicenseOfflineError;
                    case LimeError.BLOCKED:
                    case LimeError.NO_ACTIVATIONS_LEFT:
                    case LimeError.LIME_ERROR:
                    case LimeError.ALREADY_ACTIVATED:
                        return Zalderen.LicenseActivationError;
                    case LimeError.NONE:
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// A description of the current error situation.
        /// </summary>
        public string LimeErrorDescription
        {
            get
            {
                switch (LicenseInformation.Error)
                {
                    case LimeError.INVALID_KEY:
                        return Zalderen.LicenseErrorInvalidKey;
                    case LimeError.BLOCKED:
                        return Zalderen.LicenseErrorBlocked;
                    case LimeError.NO_ACTIVATIONS_LEFT:
                        return Zalderen.LicenseErrorNoActivationsLeft;
                    case LimeError.GENERAL:
                        return Zalderen.LicenseErrorGeneral;
                    case LimeError.LIME_ERROR:
                        // For LIME_ERROR the text is the description stored by
                        // HandleTurboActivateException, read through the singleton's license
                        // information rather than this instance's.
                        return Instance.LicenseInformation.LimeErrorDescription;
                    case LimeError.OFFLINE:
                        return Zalderen.LicenseErrorOffline;
                    case LimeError.ALREADY_ACTIVATED:
                        return Zalderen.LimeErrorAlreadyActivated;
                    case LimeError.NONE:
                    default:
                        return string.Empty;
                }
            }
        }
        #endregion error handling

        /// <summary>
        /// Starts with unlicensed license information and creates a library instance for the
        /// configured product id; the library field is static, so each new provider replaces the
        /// instance every provider uses.
        /// </summary>
        public LimeLMProvider()
        {
            LicenseInformation = new LimeLicenseInformation();
            m_TurboActivate = new TurboActivate(Constants.LIMELM_GUID, null);
            // Uses OR to add TLS 1.1 and 1.2 to the process-wide protocol set, keeping whatever
            // protocols were already enabled.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Checks the license.
        /// </summary>
        public async Task CheckLicense()
        {
            // Fresh unsignaled event; ActivateLicense and DeactivateLicense block on it until the
            // finally block sets it.
            m_Waithandle = new ManualResetEvent(false);
            m_Waithandle.Reset();

            try
            {
                bool licenseActivated = false;
                var isGenuine = IsGenuineResult.NotGenuine;
                // The blocking library calls run on a worker thread. The state becomes trial as
                // soon as IsActivated is true, before genuineness is known.
                await Task.Run(() =>
                              {
                                  licenseActivated = m_TurboActivate.IsActivated();
                                  if (licenseActivated)
                                  {
                                      LicenseInformation.LicenseState = LicenseState.trial;
                                  }
                                  isGenuine = m_TurboActivate.IsGenuine();
                              });
                // Genuine means the library answered Genuine or GenuineFeaturesChanged, or it
                // could not reach the server while the machine is activated. Example: activated
                // with InternetError gives genuine true and online false; NotGenuineInVM gives
                // false.
                bool genuine = (isGenuine.In(IsGenuineResult.Genuine, IsGenuineResult.GenuineFeaturesChanged)) || (isGenuine == IsGenuineResult.InternetError && licenseActivated);
                bool online = isGenuine != IsGenuineResult.InternetError;
                m_Logger.Info((online ? "Online" : "Offline") + " and " + (!genuine ? " not" : "") + " genuine");

                // The unlicensed state that ProcessLicenseFields may set is replaced by the
                // assignment from genuine a few lines below.
                ProcessLicenseFields();

                // An activated machine that fails the genuineness check is reported as BLOCKED
                // with the revoked-key text.
                if (licenseActivated && !genuine)
                {
                    LicenseInformation.Error = LimeError.BLOCKED;
                    LicenseInformation.LimeErrorDescription = Zalderen.LimeErrorRevoked;
                }
                LicenseInformation.LicenseState = genuine ? LicenseState.trial : LicenseState.unlicensed;
            }
            catch (TurboActivateException taex)
            {
                m_Logger.Error("TAException in CheckLicense: " + taex.Message);
                HandleTurboActivateException(taex);
                LicenseInformation.LicenseState = LicenseState.unlicensed;
            }
            finally
            {
                // Signals any waiters, then clears the field so later activation calls see no
                // check in progress.
                m_Waithandle.Set();
                m_Waithandle = null;
            }
        }

        /// <summary>
        /// Handles the results of the licensing process and fills all properties of the license.
        /// </summary>
        private void ProcessLicenseFields()
        {
            // Each library read is guarded on its own, so one missing feature leaves the others
            // filled. Failures give defaults: null key, empty strings, type id -1 and one seat.
            try
            {
                LicenseInformation.ProductKey = m_TurboActivate.GetPKey();
            }
            catch
            {
                LicenseInformation.ProductKey = null;
            }
            try
            {
                LicenseInformation.Email = m_TurboActivate.GetFeatureValue("Email");
            }
            catch
            {
                LicenseInformation.Email = string.Empty;
            }
            try
            {
                LicenseInformation.FirstName = m_TurboActivate.GetFeatureValue("FirstName");
            }
            catch
            {
                LicenseInformation.FirstName = string.Empty;
            }
            try
            {
                LicenseInformation.LastName = m_TurboActivate.GetFeatureValue("LastName");
            }
            catch
            {
                LicenseInformation.LastName = string.Empty;
            }
            try
            {
                // Convert.ToInt32 throws on non-numeric text, which leads to -1, while a null
                // feature value converts to 0.
                LicenseInformation.LicenseTypeId = Convert.ToInt32(m_TurboActivate.GetFeatureValue("LicenseTypeId"));
            }
            catch
            {
                LicenseInformation.LicenseTypeId = -1;
            }
            try
            {
                LicenseInformation.LicenseTypeDescription = m_TurboActivate.GetFeatureValue("LicenseTypeDescription");
            }
            catch
            {
                LicenseInformation.LicenseTypeDescription = string.Empty;
            }
            try
            {
                LicenseInformation.Seats = Convert.ToInt32(m_TurboActivate.GetFeatureValue("Seats"));
            }
            catch
            {
                LicenseInformation.Seats = 1;
            }
            try
            {
                LicenseInformation.UserMessage = m_TurboActivate.GetFeatureValue("UserMessage");
            }
            catch
            {
                LicenseInformation.UserMessage = string.Empty;
            }

            //No License type id => no license
            if (LicenseInformation.LicenseTypeId == -1)
            {
                // -1 only comes from the catch above, when the type id could not be read or
                // parsed.
                LicenseInformation.LicenseState = LicenseState.unlicensed;
            }

            m_Logger.Info("License email " + LicenseInformation.Email);
        }

        /// <summary>
        /// Converts exceptions from TurboActivate into a LimeError value.
        /// </summary>
        /// <param name="taex">The exception to be handled.</param>
        private void HandleTurboActivateException(TurboActivateException taex)
        {
            // Starts at LIME_ERROR; the checks below narrow it first by exception type, then by
            // exact message text.
            LicenseInformation.Error = LimeError.LIME_ERROR;

            if (taex is InternetTimeoutException)
            {
                LicenseInformation.Error = LimeError.OFFLINE;
                LicenseInformation.LimeErrorDescription = Zalderen.LimeErrorOffline;
            }
            else if (taex is InvalidProductKeyException)
            {
                LicenseInformation.Error = LimeError.INVALID_KEY;
                LicenseInformation.LimeErrorDescription = Zalderen.LimeErrorInvalidKey;
            }
            else if (taex is PkeyMaxUsedException)
            {
                LicenseInformation.Error = LimeError.NO_ACTIVATIONS_LEFT;
                LicenseInformation.LimeErrorDescription = Zalderen.LimeErrorMaxActivations;
            }
            else if (taex is PkeyRevokedException)
            {
                LicenseInformation.Error = LimeError.BLOCKED;
                LicenseInformation.LimeErrorDescription = Zalderen.LimeErrorRevoked;
            }
            else if (taex is AlreadyActivatedException)
            {
                LicenseInformation.Error = LimeError.ALREADY_ACTIVATED;
                LicenseInformation.LimeErrorDescription = Zalderen.LimeErrorAlreadyActivated;
            }
            else if (taex.Message == "Connection to the servers failed.")
            {
                LicenseInformation.Error = LimeError.OFFLINE;
                LicenseInformation.LimeErrorDescription = Zalderen.LimeErrorOffline;
            }
            else if (taex.Message == "ExtendTrial general failure.")
            {
                LicenseInformation.Error = LimeError.INVALID_KEY;
                LicenseInformation.LimeErrorDescription = Zalderen.LimeErrorInvalidKey;
            }
            else
            {
                // Unmatched messages are shown as they are, except that the library name is
                // swapped for another name and the data-file name altered by that swap is
                // restored.
                LicenseInformation.LimeErrorDescription = taex.Message.Replace("TurboActivate", "Hedge").Replace("Hedge.dat", "TurboActivate.dat");
            }
        }

        /// <summary>
        /// Activates the license using the provieded product key.
        /// </summary>
        /// <param name="productKey">The product key to use for activation.</param>
        public async Task<bool> ActivateLicense(string productKey)
        {
            // A null or empty key returns false without calling the library or clearing the
            // previous error.
            if (!String.IsNullOrEmpty(productKey))
            {
                if (m_Waithandle != null)
                {
                    // Waits on a worker thread for a running CheckLicense, so the calling thread
                    // is not blocked.
                    await Task.Run(() => m_Waithandle.WaitOne());
                }

                LicenseInformation.Error = LimeError.NONE;
                return await Task.Run(async () =>
                    {
                        try
                        {
                            // The key is checked and saved system-wide; only a true result leads
                            // to activation, otherwise false is returned with Error left at NONE.
                            if (m_TurboActivate.CheckAndSavePKey(productKey, TA_Flags.TA_SYSTEM))
                            {
                                m_Logger.Info("Activating License");
                                // The machine name, cut to at most 255 characters, is passed to
                                // Activate.
                                m_TurboActivate.Activate(StringFormatting.Truncate(Environment.MachineName, 255));
                                await CheckLicense();
                                if (LicenseInformation.LicenseState == LicenseState.trial)
                                {
                                    m_Logger.Info("License activated");
                                }

                                // True means Activate did not throw, even if the refreshed state
                                // is not trial; the outcome is in LicenseInformation.
                                return true;
                            }
                        }
                        catch (TurboActivateException taex)
                        {
                            HandleTurboActivateException(taex);
                            m_Logger.Error("TAException in ActivateLicense: " + taex.Message);
                        }

                        return false;
                    });
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Deactivates the current license.
        /// </summary>
        public async Task<bool> DeactivateLicense()
        {
            if (m_Waithandle != null)
            {
                await Task.Run(() => m_Waithandle.WaitOne());
            }

            LicenseInformation.Error = LimeError.NONE;
            return await Task.Run(async () =>
                  {
                      try
                      {
                          // Any TurboActivateException from Deactivate or from the refresh is
                          // mapped to an error and yields false.
                          m_TurboActivate.Deactivate(false);
                          await CheckLicense();
                          if (LicenseInformation.LicenseState == LicenseState.unlicensed)
                          {
                              m_Logger.Info("Deactivated license");
                          }

                          return true;
                      }
                      catch (TurboActivateException taex)
                      {
                          HandleTurboActivateException(taex);
                          m_Logger.Error("TAException in DactivateLicense: " + taex.Message);
                      }

                      return false;
                  });
        }

        /// <summary>
        /// Checks if a product key is valid without activating.
        /// </summary>
        /// <param name="productKey">The product key to check.</param>
        /// <returns><c>true</c>, if the product key is valid, <c>false</c> otherwise.</returns>
        public bool IsProductKeyValid(string productKey)
        {
            try
            {
                // Uses the same call as activation, so a valid key is also saved; any exception,
                // not only library ones, gives false.
                return m_TurboActivate.CheckAndSavePKey(productKey, TA_Flags.TA_SYSTEM);
            }
            catch
            {
                return false;
            }
        }
    }
}
