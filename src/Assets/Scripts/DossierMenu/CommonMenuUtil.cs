using UnityEngine;
using Assets.Scripts.Pacing;

namespace Assets.Scripts.DossierMenu
{
	/// Static utilities for common behaviors across multiple menus.
	public class CommonMenuUtil
	{
		#region Logging

		/// log4net Logger for this class.
		protected static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(CommonMenuUtil));
		#endregion

		/// Static utility that applications call to exit demo
		/// application and return to the launcher.
		///
		/// Called from OnClick() handlers on exit buttons within the UI.
		public static bool ReturnToLauncher()
		{
			logger.InfoFormat("ReturnToLauncher");
			// Always returns true after asking the scene manager to exit.
			SceneManager.Instance.Exit();
			
			return true;
		}

    /// \returns false to indicate that the input has been consumed, and does not need to fall through to a higher level input mapping.
    public static bool Back()
    {
      // Mark the back input as handled.
      KTInputManager.Instance.HandleCancel();

      // HandleCancel runs first, so the cancel is marked handled before the input is reported as
      // consumed.
      return false;
    }
	}
}
