/*
 * Observable upload progress for one node: bytes processed against total size, plus the upload
 * identifier and node ID. Each of these raises PropertyChanged only when its value actually
 * changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace SharedLogic.Classes
{
	public class NodeFileStatusModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		private long _bytesProcessed;
		private long _sizeInBytes;
		private string _uploadIdentifier;
		private string _nodeID;

		[JsonProperty("bytesProcessed")]
		public long BytesProcessed { 
			get => _bytesProcessed;
			set
			{
				if(value != _bytesProcessed)
				{
					_bytesProcessed = value;
					OnPropertyChanged();
				}
			}
		}
		[JsonProperty("sizeInBytes")]
		public long SizeInBytes {
			get => _sizeInBytes;
			set
			{
				if (value != _sizeInBytes)
				{
					_sizeInBytes = value;
					OnPropertyChanged();
				}
			}
		}
		[JsonProperty("uploadIdentifier")]
		public string UploadIdentifier {
			get => _uploadIdentifier;
			set
			{
				if (value != _uploadIdentifier)
				{
					_uploadIdentifier = value;
					OnPropertyChanged();
				}
			}
		}
		/// <summary>
		/// Plain property, so setting it raises no PropertyChanged. Without a JsonProperty
		/// attribute it serializes under its own name.
		/// </summary>
		public bool CancelRequested { get; set; }

		[JsonProperty("nodeID")]
		public string NodeID { 
			get => _nodeID;
			set
			{
				if (value != _nodeID)
				{
					_nodeID = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// CallerMemberName fills in the calling setter's property name, for example
		/// BytesProcessed.
		/// </summary>
		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
