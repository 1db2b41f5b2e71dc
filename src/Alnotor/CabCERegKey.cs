/*
 * Reads and rebuilds one registry value record. The value name and the value are kept together in
 * one byte array, split by the first NUL. Data turns that array into a typed value, chosen by two
 * type bits of the flags, and its setter encodes a value back into the array. Write emits the
 * fields in the order the constructor reads them, with the length recomputed from the array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Alnotor
{
    /// <summary>
    /// Значение реестра: u16 id, u16 id ветви, u16 подстановка переменных, u32 флаги типа,
    /// u16 length, имя значения с NUL и само значение.
    /// </summary>
    public class CabCERegKey : CabCERecord
    {
        /// <summary>
        /// Only bits 0 and 16 choose the type, and the four constants cover all their combinations.
        /// For example, flags 0x00010005 masked give 0x00010001, which is a DWORD.
        /// </summary>
        private const uint TypeMask = 0x00010001;
        private const uint TypeString = 0x00000000;
        private const uint TypeMultiString = 0x00010000;
        private const uint TypeDword = 0x00010001;
        private const uint TypeBinary = 0x00000001;

        private ushort _expandVars;
        private uint _flags;
        // Name, NUL and value as read, until Data is set.
        private byte[] _data = { 0, 0 };

        public ushort Hive { get; set; }

        public bool IsExpandVars
        {
            get { return _expandVars != 0; }
            set { _expandVars = (ushort)(value ? 1 : 0); }
        }

        public CabCERegKey()
        {
        }

        public CabCERegKey(Stream stream)
        {
            using (BinaryReader r = Reader(stream))
            {
                Id = r.ReadUInt16();
                Hive = r.ReadUInt16();
                _expandVars = r.ReadUInt16();
                _flags = r.ReadUInt32();
                _data = r.ReadBytes(r.ReadUInt16());
            }
        }

        /// <summary>
        /// One entry: value name to string, string[], int or byte[] by the type flags. Setting it
        /// encodes the first entry and changes the type bits of the flags; other bits stay.
        /// </summary>
        public Dictionary<string, object> Data
        {
            get
            {
                // The name ends at the first zero byte. With the default {0, 0}, the name is empty
                // and the value is one zero byte.
                int n = Array.IndexOf(_data, (byte)0);
                string name = Encoding.ASCII.GetString(_data, 0, n);
                byte[] v = _data.Skip(n + 1).ToArray();
                object value;
                switch (_flags & TypeMask)
                {
                    // Text stops at the first NUL, so padding after it is dropped.
                    case TypeString: value = Encoding.ASCII.GetString(v).Split('\0')[0]; break;
                    case TypeMultiString:
                        // Trailing NULs are trimmed before the split, so "a\0b\0\0" gives {"a",
                        // "b"}. An all-NUL value gives an empty array.
                        string s = Encoding.ASCII.GetString(v).TrimEnd('\0');
                        value = s.Length == 0 ? new string[0] : s.Split('\0');
                        break;
                    // Only the first four value bytes are read, in machine byte order.
                    case TypeDword: value = BitConverter.ToInt32(v, 0); break;
                    default: value = v; break;
                }
                return new Dictionary<string, object> { { name, value } };
            }
            set
            {
                // Only the first entry is used, and an empty dictionary makes First throw.
                KeyValuePair<string, object> kvp = value.First();
                uint type;
                byte[] v;
                if (kvp.Value is string)
                {
                    type = TypeString;
                    v = Encoding.ASCII.GetBytes((string)kvp.Value + "\0");
                }
                else if (kvp.Value is string[])
                {
                    type = TypeMultiString;
                    // Each string gets a NUL, plus one final NUL: {"a", "b"} becomes "a\0b\0\0",
                    // which the getter splits back. An empty array stores a single NUL.
                    v = Encoding.ASCII.GetBytes(String.Concat(((string[])kvp.Value).Select(s => s + "\0")) + "\0");
                }
                else if (kvp.Value is int)
                {
                    type = TypeDword;
                    v = BitConverter.GetBytes((int)kvp.Value);
                }
                else
                {
                    type = TypeBinary;
                    // Any other value type fails this cast with InvalidCastException.
                    v = (byte[])kvp.Value;
                }
                // Only the two type bits are replaced. For example, flags 0x00000004 set with an
                // int become 0x00010005.
                _flags = (_flags & ~TypeMask) | type;
                _data = Encoding.ASCII.GetBytes(kvp.Key + "\0").Concat(v).ToArray();
            }
        }

        protected override void Write(BinaryWriter w)
        {
            w.Write(Id);
            w.Write(Hive);
            w.Write(_expandVars);
            w.Write(_flags);
            w.Write((ushort)_data.Length);
            w.Write(_data);
        }
    }
}
