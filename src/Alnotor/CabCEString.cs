using System.IO;
using System.Text;

namespace Alnotor
{
    /// <summary>
    /// Строка: u16 id, u16 length, length байт ASCII с завершающим NUL.
    /// </summary>
    public class CabCEString : CabCERecord
    {
        // Bytes as read (NUL and any padding included) until Data is set.
        private byte[] _data = { 0 };

        public CabCEString()
        {
        }

        public CabCEString(Stream stream)
        {
            using (BinaryReader r = Reader(stream))
            {
                Id = r.ReadUInt16();
                _data = r.ReadBytes(r.ReadUInt16());
            }
        }

        /// <summary>The text up to the first NUL; setting it stores the text and one NUL.</summary>
        public string Data
        {
            get { return Encoding.ASCII.GetString(_data).Split('\0')[0]; }
            set { _data = Encoding.ASCII.GetBytes(value + "\0"); }
        }

        protected override void Write(BinaryWriter w)
        {
            w.Write(Id);
            w.Write((ushort)_data.Length);
            w.Write(_data);
        }
    }
}
