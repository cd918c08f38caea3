/*
 * Persisted client settings: credentials, folder paths, delays, UI options and the checked-out
 * file list. Defaults come from the constants, the initializers and the constructor.
 */
using System.Collections.Generic;

namespace SharedLogic.Classes
{
	public class Settings
	{
		public Settings()
		{
			// Starts as an empty list, so a fresh settings object has no checked-out files rather
			// than null.
			CheckedOutFileInfo = new List<Classes.CheckedOutFileInfo>();
		}
		private const int FILE_RELEASED_DELAY_IN_SECONDS = 4;
		private const int WATCH_FOLDER_DELAY_IN_SECONDS = 0;
		private const bool AUTO_CHECKIN_DEFAULT = false;
		private const bool DISABLE_GPU_RENDERING = false;
		private const bool VALIDATED_ZENVIVO_REBRANDED_ADD_ONS = false;

		public string ClientApplicationID { get; set; }
		public bool AutoCheckIn { get; set; }
		public string ClientApplicationSecret { get; set; }
		public IEnumerable<Classes.CheckedOutFileInfo> CheckedOutFileInfo { get; set; }
		public string MainWindowPlacement { get; set; } = string.Empty;
		public string WatchFolderPath { get; set; }
		public string CheckOutFolderPath { get; set; }
		/// <summary>
		/// Defaults to 4 seconds. The watch-folder delay defaults to 0, zoom to 1, and
		/// DisableGPURendering to false.
		/// </summary>
		public uint CheckInDelaySeconds { get; set; } = FILE_RELEASED_DELAY_IN_SECONDS;
		public uint WatchFolderDelaySeconds { get; set; } = WATCH_FOLDER_DELAY_IN_SECONDS;
		public string SkippedVersion { get; set; }
		public double Zoom { get; set; } = 1;
		public string LastClearedCacheVersion { get; set; }
		public bool DisableGPURendering { get; set; } = DISABLE_GPU_RENDERING;
		public string LastClearCacheVersion { get; set; }
		public bool CopiedLegacySettings { get; set; }
		public bool ValidatedZenvivoRebrandedAddOns{ get; set; } = VALIDATED_ZENVIVO_REBRANDED_ADD_ONS;
	}
}
