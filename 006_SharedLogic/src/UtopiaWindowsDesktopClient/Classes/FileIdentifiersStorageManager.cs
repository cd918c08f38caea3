/*
 * Tracks local file paths that wait for an identifier and, once they are linked, maps identifiers
 * to those paths. Add records a path under its file name. Link moves that entry into the
 * identifier map, or re-keys an already linked path with the same file name, and raises
 * OnSuccessfulFileLink. GetPath then looks a path up by identifier. The singleton is created
 * lazily on first access, and both maps are concurrent dictionaries.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;

namespace UtopiaWindowsDesktopClient.Classes
{
    public class FileIdentifiersStorageManager
    {
        private static FileIdentifiersStorageManager _instance;

        /// <summary>
        /// Key = file name, Value = Path
        /// </summary>
        private ConcurrentDictionary<string, string> FilesWithoutIdentifier { get; } = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Key = identifier, Value = path.
        /// </summary>
        private ConcurrentDictionary<string, string> FileIdentifiers { get; } = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Starts with an empty handler, so raising it works even with no subscribers.
        /// </summary>
        public event Action<string> OnSuccessfulFileLink = (a) => { };

        private FileIdentifiersStorageManager()
        {

        }

        public static FileIdentifiersStorageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FileIdentifiersStorageManager();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Entries are keyed by file name only, so a second path with the same name replaces the
        /// first.
        /// </summary>
        public void Add(string path)
        {
            var filename = Path.GetFileName(path);
            FilesWithoutIdentifier.AddOrUpdate(filename, path, (key, value) => path);
        }

        /// <summary>
        /// Tries the same key in both maps, so passing a file name here also drops a pending entry.
        /// </summary>
        public void Remove(string identifier)
        {
            FileIdentifiers.TryRemove(identifier, out _);
            FilesWithoutIdentifier.TryRemove(identifier, out _);
        }

        /// <summary>
        /// Example: after Add("C:\\a\\doc.txt"), Link("id1", "doc.txt") maps id1 to that path. A
        /// later Link("id2", "doc.txt") finds the path under id1 by file name and moves it to id2.
        /// If neither map holds the name, nothing changes and no event fires.
        /// </summary>
        public void Link(string identifier, string filename)
        {
            if(FilesWithoutIdentifier.TryRemove(filename, out string filePath))
            {
                // If the identifier is already mapped, the update lambda keeps its existing path.
                FileIdentifiers.AddOrUpdate(identifier, filePath, (key, value) => value);
                OnSuccessfulFileLink?.Invoke(identifier);
            }
            else
            {
                // With no match, FirstOrDefault gives a default pair whose Value is null, and
                // GetFileName(null) is null, so the check below fails for any real file name.
                var path = FileIdentifiers.FirstOrDefault(i => Path.GetFileName(i.Value) == filename);

                if(Path.GetFileName(path.Value) == filename)
                {
                    FileIdentifiers.TryRemove(path.Key, out filePath);
                    FileIdentifiers.AddOrUpdate(identifier, filePath, (key, value) => value);
                    OnSuccessfulFileLink?.Invoke(identifier);
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an identifier that was never linked or was removed.
        /// </summary>
        public string GetPath(string identifier)
        {
            return FileIdentifiers[identifier];
        }
    }
}
