/*
 * Holds an open file's content in a MemoryStream and moves it to and from disk through gzip only
 * at open, flush and close. A write session starts empty and touches the file only when Flush or
 * TryClose runs. A read session unpacks the whole file at open and then serves every read from
 * memory. The typed Write and Read methods all go through two private helpers that check the open
 * state and the mode, so a read on a write session, or a write on a read session, just answers
 * false.
 */
namespace DALRITRO.Basic.FileSystem
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Text;

    /// <summary>
    /// A gzip-compressed file under a root folder, named by a token, read and written as a
    /// seekable stream of little-endian values. The content is kept in memory while open; Flush
    /// and TryClose write it compressed, and opening for read unpacks it. Every call answers
    /// false instead of throwing.
    /// </summary>
    public class CompressedFileIO
    {
        private readonly string mRootDir;
        private string mPath;
        private bool mWriting;
        private MemoryStream mBuffer;

        public CompressedFileIO(string rootDir)
        {
            mRootDir = rootDir;
        }

        /// <summary>True while a file is open.</summary>
        public bool IsStreamReadly
        {
            get { return mBuffer != null; }
        }

        /// <summary>Opens the file of the token: empty for writing, or unpacked for reading.</summary>
        public bool TryOpen(string token, bool write)
        {
            // Closing first flushes any write session still open, so opening a new token does not
            // lose the earlier content.
            TryClose();
            try
            {
                mPath = Path.Combine(mRootDir, token);
                mWriting = write;
                if (write)
                {
                    Directory.CreateDirectory(mRootDir);
                    mBuffer = new MemoryStream();
                    return true;
                }
                // A missing file answers false, and mBuffer stays null from the TryClose above, so
                // IsStreamReadly stays false.
                if (!File.Exists(mPath))
                    return false;
                MemoryStream buffer = new MemoryStream();
                using (FileStream file = File.OpenRead(mPath))
                using (GZipStream zip = new GZipStream(file, CompressionMode.Decompress))
                {
                    zip.CopyTo(buffer);
                }
                buffer.Position = 0;
                mBuffer = buffer;
                return true;
            }
            catch (Exception)
            {
                // Any failure while unpacking leaves the object closed. mPath and mWriting keep
                // the values set above until the next open.
                mBuffer = null;
                return false;
            }
        }

        /// <summary>Writes the file out when it was opened for writing, then closes it.</summary>
        public bool TryClose()
        {
            if (mBuffer == null)
                return false;
            bool result = Flush();
            mBuffer = null;
            return result;
        }

        /// <summary>Writes the whole content, compressed, to the file.</summary>
        public bool Flush()
        {
            if (mBuffer == null)
                return false;
            // A read session has nothing to write, so flushing it succeeds without touching the
            // file.
            if (!mWriting)
                return true;
            try
            {
                using (FileStream file = File.Create(mPath))
                using (GZipStream zip = new GZipStream(file, CompressionLevel.Optimal))
                {
                    // GetBuffer can return an array longer than the content, so Length bounds the
                    // write. The whole content is written whatever the current position is, and
                    // File.Create replaces the earlier file.
                    zip.Write(mBuffer.GetBuffer(), 0, (int)mBuffer.Length);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Seek(long offset, SeekOrigin origin)
        {
            if (mBuffer == null)
                return false;
            try
            {
                // MemoryStream throws on a negative target, and that becomes false. Seeking past
                // the end is allowed, and a later write there fills the gap with zeros.
                mBuffer.Seek(offset, origin);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Seek(int position)
        {
            return Seek(position, SeekOrigin.Begin);
        }

        public bool GetPosition(out long position)
        {
            position = mBuffer == null ? 0 : mBuffer.Position;
            return mBuffer != null;
        }

        public bool WriteByte(byte value)
        {
            return Write(new byte[] { value });
        }

        public bool WriteInt16(short value)
        {
            return Write(BitConverter.GetBytes(value));
        }

        public bool WriteInt32(int value)
        {
            return Write(BitConverter.GetBytes(value));
        }

        /// <summary>The byte count as an unsigned 16-bit value, then the UTF-8 bytes.</summary>
        public bool WriteUtf8String(string value)
        {
            // Null is written as an empty string. A text over 65535 bytes answers false before
            // anything is written.
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            if (bytes.Length > ushort.MaxValue)
                return false;
            return Write(BitConverter.GetBytes((ushort)bytes.Length)) && Write(bytes);
        }

        public bool ReadByte(out byte value)
        {
            byte[] bytes;
            bool ok = Read(1, out bytes);
            value = ok ? bytes[0] : (byte)0;
            return ok;
        }

        public bool ReadInt16(out short value)
        {
            byte[] bytes;
            bool ok = Read(2, out bytes);
            value = ok ? BitConverter.ToInt16(bytes, 0) : (short)0;
            return ok;
        }

        public bool ReadInt32(out int value)
        {
            byte[] bytes;
            bool ok = Read(4, out bytes);
            value = ok ? BitConverter.ToInt32(bytes, 0) : 0;
            return ok;
        }

        public bool ReadUtf8String(out string value)
        {
            byte[] bytes;
            value = null;
            if (!Read(2, out bytes))
                return false;
            int length = BitConverter.ToUInt16(bytes, 0);
            // If the prefix is read but the body is too short, the answer is false and the
            // position stays two bytes on, past the prefix.
            if (!Read(length, out bytes))
                return false;
            value = Encoding.UTF8.GetString(bytes);
            return true;
        }

        private bool Write(byte[] bytes)
        {
            if (mBuffer == null || !mWriting)
                return false;
            mBuffer.Write(bytes, 0, bytes.Length);
            return true;
        }

        private bool Read(int count, out byte[] bytes)
        {
            bytes = new byte[count];
            // The remaining length is checked first, so a short read answers false without
            // consuming any bytes.
            if (mBuffer == null || mBuffer.Length - mBuffer.Position < count)
                return false;
            mBuffer.Read(bytes, 0, count);
            return true;
        }
    }
}
