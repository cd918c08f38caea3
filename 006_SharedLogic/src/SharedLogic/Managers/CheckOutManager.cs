/*
 * Checks out server files for local editing: it marks a file as checked out on the server,
 * downloads it into a per-file folder under the checkout directory, opens it, and records the
 * local copy with CheckedOutFilesManager. CheckOutNodeByIdAsync fetches a node by id and passes it
 * to CheckOutAsync. CheckOutAsync either reopens an existing local copy, replaces an outdated one,
 * or does a fresh checkout through CheckOutFileAsync and DownloadFileAsync. Ids requested before
 * authentication are queued, and OnAuthenticated drains that queue. Failures are logged and shown
 * in warning dialogs rather than thrown to callers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SharedLogic.Classes;
using SharedLogic.Configuration;
using SharedLogic.Enums;
using SharedLogic.Interfaces;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.Utilities;
using UtopiaAPIAccess.Controllers;
using BelsaVan.Classes;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace SharedLogic.Managers
{
	public class CheckOutManager
	{
		private const string CHECK_OUT_FAILED_ERROR_TITLE = "Failed To Check Out File";
		private const string CHECK_OUT_FAILED_ERROR_MESSAGE_TEMPLATE = "An unexpected error occurred while checking out {0}.";
		private const string CHECK_OUT_FAILED_INVALID_NODEID_ERROR_MESSAGE_TEMPLATE = "An unexpected error occurred while checking out node with id {0}.";

		/// <summary>
		/// Holds ids that were requested before the session could check them out; OnAuthenticated
		/// drains it on a background task.
		/// </summary>
		private ConcurrentQueue<string> _nodeFileIdsToCheckOut { get; } = new ConcurrentQueue<string>();
		/// <summary>
		/// Static and set only by OnAuthenticated; this class never sets it back to false, so after
		/// the first authentication, requests go straight through whenever the session reports
		/// itself authenticated.
		/// </summary>
		private static bool _onAuthenticatedHasBeenCalledThisSession = false;
	
		/// <summary>
		/// Stays null until Initialize is called, so Initialize must run before any caller uses
		/// Instance.
		/// </summary>
		public static CheckOutManager Instance { get; private set; }


		/// <summary>
		/// Subscribing here ties the single instance to SessionManager, so SessionManager.Instance
		/// must already exist when Initialize runs.
		/// </summary>
		private CheckOutManager()
		{
			SessionManager.Instance.OnAuthenticated += OnAuthenticated;
		}


		public static void Initialize()
		{
			if (Instance == null)
			{
				Instance = new CheckOutManager();
			}
		}

		/// <summary>
		/// Checks out at once only if the session is authenticated and OnAuthenticated has already
		/// fired; otherwise it parks the id for OnAuthenticated to pick up.
		/// </summary>
		public async Task CheckOutNodeOnAuthentication(string nodeId)
		{
			if (SessionManager.Instance.IsAuthenticated && _onAuthenticatedHasBeenCalledThisSession)
			{
				await CheckOutNodeByIdAsync(nodeId);
			}
			else
			{
				// Only keep last one in queue
				_nodeFileIdsToCheckOut.TryDequeue(out _);
				_nodeFileIdsToCheckOut.Enqueue(nodeId);
			}
		}

		/// <summary>
		/// Navigates to the node, rebuilds it as a NodeModel, has NodeChangesManager track it, then
		/// runs the normal checkout; a null lookup result stops the work quietly.
		/// </summary>
		public async Task CheckOutNodeByIdAsync(string nodeId)
		{
			try
			{
				NavigationManager.Instance.NavigateToNode(nodeId);
				NodeModel model = await GetCheckOutNodeInfoByIdAsync(nodeId);

				if (model != null)
				{
					List<NodeModel> nodesToTrack = new List<NodeModel> { model };
					NodeChangesManager.Instance.TrackModels(nodesToTrack);
					await CheckOutAsync(model);
				}
			}
			catch (Exception e)
			{
				// Any failure here, including the lookup, is reported by node id because no node
				// name is available yet.
				Serilog.Log.Error(e, ErrorMessageTemplates.CHECK_OUT_FILE_ERROR);
				await DialogManager.Instance.DisplayAlertDialogAsync(
					new DisplayDialogRequest()
					{
						Title = CHECK_OUT_FAILED_ERROR_TITLE,
						Message = string.Format(CHECK_OUT_FAILED_INVALID_NODEID_ERROR_MESSAGE_TEMPLATE, nodeId),
						AlertType = AlertTypeEnum.Warning,
						IsModal = true
					});
			}
		}

		/// <summary>
		/// There are three cases. With no local record it does a fresh checkout. If the local
		/// record belongs to a different FileInfo.Id, or the node carries no checkout info, the
		/// user is asked about the old copy. Otherwise the existing local file is reopened and its
		/// record updated with the new process.
		/// </summary>
		public async Task CheckOutAsync(NodeModel node)
		{
			try
			{
				CheckedOutFileInfo checkedOutFileInfo = await CheckedOutFilesManager.Instance.GetCheckedOutFileInfo(node.Id);
				if (checkedOutFileInfo == null)
				{
					await CheckOutFileAsync(node);
				}
				else if (checkedOutFileInfo.Node.FileInfo.Id != node.FileInfo.Id || node.CheckoutInfo == null)
				{
					await HandleOldVersionCheckedOutAsync(node, checkedOutFileInfo);
				}
				else
				{
					Process process = FileOpenUtilities.OpenFile(checkedOutFileInfo.FilePath);
					await CheckedOutFilesManager.Instance.UpdateAsync(checkedOutFileInfo.Node, process);
				}
			}
			catch (UtopiaException e)
			{
				// API errors show their own message; any other exception is logged and shown by
				// node name.
				await DialogManager.Instance.DisplayAlertDialogAsync(
					new DisplayDialogRequest()
					{
						Title = CHECK_OUT_FAILED_ERROR_TITLE,
						Message = e.Message,
						AlertType = AlertTypeEnum.Warning,
						IsModal = true
					});
			}
			catch (Exception e)
			{
				Serilog.Log.Error(e, ErrorMessageTemplates.CHECK_OUT_FILE_ERROR);
				await DialogManager.Instance.DisplayAlertDialogAsync(
					new DisplayDialogRequest()
					{
						Title = CHECK_OUT_FAILED_ERROR_TITLE,
						Message = string.Format(CHECK_OUT_FAILED_ERROR_MESSAGE_TEMPLATE, node.Name),
						AlertType = AlertTypeEnum.Warning,
						IsModal = true
					});
			}
		}

		/// <summary>
		/// Sets the session flag first so new requests bypass the queue, then waits 3000 ms on a
		/// background task before checking out each queued id in order.
		/// </summary>
		private void OnAuthenticated()
		{
			_onAuthenticatedHasBeenCalledThisSession = true;

			Task.Run(
				async () =>
				{
					await Task.Delay(3000);
					while (_nodeFileIdsToCheckOut.TryDequeue(out string nodeId))
					{
						await CheckOutNodeByIdAsync(nodeId);
					}
				});
		}

		/// <summary>
		/// Returns null when the server has no such node. Otherwise it copies the fetched node's
		/// fields into a NodeModel that CheckOutAsync can track and update.
		/// </summary>
		private async Task<NodeModel> GetCheckOutNodeInfoByIdAsync(string nodeId)
		{
			NodeController nodeController = new NodeController();
			Node node = await nodeController.GetAsync(nodeId);

			if (node == null)
			{
				return null;
			}

			NodeModel model = new NodeModel()
			{
				Id = node.Id,
				AccountID = node.AccountID,
				ParentID = node.ParentID,
				Name = node.Name,
				Size = node.Size,
				Permission = node.Permission,
				CreatedBy = node.CreatedBy,
				CreatedByUserID = node.CreatedByUserID,
				CreatedOn = node.CreatedOn,
				ModifiedOn = node.ModifiedOn,
				FileInfo = node.FileInfo,
				SystemType = node.SystemType,
				HasChildren = node.HasChildren,
				NodeProvider = node.NodeProvider,
				ProfileId = node.ProfileId
			};

			model.SetCheckOutInfo(node.CheckoutInfo);

			// Copying the checkout role id onto FileInfo lets CheckOutFileAsync see whether the
			// file is already checked out; a node without FileInfo skips this.
			if (model.FileInfo != null)
			{
				model.FileInfo.CheckedOutByRoleID = model?.CheckoutInfo?.CheckedOutByRoleID;
			}

			return model;
		}

		/// <summary>
		/// Asks the server to mark the file checked out only when nobody holds it yet. It then
		/// downloads it, asking for a password first if the file has one.
		/// </summary>
		private static async Task CheckOutFileAsync(NodeModel node)
		{
			if (node.FileInfo != null && node.FileInfo.CheckedOutByRoleID == null)
			{
				await MarkNodeAsCheckedOutAsync(node);
			}
			if (await new FilePasswordController().HasPasswordAsync(node.Id))
			{
				DisplayDialogResponse response = await FilePasswordManager.Instance.GetFilePasswordFromUserAsync(node);
				// Only Button1 (Ok) continues; cancelling the password dialog leaves no local
				// copy, even if the server mark was already made.
				if (response.Response == ButtonTypeEnum.Button1)
				{
					await DownloadFileAsync(node, response.Text);
				}
			}
			else
			{
				await DownloadFileAsync(node, null);
			}
		}

		/// <summary>
		/// Creates the default folder if it is absent so that the stored setting always points at
		/// an existing directory.
		/// </summary>
		public void SelectDefaultCheckOutFolder()
		{
			if (!Directory.Exists(FileUtilities.DEFAULT_CHECKOUT_FOLDER_PATH))
			{
				Directory.CreateDirectory(FileUtilities.DEFAULT_CHECKOUT_FOLDER_PATH);
			}

			SetCheckOutFolder(FileUtilities.DEFAULT_CHECKOUT_FOLDER_PATH);
		}

		public void ClearCheckOutFolder()
		{
			SetCheckOutFolder(null);
		}

		/// <summary>
		/// Stores the chosen folder only when it differs from the current setting.
		/// </summary>
		public async Task SelectCheckOutFolder()
		{
			IEnumerable<string> filePath = await DialogManager.Instance.DisplayFolderSelectDialogAsync(false);
			string selectedPath = filePath.FirstOrDefault();
			// A cancelled dialog selects nothing and keeps the current folder; ClearCheckOutFolder clears it.
			if (!string.IsNullOrEmpty(selectedPath) && SettingsManager.Instance.CheckOutFolderPath != selectedPath)
			{
				SetCheckOutFolder(selectedPath);
			}
		}

		private void SetCheckOutFolder(string checkOutFolderPath)
		{
			SettingsManager.Instance.CheckOutFolderPath = checkOutFolderPath;
		}

		private static async Task DownloadFileAsync(NodeModel node, string password)
		{
			// An empty or whitespace setting, such as the null written by ClearCheckOutFolder,
			// falls back to CHECKED_OUT_FILES_DIRECTORY.
			string checkOutDirectoryPath = string.IsNullOrWhiteSpace(SettingsManager.Instance.CheckOutFolderPath) ? FileUtilities.CHECKED_OUT_FILES_DIRECTORY : SettingsManager.Instance.CheckOutFolderPath;
			// Each file gets its own folder named from the file id and trimmed base name. For
			// example, with folder C:\Out, FileInfo.Id 42 and name "Plan.docx", the path is
			// C:\Out\42.Plan\Plan.docx behind the platform prefix.
			string checkedOutFilePath = PlatformSpecificManagerProvider<IFileManager>.Instance.DISABLE_STRING_PARSE_PREFIX + Path.Combine(checkOutDirectoryPath, $"{node.FileInfo.Id}.{Path.GetFileNameWithoutExtension(node.Name).Trim()}", Path.GetFileName(node.Name));
			Directory.CreateDirectory(Path.GetDirectoryName(checkedOutFilePath));
			// The download opens the target with FileMode.CreateNew, which fails on an existing
			// file, so a stale copy at this path is removed first.
			File.Delete(checkedOutFilePath);
			await FileDownloadManager.Instance.DownloadToPathAsync(node, checkedOutFilePath, password);
			// Download failures are reported but not thrown, so the file's existence is the only
			// sign that the download worked.
			if (File.Exists(checkedOutFilePath))
			{
				Process process = FileOpenUtilities.OpenFile(checkedOutFilePath);
				await CheckedOutFilesManager.Instance.AddAsync(node, checkedOutFilePath, process);
			}
		}

		/// <summary>
		/// Node.Id must parse as a long; otherwise the FormatException reaches the general catch in
		/// CheckOutAsync.
		/// </summary>
		private static async Task MarkNodeAsCheckedOutAsync(NodeModel node)
		{
			FileCheckInOutController fileCheckInOutController = new FileCheckInOutController();
			await fileCheckInOutController.CheckInOutOperationAsync(
				new FileCheckInOutOperation()
				{
					NodeID = long.Parse(node.Id),
					Operation = CheckInOutOperationEnum.CheckOut
				});

			NodeController nodeController = new NodeController();
			// The node is fetched again so that the model carries the checkout info the server now
			// holds.
			Node updatedNode = await nodeController.GetAsync(node.Id);
			node.SetCheckOutInfo(updatedNode.CheckoutInfo);
		}

		/// <summary>
		/// The Yes answer moves the existing copy to a folder the user picks before checking out
		/// again, and cancelling that folder choice does nothing. The No answer drops the local
		/// record and checks out straight away.
		/// </summary>
		private static async Task HandleOldVersionCheckedOutAsync(NodeModel node, CheckedOutFileInfo checkedOutFileInfo)
		{
			DisplayDialogRequest request = new DisplayDialogRequest()
			{
				Title = "Existing Local Copy",
				Message = $"You have an existing, local copy of {node.Name}. Checking out the current version will delete the existing copy. Would you like to save the existing copy elsewhere, before checking out the current version?",
				AlertType = AlertTypeEnum.Warning,
				Button1 = new ButtonItem()
				{
					Title = "Yes",
					Visible = true,
					Type = ButtonTypeEnum.Button1
				},
				Button2 = new ButtonItem()
				{
					Title = "No",
					Visible = true,
					IsCancel = true,
					Type = ButtonTypeEnum.Button2
				},
				IsModal = true
			};

			DisplayDialogResponse dialogResponse = await DialogManager.Instance.DisplayAlertDialogAsync(request);

			if (dialogResponse.Response == ButtonTypeEnum.Button1)
			{
				IEnumerable<string> userDesiredDirectory = await DialogManager.Instance.DisplayFolderSelectDialogAsync(false);
				string userDesiredDirectoryFirst = userDesiredDirectory.SingleOrDefault();

				if (!string.IsNullOrEmpty(userDesiredDirectoryFirst))
				{
					// Keeps the plain file name but lets GetUniqueFilename avoid clashing with
					// files already in the chosen folder.
					string desiredFilePath = System.IO.Path.Combine(userDesiredDirectoryFirst, FileUtilities.GetUniqueFilename(Path.GetFileName(node.Name), userDesiredDirectoryFirst));
					File.Move(checkedOutFileInfo.FilePath, desiredFilePath);
					await CheckedOutFilesManager.Instance.RemoveAsync(node);
					await CheckOutFileAsync(node);
				}
			}
			else
			{
				await CheckedOutFilesManager.Instance.RemoveAsync(node);
				await CheckOutFileAsync(node);
			}
		}
	}
}
