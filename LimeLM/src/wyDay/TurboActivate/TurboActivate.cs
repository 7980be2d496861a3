/*
 * Declares the TurboActivate result and flag enums, the trial callback delegate, and the base
 * exception that LimeLMProvider catches.
 */
#pragma warning disable 1591

using System;
using System.Windows;

namespace wyDay.TurboActivate
{
	/*********** Enums ***********/
	public enum IsGenuineResult {Genuine, GenuineFeaturesChanged, NotGenuine, NotGenuineInVM, InternetError}
	public enum TA_TrialStatus : uint {TA_CB_EXPIRED = 0, TA_CB_EXPIRED_FRAUD = 1}
	/// <summary>
	/// The values are distinct bits so they can be combined; 8 is not used.
	/// </summary>
	[Flags]
	public enum TA_Flags : uint {TA_SYSTEM = 1, TA_USER = 2, TA_DISALLOW_VM = 4, TA_UNVERIFIED_TRIAL = 16, TA_VERIFIED_TRIAL = 32}

	[Flags]
	public enum TA_DateCheckFlags : uint {TA_HAS_NOT_EXPIRED = 0x00000001}

	//callback related
	public delegate void TrialCallbackHandler(object sender, StatusArgs e);

	/********* Exceptions ********/
	public class TurboActivateException : Exception
	{
		/// <summary>
		/// Carries only a message, which HandleTurboActivateException compares as exact text for
		/// some cases.
		/// </summary>
		public TurboActivateException(string message) : base(message)
		{}  
	}
}

#pragma warning restore 1591
