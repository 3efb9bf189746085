// Stand-in for Forks.Utils.IO.SubStream: the part of a stream from its position at the start, as a stream of its own.
using System;
using System.IO;

namespace Forks.Utils.IO {

    /// <summary>Reads and writes the inner stream from the offset it had when wrapped; closing it leaves the inner stream open.</summary>
    public class SubStream : Stream {

        private readonly Stream mInner;
        private readonly long mOffset;
        private readonly Action<SubStream> mOnDispose;

        public SubStream(Stream inner) : this(inner, null) { }

        public SubStream(Stream inner, Action<SubStream> onDispose) {
            mInner = inner;
            mOffset = inner.CanSeek ? inner.Position : 0;
            mOnDispose = onDispose;
        }

        public override bool CanRead { get { return mInner.CanRead; } }
        public override bool CanSeek { get { return mInner.CanSeek; } }
        public override bool CanWrite { get { return mInner.CanWrite; } }
        public override long Length { get { return mInner.Length - mOffset; } }

        public override long Position {
            get { return mInner.Position - mOffset; }
            set { mInner.Position = value + mOffset; }
        }

        public override void Flush() { mInner.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { return mInner.Read(buffer, offset, count); }
        public override void Write(byte[] buffer, int offset, int count) { mInner.Write(buffer, offset, count); }
        public override void SetLength(long value) { mInner.SetLength(value + mOffset); }

        public override long Seek(long offset, SeekOrigin origin) {
            return mInner.Seek(origin == SeekOrigin.Begin ? offset + mOffset : offset, origin) - mOffset;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && mOnDispose != null) mOnDispose(this);
            base.Dispose(disposing);
        }
    }
}
