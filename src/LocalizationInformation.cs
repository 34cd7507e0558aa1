/*
 * Loads the localization package as a coroutine step. callAsync clears both flags, asks
 * PlayerDatabase for the package and waits until the callback sets
 * localization_package_is_downloaded. It then marks itself done, sets loading_is_complete and
 * applies the device language. If the request fails and a package was downloaded before, the
 * callback switches to offline data and lets loading go on. If no package was ever downloaded, it
 * requests a restart and never sets the flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public static class LocalizationInformation
{
	[Serializable]
	public class LocalizationPackage
	{
		public ObscuredInt version;
		public String Russian;

		public LocalizationPackage()
		{
		}
	}

	public class LoadLocalizationData : ALTARIOAsyncOperation
	{
		public override IEnumerator callAsync(params System.Object[] arguments)
		{
			// The flags are cleared first, so WaitUntil cannot pass on a value left over from an
			// earlier load.
			LocalizationInformation.localization_package_is_downloaded = (ObscuredBool)false;
			LocalizationInformation.loading_is_complete = (ObscuredBool)false;

			this.progress = (ObscuredFloat)0.0f;
			// Yielding once lets a frame pass with progress at zero before the request is made.
			yield return(null);

			PlayerDatabase.fetchLocalizationPackage(this.processLocalizationPackageCallback);
			// WaitUntil checks the flag once per frame. On the restart path the flag stays false,
			// so the coroutine waits here.
			yield return(new WaitUntil(() => (bool)LocalizationInformation.localization_package_is_downloaded));
			this.progress = (ObscuredFloat)1.0f;
			this.is_done = (ObscuredBool)true;
			LocalizationInformation.loading_is_complete = (ObscuredBool)true;
			// The second setLanguage call reads the stored definitions (Localizer.setLanguage).
			Localizer.setLanguage(DeviceData.language_setting);
		}

		/*
		 * Begin callback functions
		 */
		protected void processLocalizationPackageCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, LocalizationInformation.LocalizationPackage localization_package)
		{
			if(errors.Length != 0)
			{
				ObscuredString error_message = PlayerDatabaseUtils.getConcatenatedErrors(errors);
				// The stored preference decides between falling back to offline game data and
				// treating the error as fatal.
				if(ObscuredPrefs.GetBool("has_downloaded_localization_package"))
				{
					DeviceData.should_use_offline_game_data = (ObscuredBool)true;
				}
				else
				{
					GameManager.game_restart_is_required = (ObscuredBool)true;
					GameManager.createErrorMessageUI(error_message, GameManager.shutDownGameFromError);
					// Returning here skips setting the downloaded flag.
					return;
				}
			}
			else
			{
				ObscuredString action_message = PlayerDatabaseUtils.getConcatenatedActions(actions);
			}

			LocalizationInformation.localization_package_is_downloaded = (ObscuredBool)true;
			return;
		}
	}

	/// <summary>
	/// A single shared instance, run by whatever drives ALTARIOAsyncOperation steps.
	/// </summary>
	public static LoadLocalizationData loadLocalizationData = new LoadLocalizationData();

	public static ObscuredBool localization_package_is_downloaded	= false;

	public static ObscuredBool loading_is_complete 					= false;
}
