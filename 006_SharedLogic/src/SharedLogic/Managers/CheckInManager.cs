/*
 * Checks a node's file back in to the server, either uploading a local copy or discarding it.
 * CheckInWithChangesAsync looks up the file's tracked state in CheckedOutFilesManager and takes
 * one of three routes: a file picker, a not-released warning, or an upload of the tracked path.
 * Uploads go through CheckInFromFilePathAsync, which may first ask for a version comment, and then
 * CheckInUpload. After a successful server check-in the node's check-out info is cleared, the
 * local directory is optionally deleted and the node is dropped from tracking, in that order.
 * Exceptions end in a modal warning dialog built by HandleExceptionAsync.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using SharedLogic.Classes;
using SharedLogic.Configuration;
using SharedLogic.Enums;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.PlatformSpecificManagers.Interfaces;
using UtopiaAPIAccess.Controllers;
using BelsaVan.Classes;
using BelsaVan.Enums;
using BelsaVan.Utilities;


namespace SharedLogic.Managers
{
    public class CheckInManager
    {
        

        private const string ERROR_TITLE = "File Check In Failed";

        /// <summary>
        /// {0} is filled with the node name; this is shown when the tracked file is still locked or
        /// inside its release delay.
        /// </summary>
        private const string FILE_NOT_RELEASED_ERROR_MESSAGE_TEMPLATE =
            "{0} is not available for check in. It is being used by another program or was recently released by another program.";

        /// <summary>
        /// Generic message for any exception that is not a UtopiaException; {0} is the node name.
        /// </summary>
        private const string UNKNOWN_ERROR_MESSAGE_TEMPLATE = "{0} failed to check in. It may be in use by another program.";

        private static CheckInManager _instance = null;

        private CheckInManager()
        {
        }

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public static CheckInManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CheckInManager();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Check in with uploading the changes.
        /// </summary>
        public async Task CheckInWithChangesAsync(NodeModel node)
        {
            // A null result means the node is not tracked as checked out locally, so the user must
            // pick the file to upload.
            var checkedOutFileInfo = await CheckedOutFilesManager.Instance.GetCheckedOutFileInfo(node.Id);
            if (checkedOutFileInfo == null)
            {
                // false limits the picker to one file, and only the first path is used; an empty
                // selection yields null and the check-in ends with nothing done.
                var filePaths = await DialogManager.Instance.DisplayFileSelectDialogAsync(false);
                var filePath = filePaths.FirstOrDefault();
                if (!string.IsNullOrEmpty(filePath))
                {
                    // Passes false, so the directory of a file the user picked is left in place.
                    await CheckInFromFilePathAsync(node, filePath, false);
                }
            }
            else if (!checkedOutFileInfo.IsReleased)
            {
                // Nothing is uploaded while the tracked file is not released.
                await DialogManager.Instance.DisplayAlertDialogAsync(new DisplayDialogRequest()
                {
                    Title = ERROR_TITLE,
                    Message = string.Format(FILE_NOT_RELEASED_ERROR_MESSAGE_TEMPLATE, node.Name),
                    AlertType = AlertTypeEnum.Warning,
                    IsModal = true,
                });
            }
            else
            {
                // Uploads the tracked copy and passes true so its directory is removed afterwards;
                // only this branch shows the success notification.
                bool success = await CheckInFromFilePathAsync(node, checkedOutFileInfo.FilePath, true);
                if (success)
                {
                    PlatformSpecificManagerProvider<INotificationManager>.Instance.DisplayNotification(
                    BuildCheckInSuccessNotification(checkedOutFileInfo.Node));
                }
            }
        }

        /// <summary>
        /// Check in without making the changes.
        /// </summary>
        public async Task CheckInWithoutChangesAsync(NodeModel node)
        {
            try
            {
                // The server check-in comes first; if it throws, the local copy and the tracking
                // entry are kept and the error dialog is shown.
                await MarkNodeAsCheckedInAsync(node);
                var checkedOutFileInfo = await CheckedOutFilesManager.Instance.GetCheckedOutFileInfo(node.Id);
                // The null-conditional covers a node that was never tracked; the directory is
                // deleted only when a path is recorded.
                if (!string.IsNullOrEmpty(checkedOutFileInfo?.FilePath))
                {
                    DeleteFileAndDirectory(checkedOutFileInfo.FilePath);
                }

                // RemoveAsync ignores a missing entry, so this also runs for untracked nodes.
                await CheckedOutFilesManager.Instance.RemoveAsync(node);
            }
            catch (Exception e)
            {
                await HandleExceptionAsync(e, node);
            }
        }

        /// <summary>
        /// Builds the toast shown after a tracked file uploads; ClientId and NodeId both carry the
        /// node id, and a null name becomes an empty title.
        /// </summary>
        private NotificationRequest BuildCheckInSuccessNotification(NodeModel nodeModel)
        {
            return new NavigateToNodeNotificationRequest()
            {
                ClientId = nodeModel.Id,
                NodeId = nodeModel.Id,
                Title = nodeModel.Name ?? "",
                Message = "Your file was checked in successfully.",
                NotificationStyle = NotificationStyleEnum.Success,
                NotificationType = SharedLogic.Enums.NotificationTypeEnum.SuccessfullyCheckedIn,
                NotifyExpirationTime = SharedGlobals.DEFAULT_NOTIFICATION_EXPIRATION_TIME,
                Button1 = null,
                Button2 = new NotificationButton()
                {
                    Title = "Dismiss"
                }
            };
        }

        /// <summary>
        /// Returns true only when the upload and the follow-up bookkeeping both succeed. When the
        /// account requires a version comment, the user is prompted, and only the Ok button
        /// (Button1) proceeds; Cancel or any other response falls through to false. Missing account
        /// settings count as not required, and the comment is then sent as an empty string.
        /// </summary>
        private async Task<bool> CheckInFromFilePathAsync(NodeModel node, string filePath, bool deleteFile)
        {
            var accountSettings = SessionManager.Instance.GetAccountSettings(node.AccountID);
            if (accountSettings?.FileVersionCommentRequired ?? false)
            {
                var fileVersionCommentResponse = await DialogManager.Instance.DisplayTextDialogAsync(new DisplayDialogRequest()
                    {
                        Title = "File Version Comment Required",
                        Message = "Please enter a file version comment for " + node.Name + ".",
                        IsTextArea = true,
                        AlertType = AlertTypeEnum.Information,
                        Button1 = new ButtonItem()
                        {
                            Title = "Ok",
                            Visible = true,
                            Type = ButtonTypeEnum.Button1
                        },
                        Button2 = new ButtonItem()
                        {
                            Title = "Cancel",
                            Visible = true,
                            IsCancel = true,
                            Type = ButtonTypeEnum.Button2,
                        }
                    }
                );

                if (fileVersionCommentResponse.Response == ButtonTypeEnum.Button1)
                {
                    return await CheckInUpload(node, filePath, deleteFile, fileVersionCommentResponse.Text);
                }
            }
            else
            {
                return await CheckInUpload(node, filePath, deleteFile, "");
            }

            return false;
        }

        private async Task<bool> CheckInUpload(NodeModel node, string filePath, bool deleteFile,
            string fileVersionComment)
        {
            try
            {
                // A false result returns false with no dialog; only thrown exceptions reach
                // HandleExceptionAsync.
                var uploadSucceeded = await FileUploadManager.Instance.UploadAsync(node, filePath, fileVersionComment);

                if (uploadSucceeded)
                {
                    // The node is marked checked in only after a successful upload, so a failed
                    // upload leaves it checked out.
                    await MarkNodeAsCheckedInAsync(node);
                    if (deleteFile)
                    {
                        DeleteFileAndDirectory(filePath);
                    }

                    // The tracking entry is dropped last, so an exception in any earlier step
                    // leaves the node tracked.
                    await CheckedOutFilesManager.Instance.RemoveAsync(node);
                    return true;
                }
            }
            catch (Exception e)
            {
                await HandleExceptionAsync(e, node);
            }

            return false;
        }

        /// <summary>
        /// A UtopiaException's message is shown to the user as it is and is not logged; any other
        /// exception is logged, and the user sees the generic template with the node name.
        /// </summary>
        private async Task HandleExceptionAsync(Exception e, NodeModel node)
        {
            var isUtopiaException = e is UtopiaException;
            if (!isUtopiaException)
            {
                Log.Error(e, ErrorMessageTemplates.CHECK_IN_FAILED_UNKNOWN_ERROR);
            }

            await DialogManager.Instance.DisplayAlertDialogAsync(new DisplayDialogRequest()
            {
                Title = ERROR_TITLE,
                Message = isUtopiaException ? e.Message : string.Format(UNKNOWN_ERROR_MESSAGE_TEMPLATE, node.Name),
                AlertType = AlertTypeEnum.Warning,
                IsModal = true,
            });
        }

        private async Task MarkNodeAsCheckedInAsync(NodeModel node)
        {
            // Node ids must parse as long; a non-numeric id throws FormatException, which both
            // callers catch and turn into the generic dialog.
            await new FileCheckInOutController().CheckInOutOperationAsync(new FileCheckInOutOperation
            {
                Operation = CheckInOutOperationEnum.CheckIn,
                NodeID = long.Parse(node.Id)
            });
            // Local check-out info is cleared only after the server call completes without
            // throwing.
            node.SetCheckOutInfo(null);
        }

        private static void DeleteFileAndDirectory(string filePath)
        {
            // Deletes the file's whole parent directory recursively, including anything else
            // stored beside the file.
            Directory.Delete(Path.GetDirectoryName(filePath), true);
        }
    }
}
