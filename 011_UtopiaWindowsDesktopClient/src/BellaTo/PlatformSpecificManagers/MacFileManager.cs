using System;
using System.IO;

namespace BellaTo.PlatformSpecificManagers {
	public class MacFileManager : SharedLogic.Interfaces.IFileManager {
			
		MacFileManager ()
		{
		}
		
		static MacFileManager _instance = null;

		public static MacFileManager Instance {
			get {
				if (_instance == null)
				{
					_instance = new MacFileManager();
				}
				return _instance;
			}
		}
		
		#region IFileManager implementation
		
		public string DISABLE_STRING_PARSE_PREFIX {
			get {
                return "";
            }
		}
		
		public bool IsWatchableFileOnPlatform(string filePath){
            return Path.GetFileName(filePath).StartsWith("~") == false;
		}
		
		#endregion
	}
}
