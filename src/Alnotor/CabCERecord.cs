using System.IO;
using System.Text;

namespace Alnotor
{
    /// <summary>
    /// Запись таблицы установочного описания Windows CE (*.000): общий Id и запись в байты.
    /// Size всегда равен длине Bytes, поэтому следует за изменёнными данными.
    /// </summary>
    public abstract class CabCERecord
    {
        public ushort Id { get; set; }

        public int Size
        {
            get { return Bytes.Length; }
        }

        public byte[] Bytes
        {
            get
            {
                using (MemoryStream ms = new MemoryStream())
                using (BinaryWriter w = new BinaryWriter(ms))
                {
                    Write(w);
                    return ms.ToArray();
                }
            }
        }

        protected abstract void Write(BinaryWriter w);

        /// <summary>Reader that leaves the caller's stream open.</summary>
        protected static BinaryReader Reader(Stream stream)
        {
            return new BinaryReader(stream, Encoding.ASCII, true);
        }

        /// <summary>Reads a u16 byte length, then that many bytes of u16 string ids (the last is 0).</summary>
        protected static ushort[] ReadIds(BinaryReader r)
        {
            ushort[] ids = new ushort[r.ReadUInt16() / 2];
            for (int i = 0; i < ids.Length; i++)
                ids[i] = r.ReadUInt16();
            return ids;
        }

        protected static void WriteIds(BinaryWriter w, ushort[] ids)
        {
            w.Write((ushort)(ids.Length * 2));
            foreach (ushort id in ids)
                w.Write(id);
        }
    }
}
