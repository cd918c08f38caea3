/*
 * Tracks one checked-out file: its path, when it was checked out and modified, and whether it was
 * released.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json;

namespace SharedLogic.Classes
{
	public class CheckedOutFileInfo
	{
		public DateTime CheckedOutOn { get; set; }
		public string FilePath { get; set; }
		public DateTime? FileReleasedTime { get; set; }
		public bool IsReleased { get; set; }
		public DateTime LastModified { get; set; }
		public DateTime LastModifiedForNotification { get; set; }	
		public NodeModel Node { get; set; }

		[JsonIgnore]
		public Process FileEditingProcess { get; set; }
		
		/// <summary>
		/// True only after release, when the file changed since checkout and since the last
		/// notification. For example, checked out 10:00, modified 10:05, last notified 10:00 gives
		/// true.
		/// </summary>
		public bool ShouldSendNotification
		{
			get => IsReleased && LastModified != CheckedOutOn && LastModified != LastModifiedForNotification;
		}
	}
}
