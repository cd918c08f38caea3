/*
 * Starts drags of nodes out of the app to Windows, using one of two paths. When every item has
 * file info and is under the virtual size limit, a VirtualFileDataObject drag is used: each file
 * is downloaded straight into the stream the drop target asks for. Otherwise a hidden marker file
 * is created in the client folder and dragged as a plain file drop. FileSystemWatchers on every
 * drive spot the copy that Explorer makes, learn the target folder from it, delete it, and export
 * the selected nodes there. SelectedItems, tmpFileName and tmpFilePath are shared between the drag
 * start and the watcher callback, so a watcher event always refers to the most recent normal drag.
 */
using SharedLogic.Classes;
using SharedLogic.Managers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using UtopiaAPIAccess.Controllers;
using UtopiaWindowsDesktopClient.Classes;
using UtopiaWindowsDesktopClient.Utilities;
using UtopiaWindowsDesktopClientShared;
using SharedLogic.Utilities;
using Serilog;
using BelsaVan.Classes;

namespace UtopiaWindowsDesktopClient.Managers
{
    public class DragDropManager
    {
        /// <summary>
        /// Created on first access to Instance, with no locking.
        /// </summary>
        private static DragDropManager instance;
        /// <summary>
        /// Set only by a normal drag. It is read later by the watcher callback and by
        /// GetInternalDropObjectIDs.
        /// </summary>
        private List<NodeModel> SelectedItems { get; set; }
        /// <summary>
        /// Marker file name for the current normal drag. The watcher matches created files against
        /// it, so only the latest drag's marker triggers an export.
        /// </summary>
        private string tmpFileName = string.Empty;
        private string tmpFilePath = string.Empty;

        /// <summary>
        /// The watchers are set up once, when the singleton is first built, so they are already
        /// running before any drag.
        /// </summary>
        private DragDropManager()
        {
            InitializeFileListeners();
        }

        public static DragDropManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DragDropManager();
                }
                return instance;
            }
        }
        public void HandleDrag(List<NodeModel> models, DependencyObject itemDragged)
        {
            // All returns true for an empty list, so an empty selection takes the virtual path.
            // Any item without FileInfo, or at or over MaxVirtualFileSize, forces the marker-file
            // path for the whole selection.
            bool allFilesStreamable = models.All(i => i.FileInfo != null && i.FileInfo.SizeInBytes < LocalGlobals.MaxVirtualFileSize);
            if (allFilesStreamable)
            {
                HandleVirtualFileDrag(models, itemDragged);
            }
            else
            {
                HandleDragNormal(models, itemDragged);
            }
        }
        /// <summary>
        /// Internal drops return the ids from the last normal drag, or an empty list if there was
        /// none. Virtual drops decode the ids stored on the data object. Any other drop type throws
        /// NotImplementedException.
        /// </summary>
        public List<string> GetInternalDropObjectIDs(object sender, DragEventArgs e)
        {
            switch (DropTypeUtility.GetDropType(e.Data))
            {
                case DropType.Internal:
                    if (SelectedItems != null)
                    {
                        return SelectedItems.Select(i => i.Id).ToList();
                    }
                    return new List<string>();
                case DropType.InternalVirtual:
                    return DropTypeUtility.GetInternalFileDropIds(e.Data);
                default:
                    throw new NotImplementedException();
            }
        }

        // Used with normal drag drops controlled by Windows and fires off 
        // an event that leads to the code this class in the InitializeFileListeners function.
        private void HandleDragNormal(List<NodeModel> models, DependencyObject itemDragged)
        {
            // Duplicates are removed by Id while keeping the first occurrence, so [A, B, A]
            // becomes [A, B].
            SelectedItems = new List<NodeModel>();
            foreach (NodeModel item in models)
            {
                if (!SelectedItems.Any(i => i.Id == item.Id))
                {
                    SelectedItems.Add(item);
                }
            }

            System.Console.WriteLine("Start of Drag to Windows");
            // The marker file must exist before DoDragDrop, because the drop copies it and its
            // appearance in the target folder is what starts the export.
            SetupWindowsDrop();
            DataObject data = new DataObject(DataFormats.FileDrop, new[] { tmpFilePath });
            DragDrop.DoDragDrop(itemDragged, data, DragDropEffects.Copy);
        }
        #region Virtual File Drag
        /// <summary>
        /// The ids and file descriptors are attached before the drag begins. Errors from the drag
        /// are logged and not passed to the caller.
        /// </summary>
        private void HandleVirtualFileDrag(List<NodeModel> models, DependencyObject itemDragged)
        {
            VirtualFileDataObject virtualFileDataObject = GenerateFileDataObject(models);
            virtualFileDataObject.IsAsynchronous = true;

            SetVirtualFileIds(virtualFileDataObject, models);
            SetVirtualFileDatas(virtualFileDataObject, models);

            try
            {
                VirtualFileDataObject.DoDragDrop(itemDragged, virtualFileDataObject, DragDropEffects.Copy);
            }
            catch (Exception e)
            {
                Log.Error(e, "Error while dragging virtual files");
            }
        }
        /// <summary>
        /// The two delegates run when the drop target starts and finishes pulling data. They set
        /// OperationInProgress on every model for the duration.
        /// </summary>
        private VirtualFileDataObject GenerateFileDataObject(List<NodeModel> models)
        {
            return new VirtualFileDataObject(vfdo =>
            {
                VirtualFileRequestStarted(models);
            }, vfdo =>
            {
                VirtualFileRequestFinished(vfdo, models);
            });
        }
        private void VirtualFileRequestStarted(List<NodeModel> models)
        {
            SetModelOperationProperties(models, false);
        }
        private void VirtualFileRequestFinished(VirtualFileDataObject vfdo, List<NodeModel> models)
        {
            SetModelOperationProperties(models, true);
        }
        private void SetModelOperationProperties(List<NodeModel> models, bool isFinished)
        {
            // The change is posted to the application dispatcher, so the flags are updated on the
            // UI thread whatever thread the data request arrives on.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                models.ForEach(model => model.OperationInProgress = !isFinished);
            }));
        }
        private void SetVirtualFileIds(VirtualFileDataObject virtualFileDataObject, List<NodeModel> models)
        {
            // The node ids are stored under the OemText format id, encoded by the same
            // DropTypeUtility that GetInternalDropObjectIDs uses to decode InternalVirtual drops.
            virtualFileDataObject.SetData((Int16)System.Windows.DataFormats.GetDataFormat(System.Windows.DataFormats.OemText).Id, DropTypeUtility.GetInternalFileDropIds(models));
        }
        private void SetVirtualFileDatas(VirtualFileDataObject virtualFileDataObject, List<NodeModel> models)
        {
            // There is one descriptor per model. Its StreamContents runs only when the target asks
            // for that file's bytes, and it downloads into the stream the target supplies.
            List<VirtualFileDataObject.FileDescriptor> virtualFileDescriptors = new List<VirtualFileDataObject.FileDescriptor>();
            foreach (NodeModel model in models)
            {
                VirtualFileDataObject.FileDescriptor virtualFileDataObjectFileDescriptor = new VirtualFileDataObject.FileDescriptor
                {
                    Name = model.Name,
                    StreamContents = (stream) =>
                    {
                        DownloadFile(model, stream);
                    }
                };
                virtualFileDescriptors.Add(virtualFileDataObjectFileDescriptor);
            }

            virtualFileDataObject.SetData(virtualFileDescriptors.ToArray());
        }

        /// <summary>
        /// The download task is waited on synchronously, because the target's stream must be filled
        /// before this returns. The model needs non-null FileInfo. A size of 0 writes nothing and
        /// only logs. Progress is reported through FileStatus; for example, with SizeInBytes 1000,
        /// BytesProcessed reads 400 after 400 bytes have been copied. The finally block clears the
        /// progress state whether the copy succeeded or failed.
        /// </summary>
        public void DownloadFile(NodeModel model, Stream streamToDownloadTo)
        {
            try
            {
                FileDownloadController fileDownloadController = new FileDownloadController();
                var fileDownloadTask = fileDownloadController.DownloadAsync(model.Id);
                using (Stream fileStream = fileDownloadTask.Result)
                {
                    if (model.FileInfo.SizeInBytes > 0)
                    {
                        model.OperationInProgress = true;
                        model.FileStatus = new NodeFileStatusModel
                        {
                            SizeInBytes = model.FileInfo.SizeInBytes,
                            BytesProcessed = 0
                        };
                        ProgressStream ps = new ProgressStream(streamToDownloadTo);
                        ps.BytesMoved += (sender, e) =>
                        {
                            model.FileStatus.BytesProcessed = ps.Position;
                        };
                        fileStream.CopyTo(ps);
                    }
                    else
                    {
                        Log.Error(model.Name + " - File Contains No Data");
                    }
                }
            }
            catch (Exception e)
            {
                // Rethrown so the drop target is told the copy failed and keeps no partial file.
                Log.Error(e, "Error while attempting file download");
                throw;
            }
            finally
            {
                model.OperationInProgress = false;
                model.FileStatus = null;
            }
        }
        #endregion

        #region Temp Drag File Stuff

        /// <summary>
        /// Every normal drag gets a new marker name and file, so the watcher ignores markers left
        /// over from earlier drags.
        /// </summary>
        private void SetupWindowsDrop() 
        {
            CreateTempDragFilePath();
            CreateTempDragFile();
        }

        /// <summary>
        /// One watcher is created per logical drive that exists, including subfolders. Only
        /// file-name changes matching "~*efc.tmp" are reported, which is the pattern
        /// CreateTempDragFilePath uses. A thread abort during setup is cancelled, and other errors
        /// are logged, leaving whatever watchers were already created.
        /// </summary>
        private void InitializeFileListeners()
        {
            try
            {
                string[] driveletters = Directory.GetLogicalDrives();
                foreach (string driveLetter in driveletters)
                {
                    if (Directory.Exists(driveLetter.EnsureNotMappedDrive()))
                    {
                        FileSystemWatcher watcher = new FileSystemWatcher();
                        watcher.Filter = "~*efc.tmp";
                        watcher.NotifyFilter = NotifyFilters.FileName;
                        watcher.IncludeSubdirectories = true;
                        watcher.Path = driveLetter;
                        watcher.Created += Watcher_Created;
                        watcher.EnableRaisingEvents = true;
                    }
                }
            }
            catch(ThreadAbortException)
            {
                System.Threading.Thread.ResetAbort();
            }
            catch (Exception e)
            {
                Log.Error(e, "Error initializing file watchers");
            }
        }

        /// <summary>
        /// Events in the client folder itself are ignored, because that is where the marker is
        /// first written. The folder name is compared without regard to case. The event's folder is
        /// taken as the drop destination, and the export starts only after both marker copies are
        /// deleted and there is something selected.
        /// </summary>
        private void Watcher_Created(object sender, FileSystemEventArgs e)
        {
            if (string.Compare(Path.GetDirectoryName(e.FullPath), SharedWindowsClientGlobals.ZENVIVO_CLIENT_FOLDER_PATH, true) != 0 &&
                Path.GetFileName(e.FullPath) == tmpFileName)
            {
                string targetPath = Path.GetDirectoryName(e.FullPath);
                System.Console.WriteLine("Exporting to: " + e.FullPath);
                if (ClearTempDragFile(e.FullPath) && SelectedItems != null && SelectedItems.Count > 0)
                {
                    System.Console.WriteLine("Exporting to: " + e.FullPath);
                    // The export runs off the watcher thread, and its failures are only logged.
                    Task.Run(async () =>
                    {
                        try
                        {
                            await DropToWindowsAsync(targetPath);
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, "Drop to windows failure: ");
                        }
                    });
                }
                else
                {
                    Log.Error("Unable to clear temp drag file");
                }
            }
        }

        private string CreateTempDragFilePath()
        {
            // The name is built from the current tick count in hex, placed between "~" and
            // "efc.tmp" so it fits the watcher filter and differs for each drag.
            tmpFileName = String.Format("~{0}efc.tmp", DateTime.Now.Ticks.ToString("X"));
            tmpFilePath = Path.Combine(SharedWindowsClientGlobals.ZENVIVO_CLIENT_FOLDER_PATH, tmpFileName);
            return tmpFilePath;
        }

        private void CreateTempDragFile()
        {
            try
            {
                if (!String.IsNullOrEmpty(tmpFilePath))
                {
                    // The marker is hidden. If it cannot be written, the error is logged and the
                    // drag still starts with that path.
                    File.WriteAllText(tmpFilePath, "This is a temporary file used to perform a drag-drop operation from sybeLix to Windows. You may delete it.");
                    File.SetAttributes(tmpFilePath, FileAttributes.Hidden);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Error creating temp drag file.");
            }
        }

        /// <summary>
        /// If the source marker cannot be deleted, the error is only logged. A failure deleting the
        /// dropped copy returns false, which stops the export.
        /// </summary>
        private bool ClearTempDragFile(string destinationPath)
        {
            try
            {
                if (File.Exists(tmpFilePath))
                {
                    File.Delete(tmpFilePath);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Error clearing temp drag file.");
            }

            try
            {
                if (File.Exists(destinationPath))
                {
                    File.Delete(destinationPath);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Error accessing destination drop.");
                return false;
            }

            return true;
        }

        private async Task DropToWindowsAsync(string destinationPath)
        {
            if (SelectedItems != null && SelectedItems.Count > 0)
            {
                // The selection is copied first, so the loop works on a fixed set of nodes.
                List<NodeModel> selectedItems = SelectedItems.ToList();
                foreach (NodeModel item in selectedItems)
                {
                    // Nodes are exported one at a time into the destination folder.
                    await NodeExportManager.Instance.ExportNodeToPathAsync(item, destinationPath, false);
                }
            }
            // Explorer is refreshed even when nothing was exported.
            ExplorerUtilities.RefreshWindowsExplorer();
        }

        #endregion
    }
}
