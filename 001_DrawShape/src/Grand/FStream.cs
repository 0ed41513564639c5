/*
 * Reader and writer over an in-memory buffer for diagram records. Numbers go through BitConverter
 * in the machine's byte order, booleans take one byte, and text is a byte count followed by the
 * encoded bytes. Reads must follow the same order as the writes.
 */
using System;
using System.IO;
using System.Text;

namespace Grand
{
    /// <summary>
    /// 节头数据的读写流（整数4字节，布尔1字节，文字为4字节长度加字节）
    /// </summary>
    public class FStream : MemoryStream
    {
        public FStream()
        {
        }

        public FStream(byte[] data) : base(data)
        {
        }

        private byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            // A short read raises EndOfStreamException, so a truncated record fails instead of
            // yielding zeros.
            if (Read(bytes, 0, count) != count)
                throw new EndOfStreamException();
            return bytes;
        }

        public int ReadInt32()
        {
            return BitConverter.ToInt32(ReadBytes(4), 0);
        }

        public float ReadFloat()
        {
            return BitConverter.ToSingle(ReadBytes(4), 0);
        }

        public bool ReadBool()
        {
            return ReadBytes(1)[0] != 0;
        }

        public string ReadText(Encoding enc)
        {
            int len = ReadInt32();
            // A length of zero or less gives an empty string without consuming any bytes.
            return len <= 0 ? "" : enc.GetString(ReadBytes(len));
        }

        public void WriteInt32(int v)
        {
            Write(BitConverter.GetBytes(v), 0, 4);
        }

        public void WriteFloat(float v)
        {
            Write(BitConverter.GetBytes(v), 0, 4);
        }

        public void WriteBool(bool v)
        {
            WriteByte(v ? (byte)1 : (byte)0);
        }

        public void WriteText(string s, Encoding enc)
        {
            // null is written like an empty string and reads back as "".
            byte[] bytes = enc.GetBytes(s ?? "");
            WriteInt32(bytes.Length);
            Write(bytes, 0, bytes.Length);
        }
    }
}
