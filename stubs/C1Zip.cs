// Stand-in for the third-party C1.C1Zip library (not served by any registry here): only the two
// stream classes and the members that Helper calls. It does real zlib (RFC 1950) compression by
// handing on to SharpZipLib.
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace C1.C1Zip
{
    /// <summary>
    /// Inflates a zlib stream as it is read.
    /// </summary>
    public class C1ZStreamReader : Stream
    {
        private readonly InflaterInputStream _inflater;

        public C1ZStreamReader(Stream baseStream)
        {
            _inflater = new InflaterInputStream(baseStream) { IsStreamOwner = false };
        }

        public override int Read(byte[] buffer, int offset, int count) => _inflater.Read(buffer, offset, count);

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inflater.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Deflates what is written into the base stream. Flush pushes out what is compressed so far;
    /// only Close ends the zlib stream, and it closes the base stream too.
    /// </summary>
    public class C1ZStreamWriter : Stream
    {
        private readonly DeflaterOutputStream _deflater;

        public C1ZStreamWriter(Stream baseStream)
        {
            _deflater = new DeflaterOutputStream(baseStream);
        }

        public override void Write(byte[] buffer, int offset, int count) => _deflater.Write(buffer, offset, count);
        public override void Flush() => _deflater.Flush();

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _deflater.Dispose();
            base.Dispose(disposing);
        }
    }
}
