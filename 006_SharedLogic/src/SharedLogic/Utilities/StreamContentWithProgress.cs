/*
 * Sends a stream as HTTP content in pieces of up to 4096 bytes and, after each piece, reports
 * through a callback the fraction already sent as a value from 0 toward 1. The stream's Length is
 * read on every loop pass, so the source must report a length.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace SharedLogic.Utilities
{
    public class StreamContentWithProgress : StreamContent
    {
        private const int chunkSize = 4096;
        private readonly Action<double> progress;
        private readonly Stream internalStream;
        private readonly byte[] bytes = new byte[chunkSize];

        public StreamContentWithProgress(Stream stream, Action<double> _progress) : base(stream)
        {
            internalStream = stream;
            progress = _progress;
        }

        /// <summary>
        /// Progress is computed before position advances and with integer percent. For a 10000-byte
        /// stream the calls are 0, 0.40 and 0.81, from 100*4096/10000 = 40 and 100*8192/10000 = 81,
        /// and 1 is never reported.
        /// </summary>
        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            long position = 0;

            while (position < internalStream.Length)
            {
                int read = await internalStream.ReadAsync(bytes, 0, (int)Math.Min(chunkSize, internalStream.Length - position));
                await stream.WriteAsync(bytes, 0, read);
                progress(Convert.ToDouble(100 * position / internalStream.Length) / 100d);
                position += read;
            }
        }

        /// <summary>
        /// A known length lets the content report its size up front; a stream that throws on Length
        /// gives -1 and false.
        /// </summary>
        protected override bool TryComputeLength(out long length)
        {
            try
            {
                length = internalStream.Length;
                return true;
            }
            catch (Exception)
            {
                length = -1;
                return false;
            }
        }
    }
}
