/*
 * Reads one file record from a stream and writes it back as bytes. The constructor consumes the
 * fields in the order Write emits them, so an unchanged record yields the same bytes. The name is
 * kept as raw bytes, with its NUL.
 */
using System.IO;

namespace Alnotor
{
    /// <summary>
    /// Файл: u16 id, u16 id каталога, u16 (неизвестно), u32 флаги, u16 length, имя с завершающим NUL.
    /// </summary>
    public class CabCEFile : CabCERecord
    {
        private ushort _directory;
        private ushort _unknown;
        private uint _flags;
        private byte[] _name = { 0 };

        public CabCEFile()
        {
        }

        public CabCEFile(Stream stream)
        {
            using (BinaryReader r = Reader(stream))
            {
                Id = r.ReadUInt16();
                _directory = r.ReadUInt16();
                _unknown = r.ReadUInt16();
                _flags = r.ReadUInt32();
                // The u16 length comes first, then that many name bytes; near the end of the
                // stream ReadBytes can return fewer.
                _name = r.ReadBytes(r.ReadUInt16());
            }
        }

        protected override void Write(BinaryWriter w)
        {
            w.Write(Id);
            w.Write(_directory);
            w.Write(_unknown);
            w.Write(_flags);
            // The prefix is taken from the stored array, so it always matches the bytes written
            // after it.
            w.Write((ushort)_name.Length);
            w.Write(_name);
        }
    }
}
