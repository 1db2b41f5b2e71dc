using System.IO;

namespace Alnotor
{
    /// <summary>
    /// Каталог: u16 id, u16 length, ids строк пути (u16), последний 0.
    /// </summary>
    public class CabCEDirectory : CabCERecord
    {
        private ushort[] _ids = { 0 };

        public CabCEDirectory()
        {
        }

        public CabCEDirectory(Stream stream)
        {
            using (BinaryReader r = Reader(stream))
            {
                Id = r.ReadUInt16();
                _ids = ReadIds(r);
            }
        }

        protected override void Write(BinaryWriter w)
        {
            w.Write(Id);
            WriteIds(w, _ids);
        }
    }
}
