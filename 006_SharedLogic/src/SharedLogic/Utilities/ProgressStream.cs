/*
 * Wraps another stream, forwards its members to it, and raises events after each read or write so
 * callers can follow a transfer's progress. Each read or write first raises a direction-specific
 * event, BytesRead or BytesWritten, and then BytesMoved. Each event carries a
 * ProgressStreamReportEventArgs with the count moved, the length and the position. Disposing the
 * wrapper also disposes the inner stream and raises Disposed.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SharedLogic.Utilities
{
    public class ProgressStream : Stream
    {
        /// <summary>
        /// Set only in the constructor, which rejects null, so other members use it without checks.
        /// </summary>
        private Stream _innerStream;
        /// <summary>
        /// Running total of bytes moved in both directions. It grows only while BytesMoved has
        /// subscribers and is used only as the fallback position when the inner stream can't report
        /// one.
        /// </summary>
        private long _bytesRead = 0;

        public event ProgressStreamReportDelegate BytesRead;
        public event ProgressStreamReportDelegate BytesWritten;
        public event ProgressStreamReportDelegate BytesMoved;
        public event EventHandler Disposed;

        public ProgressStream(Stream streamToReportOn)
        {
            if (streamToReportOn != null)
                _innerStream = streamToReportOn;
            else
                throw new ArgumentNullException("streamToReportOn");
        }

        /// <summary>
        /// Length is sent as -1 for a non-seekable inner stream, because Stream.Length throws
        /// NotSupportedException on such streams.
        /// </summary>
        protected virtual void OnBytesRead(int bytesMoved)
        {
            if(BytesRead != null)
            {
                var e = new ProgressStreamReportEventArgs(bytesMoved, CanSeek ? Length : -1, Position, true);
                BytesRead.Invoke(this, e);
            }
        }
        protected virtual void OnBytesWritten(int bytesMoved)
        {
            if(BytesWritten != null)
            {
                var e = new ProgressStreamReportEventArgs(bytesMoved, CanSeek ? Length : -1, Position, false);
                BytesWritten.Invoke(this, e);
            }
        }
        /// <summary>
        /// Unlike the other two, this asks the inner stream directly and, on any exception, falls
        /// back to -1 for length and the running total for position. Example: on a non-seekable
        /// stream after two 4096-byte reads, the args carry length -1 and position 8192.
        /// </summary>
        protected virtual void OnBytesMoved(int bytesMoved, bool isRead)
        {
            if(BytesMoved != null)
            {
                _bytesRead += bytesMoved;
                ProgressStreamReportEventArgs e = null;

                try
                {
                    e = new ProgressStreamReportEventArgs(bytesMoved, _innerStream.Length, _innerStream.Position, isRead);

                }
                catch
                {
                    e = new ProgressStreamReportEventArgs(bytesMoved, -1, _bytesRead, isRead);
                }

                BytesMoved.Invoke(this, e);
            }
        }
        protected virtual void OnDisposed()
        {
            if(Disposed != null)
                Disposed.Invoke(this, new EventArgs());
        }

        public override bool CanRead => _innerStream.CanRead;
        public override bool CanSeek => _innerStream.CanSeek;
        public override bool CanWrite => _innerStream.CanWrite;
        public override void Flush() => _innerStream.Flush();
        public override long Length => _innerStream.Length;
        /// <summary>
        /// The getter returns 0 instead of throwing when the inner stream can't report a position,
        /// which lets OnBytesRead and OnBytesWritten build their args for non-seekable streams.
        /// </summary>
        public override long Position
        {
            get
            {
                try
                {
                    return _innerStream.Position;
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                _innerStream.Position = value;
            }
        }
        /// <summary>
        /// Events fire after the inner read finishes, with the count actually read. That count can
        /// be below count, and is 0 at end of stream, which still raises both events.
        /// </summary>
        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            var read = await _innerStream.ReadAsync(buffer, offset, count, cancellationToken);
            OnBytesRead(read);
            OnBytesMoved(read, true);

            return read;
        }
        public override int Read(byte[] buffer, int offset, int count)
        {
            var readBytes = _innerStream.Read(buffer, offset, count);
            OnBytesRead(readBytes);
            OnBytesMoved(readBytes, true);

            return readBytes;
        }
        public override long Seek(long offset, SeekOrigin origin) => _innerStream.Seek(offset, origin);
        public override void SetLength(long value) => _innerStream.SetLength(value);
        /// <summary>
        /// Write events report the requested count, because the inner write either takes all of it
        /// or throws before any event is raised.
        /// </summary>
        public override async Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            await _innerStream.WriteAsync(buffer, offset, count, cancellationToken);
            OnBytesWritten(count);
            OnBytesMoved(count, false);
        }
        public override void Write(byte[] buffer, int offset, int count)
        {
            _innerStream.Write(buffer, offset, count);
            OnBytesWritten(count);
            OnBytesMoved(count, false);
        }

        /// <summary>
        /// Hides Stream.Dispose rather than overriding it, so it runs only when called through a
        /// ProgressStream-typed reference. A using statement goes through IDisposable, which maps
        /// to Stream.Dispose and reaches the Dispose(bool) override instead.
        /// </summary>
        public new void Dispose()
        {
            _innerStream.Dispose();
            base.Dispose();

            OnDisposed();
        }
        /// <summary>
        /// Disposes the inner stream before the base cleanup and raises Disposed afterwards,
        /// whatever the disposing flag is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _innerStream.Dispose();
            base.Dispose(disposing);

            OnDisposed();
        }
    }

    /// <summary>
    /// Values can be set only through the four-argument constructor. The parameterless one leaves
    /// them at zero and false, and a StreamLength of -1 means the length was unknown.
    /// </summary>
    public class ProgressStreamReportEventArgs : EventArgs
    {
        public long BytesMoved { get; private set; }
        public long StreamLength { get; private set; }
        public long StreamPosition { get; private set; }
        public bool WasRead { get; private set; }

        public ProgressStreamReportEventArgs()
        {

        }

        public ProgressStreamReportEventArgs(long bytesMoved, long streamLength, long streamPosition, bool wasRead) : this()
        {
            BytesMoved = bytesMoved;
            StreamLength = streamLength;
            StreamPosition = streamPosition;
            WasRead = wasRead;
        }
    }
}
