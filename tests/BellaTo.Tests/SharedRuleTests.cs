/*
 * Checks the shared client rules in this process: chunked and cancelled uploads, progress streams
 * over short or unseekable reads, pending-file path linking, update downloads, token refresh
 * timing, folder pickers, export name checks, watch-folder delays and check-in release. Tests that
 * reach the server call LoginAsync first. It points the config folder into the per-run temp
 * Folder, writes an endpoint file naming the test server, registers the file manager and signs in.
 * The environment variable it sets doubles as a once-per-process flag, so later calls return at
 * once and reuse the session from the first. Everything the tests create lives under Folder, which
 * is removed when the domain unloads or the process exits.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BelsaVan.Classes;
using BelsaVan.Enums;
using Newtonsoft.Json;
using SharedLogic.Classes;
using SharedLogic.Interfaces;
using SharedLogic.Managers;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.Utilities;
using SharedLogic.Utilties;
using UtopiaAPIAccess.Classes;
using UtopiaAPIAccess.Controllers;
using UtopiaClientSharedResources.Configuration;
using UtopiaWindowsDesktopClient.Classes;
using Xunit;

namespace BellaTo.Tests
{
    /// <summary>
    /// The shared rules the Mac client's jobs rest on (006), run in this process against the
    /// server replacement, signed in as the Mac client does on SUCCESSFUL_LOGIN.
    /// </summary>
    [Collection("BellaTo")]
    public class SharedRuleTests
    {
        /// <summary>
        /// One folder per test process, made unique by a GUID, holding the config folder, every
        /// file from NewFile and the watch folder; static so all instances and LoginAsync's check
        /// see the same path.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "BellaTo.Tests-shared-" + Guid.NewGuid().ToString("N"));
        private readonly Server _server;

        static SharedRuleTests()
        {
            // The managers started here run until the end, so their folder is removed then.
            EventHandler removeFolder = (sender, args) =>
            {
                try
                {
                    // Recursive delete; if a manager still holds a file open, or the folder is
                    // already gone (DirectoryNotFoundException derives from IOException), the
                    // exception is swallowed so shutdown goes on.
                    Directory.Delete(Folder, true);
                }
                catch (IOException)
                {
                }
            };
            // Both events are hooked because either may be the one that fires, and a second run of
            // the handler is harmless thanks to the catch.
            AppDomain.CurrentDomain.DomainUnload += removeFolder;
            AppDomain.CurrentDomain.ProcessExit += removeFolder;
        }

        public SharedRuleTests(Server server)
        {
            // xUnit supplies the server through the constructor, from the fixture of the BellaTo
            // collection this class belongs to.
            _server = server;
        }

        private async Task LoginAsync()
        {
            // If the variable already names this folder, sign-in has happened in this process and
            // the managers keep that session, so nothing is repeated.
            if (Environment.GetEnvironmentVariable("XDG_CONFIG_HOME") != Path.Combine(Folder, "config"))
            {
                // Before anything reads SystemConfiguration.AppDataFolderPath.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
                Directory.CreateDirectory(SystemConfiguration.AppDataFolderPath);
                // Both URLs point at the test server, so every controller call made by the
                // managers goes there.
                File.WriteAllText(Path.Combine(SystemConfiguration.AppDataFolderPath, "ServerEndpoint.json"), JsonConvert.SerializeObject(new { Url = _server.Url, UtopiaUrl = _server.Url }));
                // As in the app: the platform's file manager is registered, and the pending files
                // manager exists before the sign-in it waits for.
                PlatformSpecificManagerProvider<IFileManager>.Initialize(BellaTo.PlatformSpecificManagers.MacFileManager.Instance);
                _ = PendingFilesManager.Instance;
                // The server's login answer is turned into text, parsed as an OAuth response and
                // wrapped in TokenInfo, as the session expects after a successful login.
                await SessionManager.Instance.OnSuccessfulLoginAsync(new TokenInfo(JsonConvert.DeserializeObject<OAuthResponse>(_server.Login().ToString())));
            }
        }

        /// <summary>The user cancels every folder picker; the update progress shows nothing.</summary>
        private class CancellingDialogs : DialogManager
        {
            /// <summary>
            /// An empty selection is how a cancelled picker is reported to the caller.
            /// </summary>
            public override Task<IEnumerable<string>> DisplayFolderSelectDialogAsync(bool allowMultipleSelection = false) => Task.FromResult(Enumerable.Empty<string>());
            /// <summary>
            /// Dialogs no test here expects throw NotSupportedException, so an unexpected prompt
            /// fails the test instead of blocking it.
            /// </summary>
            public override Task<IEnumerable<string>> DisplayFileSelectDialogAsync(bool allowMultipleSelection = true) => throw new NotSupportedException();
            public override Task<DisplayDialogResponse> DisplayAlertDialogAsync(DisplayDialogRequest dialogRequest) => throw new NotSupportedException();
            public override Task<DisplayDialogResponse> DisplayTextDialogAsync(DisplayDialogRequest dialogRequest) => throw new NotSupportedException();
            public override void DisplayUpdateDownloadProgressDialog(ProgressStream ps, long sizeInBytes) { }
            public override void DisplayEndpointSelectDialogAsync() => throw new NotSupportedException();
        }

        /// <summary>Hands out at most 1000 bytes a read, as network streams may.</summary>
        private class ShortReads : MemoryStream
        {
            public ShortReads(byte[] bytes) : base(bytes) { }
            /// <summary>
            /// Caps each read at 1000 bytes, so a 10000-byte stream takes at least ten reads and a
            /// caller that stops after the first read returns too few bytes.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 1000));
        }

        /// <summary>
        /// The check and install steps do nothing, leaving only the protected download step,
        /// reached through DownloadAsync.
        /// </summary>
        private class Updater : ClientUpdateUtility
        {
            public override Task StartUpdateCheckAsync(bool manualCheck) => Task.CompletedTask;
            protected override Task StartUpdateAsync() => Task.CompletedTask;
            public Task DownloadAsync(string installerUrl, string path) => DownloadUpdateFileAsync(installerUrl, path);
        }

        private static string NewFile(string name, int length)
        {
            // A fresh GUID subfolder for each call lets two files share a name yet keep separate
            // paths.
            var path = Path.Combine(Directory.CreateDirectory(Path.Combine(Folder, Guid.NewGuid().ToString("N"))).FullName, name);
            // Content repeats 0..250, so byte i is i % 251, which is easy to compare after a round
            // trip.
            File.WriteAllBytes(path, Enumerable.Range(0, length).Select(i => (byte)(i % 251)).ToArray());
            return path;
        }

        [Fact]
        public async Task UploadsInChunksAtTheirOffsetsAndStopsWhenCancelled()
        {
            await LoginAsync();
            var file = NewFile("budget.txt", 600000);

            // Below 512 KB chunks are 128 KB; up to 40 MB a quarter of the file; a valid size given is kept.
            Assert.Equal(new[] { 128000, 128000, 44000 }, UploadFileUtilities.GetChunks(NewFile("small.txt", 300000)).Select(c => c.Length));
            // 600000 bytes is over 512 KB and under 40 MB, so a quarter gives four chunks of
            // 150000; the 300000-byte file above is under 512 KB, giving 128000 + 128000 + 44000.
            Assert.Equal(new[] { 150000, 150000, 150000, 150000 }, UploadFileUtilities.GetChunks(file).Select(c => c.Length));
            // With 200000 passed in, the 600000 bytes split into exactly three chunks.
            Assert.Equal(new[] { 200000, 200000, 200000 }, UploadFileUtilities.GetChunks(file, 200000).Select(c => c.Length));

            // The server takes a chunk only at the offset after the bytes it has, and completes
            // only when all have arrived.
            var upload = (await new FileUploadController().RequestFileUploadAsync(new List<UploadRequest> { new UploadRequest { NodeID = "110", Length = 600000 } }))[0];
            // A successful upload fills in this node's FileInfo, checked below against the full
            // length.
            var node = new NodeModel { Id = "110" };
            // True only when every chunk was accepted and the server completed the upload.
            Assert.True(await FileUploadManager.Instance.UploadFileAsync(node, file, upload.UploadIdentifier, upload.SizeInBytes));
            Assert.Equal(600000, node.FileInfo.SizeInBytes);

            // A second upload session for the same node and size, to be cancelled midway.
            var cancelled = (await new FileUploadController().RequestFileUploadAsync(new List<UploadRequest> { new UploadRequest { NodeID = "110", Length = 600000 } }))[0];
            var cancelledNode = new NodeModel { Id = "110" };
            // The user cancels once the first chunk has gone.
            cancelledNode.PropertyChanged += (sender, e) => { if (cancelledNode.FileStatus?.BytesProcessed > 0) FileUploadManager.Instance.RequestCancel(cancelled.UploadIdentifier); };
            // The handler above cancels once progress shows bytes sent, so the upload returns
            // false.
            Assert.False(await FileUploadManager.Instance.UploadFileAsync(cancelledNode, file, cancelled.UploadIdentifier, cancelled.SizeInBytes));
            // The server's file for node 110 is still the one from the completed upload; the
            // cancelled one did not replace it.
            Assert.Equal(node.FileInfo.Id, (await new NodeController().GetAsync("110")).FileInfo.Id);
        }

        [Fact]
        public async Task ProgressStreamsPassOnShortAndUnseekableReads()
        {
            var bytes = Enumerable.Range(0, 10000).Select(i => (byte)(i % 251)).ToArray();
            // The whole 10000 bytes must come back, so the content has to keep reading past each
            // 1000-byte short read until the end.
            Assert.Equal(bytes, await new StreamContentWithProgress(new ShortReads(bytes), p => { }).ReadAsByteArrayAsync());

            // A decompressing GZipStream cannot seek, which is the case ProgressStream must handle
            // here.
            var zipped = new MemoryStream();
            // leaveOpen keeps zipped usable after disposing the compressor, which writes the gzip
            // footer.
            using (var zip = new GZipStream(zipped, CompressionMode.Compress, true))
            {
                zip.Write(bytes, 0, bytes.Length);
            }
            // Rewound so the decompressor reads from the start.
            zipped.Position = 0;
            var progress = new ProgressStream(new GZipStream(zipped, CompressionMode.Decompress));
            long moved = 0;
            // An empty BytesRead handler is attached as well, so both events have subscribers
            // while copying.
            progress.BytesRead += (sender, e) => { };
            progress.BytesMoved += (sender, e) => moved = e.StreamPosition;
            var copy = new MemoryStream();
            progress.CopyTo(copy);
            Assert.Equal(bytes, copy.ToArray());
            // The last BytesMoved position equals the 10000 decompressed bytes, so progress
            // reached the end.
            Assert.Equal(bytes.Length, moved);
        }

        [Fact]
        public void PendingFileNameLinksToItsLatestPath()
        {
            var first = NewFile("offer.txt", 1);
            var second = NewFile("offer.txt", 2);
            // Two files named offer.txt in separate folders are added in order.
            FileIdentifiersStorageManager.Instance.Add(first);
            FileIdentifiersStorageManager.Instance.Add(second);
            // Linking by name resolves to the path added last, the second file.
            FileIdentifiersStorageManager.Instance.Link("offer-id", "offer.txt");
            Assert.Equal(second, FileIdentifiersStorageManager.Instance.GetPath("offer-id"));
        }

        [Fact]
        public async Task UpdateDownloadRefusesAnErrorAnswer()
        {
            await LoginAsync();
            DialogManager.Setup(new CancellingDialogs());
            var path = Path.Combine(Folder, "ZenvivoInstaller.dmg");
            // The server answers an error for this missing installer, and the download must throw
            // HttpRequestException.
            await Assert.ThrowsAsync<HttpRequestException>(() => new Updater().DownloadAsync("/ClientApplicationInstallers/Mac/Missing.dmg", path));
            // No file, not even a partial one, may be left at the target path.
            Assert.False(File.Exists(path));
        }

        [Fact]
        public async Task RefreshAfterATimedOutOneIsWaitedForInFull()
        {
            await LoginAsync();
            // A token refresh is marked pending and nothing completes it.
            SessionManager.Instance.PrepareForTokenInfoUpdate();
            // 14 s is well past the 10 s timeout, so the first refresh has timed out.
            await Task.Delay(14000);
            // The first refresh has timed out after 10 s; the next one waits its own 10 s.
            SessionManager.Instance.PrepareForTokenInfoUpdate();
            var waited = Stopwatch.StartNew();
            await SessionManager.Instance.GetAccessTokenAsync();
            // The check uses 8 s, not 10, to allow for timer slack; a much shorter wait would mean
            // the second refresh did not get its own full timeout.
            Assert.True(waited.Elapsed > TimeSpan.FromSeconds(8), waited.Elapsed.ToString());
        }

        [Fact]
        public async Task CancelledCheckOutFolderPickerKeepsTheFolder()
        {
            await LoginAsync();
            // The manager is initialized before use, and the dialogs are replaced before the
            // picker is shown.
            CheckOutManager.Initialize();
            DialogManager.Setup(new CancellingDialogs());
            // A known path is preset so that a cancelled picker can be seen to leave it untouched.
            SettingsManager.Instance.CheckOutFolderPath = Folder;
            await CheckOutManager.Instance.SelectCheckOutFolder();
            Assert.Equal(Folder, SettingsManager.Instance.CheckOutFolderPath);
        }

        [Fact]
        public async Task ExportRefusesANameEscapingTheFolder()
        {
            // A GUID folder above Export keeps Export's parent unique, so the check below can only
            // find a file written by this test.
            var folder = Directory.CreateDirectory(Path.Combine(Folder, Guid.NewGuid().ToString("N"), "Export")).FullName;
            // The "../" prefix would place the file one level up, beside Export.
            var node = new NodeModel { Id = "104", Name = "../escaped.txt", SystemType = NodeEnum.File };

            // Export must throw before writing anything outside the chosen folder.
            await Assert.ThrowsAsync<InvalidOperationException>(() => NodeExportManager.Instance.ExportNodeToPathAsync(node, folder, false));
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(folder), "escaped.txt")));
        }

        [Fact]
        public async Task WatchFolderOffersAFileAfterItsDelayAndNeverAnEmptyOne()
        {
            await LoginAsync();
            var watch = Directory.CreateDirectory(Path.Combine(Folder, "watch")).FullName;
            var offered = new ConcurrentQueue<string>();
            // Every offered file's name is recorded; a concurrent queue is used because the event
            // can arrive on another thread.
            PendingFilesManager.Instance.OnFilesRecieved += (sender, files) => files.ToList().ForEach(f => offered.Enqueue(f.Name));
            // The 3 s delay is set before the path and before the manager is initialized.
            SettingsManager.Instance.WatchFolderDelaySeconds = 3;
            SettingsManager.Instance.WatchFolderPath = watch;
            WatchFolderManager.Initialize();

            // An empty file, which must never be offered, next to a non-empty one.
            File.WriteAllText(Path.Combine(watch, "empty.txt"), "");
            File.WriteAllText(Path.Combine(watch, "letter.txt"), "Dear Bob");
            // At 1.5 s the 3 s delay has not yet passed, so nothing has been offered.
            await Task.Delay(1500);
            Assert.Empty(offered);
            // Waits for the letter, with a limit of 10 passed to App.Eventually.
            App.Eventually(() => offered.Contains("letter.txt"), 10);
            await Task.Delay(1500);
            // After another 1.5 s only the letter has been offered, and only once: the empty file
            // never is.
            Assert.Equal(new[] { "letter.txt" }, offered.ToArray());
        }

        [Fact]
        public async Task CheckedOutFileIsReleasedAfterTheCheckInDelayOnceUnlocked()
        {
            await LoginAsync();
            // A 2 s check-in delay keeps the timings below short.
            SettingsManager.Instance.CheckInDelaySeconds = 2;
            CheckedOutFilesManager.Initialize();
            var path = NewFile("draft.txt", 10);
            await CheckedOutFilesManager.Instance.AddAsync(new NodeModel { Id = "9001", Name = "draft.txt" }, path, null);

            // An exclusive handle keeps the file locked, and while it is locked the file is not
            // released.
            using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                await Task.Delay(3500);
                // 3.5 s is past the 2 s delay, yet the file is still held because it is locked.
                Assert.False((await CheckedOutFilesManager.Instance.GetCheckedOutFileInfo("9001")).IsReleased);
            }
            await Task.Delay(1000);
            // 1 s after unlocking it is still not released, so the delay counts from the moment
            // the file became free.
            Assert.False((await CheckedOutFilesManager.Instance.GetCheckedOutFileInfo("9001")).IsReleased);
            await Task.Delay(2500);
            // 3.5 s after unlocking, past the 2 s delay, the file is released.
            Assert.True((await CheckedOutFilesManager.Instance.GetCheckedOutFileInfo("9001")).IsReleased);
        }
    }
}
