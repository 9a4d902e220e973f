// Stands in for the SmartFoxServer 2X client API: the framing both ends of our TCP link use.
// A frame is an int32 length (little-endian) and the binary SFSObject {c: command, p: parameters}.
using System;
using System.IO;
using Sfs2X.Entities.Data;

namespace Sfs2X.Core
{
    public static class PacketIO
    {
        public const int MaxFrame = 1 << 20;

        public static void Write(Stream stream, string cmd, ISFSObject param)
        {
            SFSObject frame = new SFSObject();
            frame.PutUtfString("c", cmd);
            frame.PutSFSObject("p", param ?? new SFSObject());
            byte[] body = frame.ToBinary();
            byte[] packet = new byte[body.Length + 4];
            BitConverter.TryWriteBytes(new Span<byte>(packet, 0, 4), body.Length);
            Buffer.BlockCopy(body, 0, packet, 4, body.Length);
            stream.Write(packet, 0, packet.Length);
            stream.Flush();
        }

        // Returns false when the stream ends cleanly between frames.
        public static bool Read(Stream stream, out string cmd, out ISFSObject param)
        {
            cmd = null;
            param = null;
            byte[] head = new byte[4];
            if (!ReadFully(stream, head))
                return false;
            int length = BitConverter.ToInt32(head, 0);
            if (length < 0 || length > MaxFrame)
                throw new InvalidDataException("bad frame length " + length);
            byte[] body = new byte[length];
            if (!ReadFully(stream, body))
                throw new EndOfStreamException();
            ISFSObject frame = SFSObject.NewFromBinaryData(body);
            cmd = frame.GetUtfString("c");
            param = frame.GetSFSObject("p") ?? new SFSObject();
            return true;
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    if (read == 0)
                        return false;
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return true;
        }
    }
}
