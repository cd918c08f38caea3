/*
 * Downloads server content to local disk. The three single-file entry points differ only in how
 * the target path is chosen: a unique name in a given folder, an exact path, or a folder the user
 * picks. Each wraps DownloadToFilePathAsync between SetOperationInProgress true and false, and the
 * false call sits in a finally block. Zip downloads of several node ids and saving system log text
 * to a user-chosen folder follow the same dialog-on-failure pattern. For NodeModel instances,
 * progress is published through FileStatus while bytes are copied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SharedLogic.Classes;
using SharedLogic.Configuration;
using SharedLogic.Enums;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.Utilities;
using UtopiaAPIAccess.Controllers;
using BelsaVan.Classes;
using BelsaVan.Utilities;

namespace SharedLogic.Managers
{
	public class FileDownloadManager
	{
		private const string FILE_DOWNLOAD_FAILED_ALERT_TITLE = "File Download Failed";
		private const string FILE_DOWNLOAD_FAILED_ALERT_MESSAGE_TEMPLATE = "{0} could not be downloaded.";

		private const string SYSTEM_LOGS_FILE_NAME = "SystemLogs.txt";

		private const string ZIP_FILE_DOWNLOAD_FAILED_ALERT_TITLE = "Zip File Download Failed";
		private const string ZIP_FILE_DOWNLOAD_FAILED_ALERT_MESSAGE_TEMPLATE = "Your files could not be downloaded.";
		private const string ZIP_FILE_FILENAME = "ZenvivoDownloads.zip";

		/// <summary>
		/// Created lazily on first use of Instance.
		/// </summary>
		private static FileDownloadManager _instance;

		public static FileDownloadManager Instance => _instance ?? (_instance = new FileDownloadManager());

		private FileDownloadManager()
		{
		}

		/// <summary>
		/// Returns the generated path even when the download failed, because
		/// DownloadToFilePathAsync reports errors itself instead of throwing.
		/// </summary>
		public async Task<string> DownloadToDirectoryAsync(Node node, string directoryPath, string password = null, long? fileVersionID = null)
		{
			try
			{
				SetOperationInProgress(node, true);

				string filePath = GenerateFilePath(node.Name, directoryPath);

				await DownloadToFilePathAsync(node, password, fileVersionID, filePath);

				return filePath;
			}
			finally
			{
				SetOperationInProgress(node, false);
			}
		}

		/// <summary>
		/// Writes to exactly filePath; CheckOutManager deletes any existing file first, since an
		/// existing file makes the CreateNew open fail.
		/// </summary>
		public async Task<string> DownloadToPathAsync(Node node, string filePath, string password = null, long? fileVersionID = null)
		{
			try
			{
				SetOperationInProgress(node, true);

				await DownloadToFilePathAsync(node, password, fileVersionID, filePath);

				return filePath;
			}
			finally
			{
				SetOperationInProgress(node, false);
			}
		}

		/// <summary>
		/// Returns null without downloading when the user cancels the folder dialog; the
		/// in-progress flag is still set and cleared around the prompt.
		/// </summary>
		public async Task<string> DownloadAsync(NodeModel node, string password = null, long? fileVersionID = null)
		{
			try
			{
				SetOperationInProgress(node, true);

				string filePath = await GetUserSelectedFilePathAsync(node.Name);

				if (!string.IsNullOrEmpty(filePath))
				{
					await DownloadToFilePathAsync(node, password, fileVersionID, filePath);
				}

				return filePath;
			}
			finally
			{
				SetOperationInProgress(node, false);
			}
		}

		/// <summary>
		/// Returns null if no folder is picked. The archive gets a unique name in that folder, and
		/// its full path is returned whether or not the copy succeeded.
		/// </summary>
		public async Task<string> DownloadZipAsync(IEnumerable<string> nodeIDs)
		{
			IEnumerable<string> userDesiredDirectory = await DialogManager.Instance.DisplayFolderSelectDialogAsync(false);
			string userDesiredDirectoryFirst = userDesiredDirectory.FirstOrDefault();
			if (string.IsNullOrEmpty(userDesiredDirectoryFirst))
			{
				return null;
			}

			string uniqueFilename = FileUtilities.GetUniqueFilename(ZIP_FILE_FILENAME, userDesiredDirectoryFirst);
			string filePath = Path.GetFullPath(Path.Combine(userDesiredDirectoryFirst, uniqueFilename));

			await DownloadZipToFilePathAsync(nodeIDs, filePath);

			return filePath;
		}

		/// <summary>
		/// Returns null on a cancelled folder dialog; otherwise it writes the whole text in one
		/// call to a generated path in the chosen folder.
		/// </summary>
		public async Task<string> DownloadSystemLogs(string systemLogsContent)
		{
			string filePath = await GetUserSelectedFilePathAsync(SYSTEM_LOGS_FILE_NAME);
			if (string.IsNullOrEmpty(filePath))
			{
				return filePath;
			}
			using (StreamWriter systemLogsFileWriter = File.CreateText(filePath))
			{
				await systemLogsFileWriter.WriteAsync(systemLogsContent);
			}
			return filePath;
		}

		/// <summary>
		/// Failures are shown in a dialog and not rethrown, so callers still get back the path;
		/// they have to check that the file exists. A file this call created is removed again
		/// when the copy into it fails.
		/// </summary>
		private async Task DownloadToFilePathAsync(Node node, string password, long? fileVersionID, string filePath)
		{
			// Set only after the FileStream opens, so a CreateNew failure on a file that already
			// existed never deletes that file.
			bool fileCreated = false;
			try
			{
				FileDownloadController controller = new FileDownloadController();

				using (Stream downloadStream = await controller.DownloadAsync(node.Id, password, fileVersionID))
				{
					using (FileStream fileStream = new FileStream(filePath, FileMode.CreateNew))
					{
						fileCreated = true;
						using (ProgressStream newFileStream = new ProgressStream(fileStream))
						{
							// Only a NodeModel can report progress. FileStatus takes its total
							// from FileInfo.SizeInBytes, and each write sets BytesProcessed to the
							// stream position. For example, 262,144 of 1,048,576 bytes reads as a
							// quarter done.
							if (node is NodeModel)
							{
								(node as NodeModel).FileStatus = new NodeFileStatusModel()
								{
									SizeInBytes = node.FileInfo.SizeInBytes
								};
								newFileStream.BytesWritten += (sender, e) =>
								{
									(node as NodeModel).FileStatus.BytesProcessed = newFileStream.Position;
								};
							}

							await downloadStream.CopyToAsync(newFileStream);
						}
					}
				}
			}
			catch (UtopiaException e)
			{
				await DialogManager.Instance.DisplayAlertDialogAsync(
					new DisplayDialogRequest()
					{
						Title = FILE_DOWNLOAD_FAILED_ALERT_TITLE,
						Message = e.Message,
						AlertType = AlertTypeEnum.Warning,
						IsModal = true
					});
			}
			catch (Exception e)
			{
				// Logged as fatal; the partly written file this call created is removed before the
				// user is told.
				Serilog.Log.Fatal(e, ErrorMessageTemplates.FILE_DOWNLOAD_ERROR);
				if (fileCreated)
				{
					File.Delete(filePath);
				}
				await DialogManager.Instance.DisplayAlertDialogAsync(
					new DisplayDialogRequest()
					{
						Title = FILE_DOWNLOAD_FAILED_ALERT_TITLE,
						Message = string.Format(FILE_DOWNLOAD_FAILED_ALERT_MESSAGE_TEMPLATE, node.Name),
						AlertType = AlertTypeEnum.Warning,
						IsModal = true
					});
			}
		}

		/// <summary>
		/// Works like the single-file copy but with no progress reporting and no in-progress flag,
		/// since there is no single node to update.
		/// </summary>
		private async Task DownloadZipToFilePathAsync(IEnumerable<string> nodeIDs, string filePath)
		{
			bool fileCreated = false;
			try
			{
				ZipFileDownloadController controller = new ZipFileDownloadController();

				using (Stream downloadStream = await controller.DownloadAsync(nodeIDs))
				{
					using (FileStream newFileStream = new FileStream(filePath, FileMode.CreateNew))
					{
						fileCreated = true;
						await downloadStream.CopyToAsync(newFileStream);
					}
				}
			}
			catch (UtopiaException e)
			{
				await DialogManager.Instance.DisplayAlertDialogAsync(
					new DisplayDialogRequest()
					{
						Title = ZIP_FILE_DOWNLOAD_FAILED_ALERT_TITLE,
						Message = e.Message,
						AlertType = AlertTypeEnum.Warning,
						IsModal = true
					});
			}
			catch (Exception e)
			{
				Serilog.Log.Fatal(e, ErrorMessageTemplates.ZIP_FILE_DOWNLOAD_ERROR);
				if (fileCreated)
				{
					File.Delete(filePath);
				}
				await DialogManager.Instance.DisplayAlertDialogAsync(
					new DisplayDialogRequest()
					{
						Title = ZIP_FILE_DOWNLOAD_FAILED_ALERT_TITLE,
						Message = ZIP_FILE_DOWNLOAD_FAILED_ALERT_MESSAGE_TEMPLATE,
						AlertType = AlertTypeEnum.Warning,
						IsModal = true
					});
			}
		}

		/// <summary>
		/// Null means the user cancelled; any other value is a unique path in the first selected
		/// folder.
		/// </summary>
		private async Task<string> GetUserSelectedFilePathAsync(string desiredFileName)
		{
			IEnumerable<string> userDesiredDirectory = await DialogManager.Instance.DisplayFolderSelectDialogAsync(false);
			string userDesiredDirectoryFirst = userDesiredDirectory.FirstOrDefault();
			if (string.IsNullOrEmpty(userDesiredDirectoryFirst))
			{
				return null;
			}
			return GenerateFilePath(desiredFileName, userDesiredDirectoryFirst);
		}

		/// <summary>
		/// Path.GetFileName strips any directory part from the name, so the result always lies
		/// directly inside directoryPath. For example, "docs/a.txt" in D:\x becomes D:\x\ followed
		/// by whatever unique name GetUniqueFilename returns for "a.txt".
		/// </summary>
		private string GenerateFilePath(string desiredFileName, string directoryPath)
		{
			string uniqueFilename = FileUtilities.GetUniqueFilename(Path.GetFileName(desiredFileName), directoryPath);
			return Path.Combine(directoryPath, Path.GetFileName(uniqueFilename));
		}

		/// <summary>
		/// Has no effect on a plain Node. Clearing the flag also sets FileStatus to null, which
		/// ends progress display; setting it keeps any FileStatus already present.
		/// </summary>
		private void SetOperationInProgress(Node node, bool operationInProgress)
		{
			if (node is NodeModel)
			{
				(node as NodeModel).OperationInProgress = operationInProgress;
				(node as NodeModel).FileStatus = operationInProgress ? (node as NodeModel).FileStatus : null;
			}
		}
	}
}
