using System.IO;
using System.Linq;

namespace Alnotor
{
    /// <summary>
    /// Ветвь реестра: u16 id, u16 корень (1 HKCR, 2 HKCU, 3 HKLM, 4 HKU), u16 (неизвестно),
    /// u16 length, ids строк пути, последний 0.
    /// </summary>
    public class CabCERegHive : CabCERecord
    {
        private ushort _unknown;

        public ushort Root { get; set; }

        /// <summary>String ids of the path, ending in 0.</summary>
        public ushort[] Data { get; set; } = new ushort[] { 0 };

        public CabCERegHive()
        {
        }

        public CabCERegHive(Stream stream)
        {
            using (BinaryReader r = Reader(stream))
            {
                Id = r.ReadUInt16();
                Root = r.ReadUInt16();
                _unknown = r.ReadUInt16();
                Data = ReadIds(r);
            }
        }

        /// <summary>Same root and same path ids; Id does not count.</summary>
        public override bool Equals(object obj)
        {
            CabCERegHive other = obj as CabCERegHive;
            return other != null && other.Root == Root && other.Data.SequenceEqual(Data);
        }

        public override int GetHashCode()
        {
            int hash = Root;
            foreach (ushort id in Data)
                hash = hash * 31 + id;
            return hash;
        }

        protected override void Write(BinaryWriter w)
        {
            w.Write(Id);
            w.Write(Root);
            w.Write(_unknown);
            WriteIds(w, Data);
        }
    }
}
