using System.IO;

namespace Alnotor
{
    /// <summary>
    /// Ярлык: u16 id, u16 (неизвестно), u16 базовый каталог, u16 id цели, u16 тип (0 каталог,
    /// 1 файл), u16 length, ids строк пути ярлыка, последний 0.
    /// </summary>
    public class CabCELink : CabCERecord
    {
        private ushort _unknown;
        private ushort _baseDirectory;
        private ushort _target;
        private ushort _type;
        private ushort[] _ids = { 0 };

        public CabCELink()
        {
        }

        public CabCELink(Stream stream)
        {
            using (BinaryReader r = Reader(stream))
            {
                Id = r.ReadUInt16();
                _unknown = r.ReadUInt16();
                _baseDirectory = r.ReadUInt16();
                _target = r.ReadUInt16();
                _type = r.ReadUInt16();
                _ids = ReadIds(r);
            }
        }

        protected override void Write(BinaryWriter w)
        {
            w.Write(Id);
            w.Write(_unknown);
            w.Write(_baseDirectory);
            w.Write(_target);
            w.Write(_type);
            WriteIds(w, _ids);
        }
    }
}
