/*
 * Splits a file into byte arrays for upload, reading it lazily one chunk per enumeration step. A
 * requested chunk size outside 128,000 to 10,000,000 bytes, including the default 0, is replaced
 * by one based on file size, aiming at four chunks for mid-sized files. The file stays open,
 * shared for reading, until the enumeration ends or is disposed.
 */
using System.Collections.Generic;
using System.IO;

namespace SharedLogic.Utilities
{
    public static class UploadFileUtilities
    {
        private const int DEFAULT_BUFFER_SIZE = 8192;

        /// <summary>
        /// These are decimal units, unlike the 1024-based units in SizeUtilities.
        /// </summary>
        private const int KB = 1000;
        private const int MB = 1000000;

        private const int NUM_OF_PROGRESS_UPDATES = 4; // Number of progress updates per local file per server
        private const int MIN_CHUNK_SIZE = 128 * KB;
        private const int MAX_CHUNK_SIZE = 10 * MB;

        //128 KB to 512 KB
        private const int MIN_FILE_SIZE_FOR_DYNAMIC_CHUNKING = 512 * KB;
       
        //512 KB to 40 MB
        private const int MAX_FILE_SIZE_FOR_DYNAMIC_CHUNKING = 40 * MB;

        /// <summary>
        /// Being an iterator, it opens nothing until the first MoveNext, so a missing file throws
        /// there rather than at the call.
        /// </summary>
        public static IEnumerable<byte[]> GetChunks(string filePath, int chunkSize = 0)
        {
            using (Stream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, DEFAULT_BUFFER_SIZE, FileOptions.None))
            {
                fileStream.Seek(0, SeekOrigin.Begin);

                if ((chunkSize < MIN_CHUNK_SIZE || chunkSize > MAX_CHUNK_SIZE))
                {
                    chunkSize = GetChunkSize(fileStream.Length);
                }

                while (fileStream.Position < fileStream.Length)
                {
                    var chunk = GetChunkForUpload(fileStream, chunkSize);

                    yield return chunk;
                }
            }
        }

        /// <summary>
        /// Examples: 300,000 bytes gives 128,000; 2,000,000 gives 500,000, which is four chunks;
        /// 50,000,000 gives 10,000,000. Within the middle band a quarter of the size always lies
        /// between 128,000 and 10,000,000.
        /// </summary>
        private static int GetChunkSize(long fileSizeInBytes)
        {
            if (fileSizeInBytes < MIN_FILE_SIZE_FOR_DYNAMIC_CHUNKING)
            {
                //128 KB
                return MIN_CHUNK_SIZE;
            }
            else if (fileSizeInBytes > MAX_FILE_SIZE_FOR_DYNAMIC_CHUNKING)
            {
                //10 MB
                return MAX_CHUNK_SIZE;
            }
            else
            {
                //min 128 KB, max 10 MB
                return (int)fileSizeInBytes / NUM_OF_PROGRESS_UPDATES;
            }
        }

        /// <summary>
        /// The last chunk is trimmed to the bytes left. For example, a 300,000-byte file with
        /// 128,000-byte chunks yields 128,000, 128,000 and 44,000. GetChunks checks the position
        /// before each call, so it never receives the null.
        /// </summary>
        private static byte[] GetChunkForUpload(Stream fileStream, int chunkSize)
        {
            if (fileStream.Position >= fileStream.Length)
            {
                return null;
            }

            var bytesLeft = chunkSize;
            if (fileStream.Position + chunkSize > fileStream.Length)
            {
                bytesLeft = (int)(fileStream.Length - fileStream.Position);
            }

            var data = new byte[bytesLeft];

            fileStream.Read(data, 0, bytesLeft);

            return data;
        }
    }
}
