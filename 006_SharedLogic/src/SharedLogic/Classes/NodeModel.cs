/*
 * Extends Node with observable state: an in-progress flag and a file status. Changes to the file
 * status's own properties are re-raised on the node itself.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using BelsaVan.Classes;

namespace SharedLogic.Classes
{
	public class NodeModel : Node, INotifyPropertyChanged
	{
		private bool _operationInProgress;
		private NodeFileStatusModel _fileStatus;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged with the name SetCheckOutInfo rather than a property name, so
		/// listeners have to match that string.
		/// </summary>
		public void SetCheckOutInfo(CheckoutInfo checkOutInfo)
		{
			CheckoutInfo = checkOutInfo;
			OnPropertyChanged(nameof(SetCheckOutInfo));
		}

		[JsonProperty("operationInProgress")]
		public bool OperationInProgress
		{
			get => _operationInProgress;
			set
			{
				if (value != _operationInProgress)
				{
					_operationInProgress = value;
					OnPropertyChanged();
				}
			}
		}

		[JsonProperty("fileStatus")]
		public NodeFileStatusModel FileStatus
		{
			get => _fileStatus;
			set
			{
				// Unhooks the old status before hooking the new one. This way only the current
				// status forwards changes, and a replaced one stays unsubscribed.
				if (value != _fileStatus)
				{
					if (_fileStatus != null)
					{
						_fileStatus.PropertyChanged -= OnFileStatusPropertyChanged;
					}

					_fileStatus = value;

					if (_fileStatus != null)
					{
						_fileStatus.PropertyChanged += OnFileStatusPropertyChanged;
					}

					OnPropertyChanged();
				}
			}
		}

		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Forwards any file status change as one event named OnFileStatusPropertyChanged, dropping
		/// the inner property name.
		/// </summary>
		private void OnFileStatusPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(OnFileStatusPropertyChanged));
		}
	}
}
