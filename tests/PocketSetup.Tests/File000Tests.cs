/*
 * Tests the descriptor type File000 and its record types. Descriptors are built in memory from
 * strings, registry hives, keys, directories and files, then saved to a temporary file and read
 * back, checking that ids, value types and raw record bytes survive. Records parsed from hand-made
 * byte arrays must give back their exact bytes. Changing a key's value type must keep its other
 * flag bits, and equal hives and strings must share one id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Alnotor;
using Xunit;

namespace PocketSetup.Tests
{
    public class File000Tests
    {
        /// <summary>
        /// The root goes into a hive's Root field and the parts "Software" and "Alnotor" become
        /// strings, as SavedDescriptorReadsBackEqual asserts.
        /// </summary>
        private const string Path0 = @"HKEY_LOCAL_MACHINE\Software\Alnotor";

        /// <summary>
        /// Parses one record from a literal byte list by wrapping the bytes in a MemoryStream and
        /// passing it to the record's constructor.
        /// </summary>
        private static T Read<T>(Func<Stream, T> read, params byte[] bytes)
        {
            return read(new MemoryStream(bytes));
        }

        /// <summary>
        /// Save must report success before the copy is read; the temporary file is deleted before
        /// the read copy is returned.
        /// </summary>
        private static File000 SaveAndRead(File000 f)
        {
            string path = Path.GetTempFileName();
            Assert.True(f.Save(path));
            File000 g = new File000(path);
            File.Delete(path);
            return g;
        }

        [Fact]
        public void SavedDescriptorReadsBackEqual()
        {
            File000 f = new File000("Alnotor", "Alnotor Ltd");
            ushort app = f.AddString("Client");
            f.AddKey(Path0, "Url", "http://server/ws");
            f.AddKey(Path0, "Servers", new[] { "a", "bc" });
            f.AddKey(Path0, "Port", 8080);
            f.AddKey(Path0, "Blob", new byte[] { 1, 2, 3 });
            // The (byte) cast keeps only the low byte of the string id, which is enough here
            // because "Client" is the first string added.
            f.Dirs.Add(Read(s => new CabCEDirectory(s), 1, 0, 4, 0, (byte)app, 0, 0, 0));
            // The 4 before the name is the byte count of "a.b" plus its terminating zero.
            f.Files.Add(Read(s => new CabCEFile(s), 1, 0, 1, 0, 0, 0, 0, 0, 0, 0, 4, 0, (byte)'a', (byte)'.', (byte)'b', 0));

            File000 g = SaveAndRead(f);

            Assert.Equal("Alnotor", g.AppName);
            Assert.Equal("Alnotor Ltd", g.Provider);
            // "Client" keeps the first id; the hive path then adds "Software" and "Alnotor". The
            // root name itself is not stored as a string.
            Assert.Equal(new[] { "Client", "Software", "Alnotor" }, g.Strings.Select(s => s.Data));
            Assert.Equal(3, g.Hives.Single().Root);
            // The hive lists string ids 2 and 3 ("Software", "Alnotor") followed by a terminating
            // 0.
            Assert.Equal(new ushort[] { 2, 3, 0 }, g.Hives[0].Data);
            Assert.Equal(new object[] { "http://server/ws", new[] { "a", "bc" }, 8080, new byte[] { 1, 2, 3 } },
                g.Keys.Select(k => k.Data.Values.Single()));
            Assert.Equal(new[] { "Url", "Servers", "Port", "Blob" }, g.Keys.Select(k => k.Data.Keys.Single()));
            // The u32 at offset 6 of each key record holds its value type: 0 for a string, 0x10000
            // for a string array, 0x10001 for an int and 1 for bytes.
            Assert.Equal(new uint[] { 0, 0x10000, 0x10001, 1 }, g.Keys.Select(k => BitConverter.ToUInt32(k.Bytes, 6)));
            // The payload after the 12-byte head holds the value name, each array item ending in a
            // zero, and one extra zero closing the list.
            Assert.Equal("Servers\0a\0bc\0\0", Encoding.ASCII.GetString(g.Keys[1].Bytes, 12, g.Keys[1].Size - 12));
            Assert.Equal(f.GetBytes(), g.GetBytes());
        }

        [Fact]
        public void SectionsPast64KAreFoundBehindTheHundredByteHeader()
        {
            // The header struct must marshal to exactly 100 bytes. Two 40000-character strings
            // then push the key section to an offset above 65535.
            Assert.Equal(100, Marshal.SizeOf(typeof(File000.HEADERDATA)));
            File000 f = new File000("A", "B");
            f.AddString(new string('a', 40000));
            f.AddString(new string('b', 40000));
            f.AddKey(Path0, "Url", "x");
            Assert.Equal("x", SaveAndRead(f).Keys.Single().Data["Url"]);
        }

        [Fact]
        public void UnknownFieldsAreWrittenBack()
        {
            // Key with the no-overwrite bit 0x2 on a string value "Name"="v"; file with unknown u16 7.
            byte[] key = { 1, 0, 2, 0, 1, 0, 2, 0, 0, 0, 7, 0, (byte)'N', (byte)'a', (byte)'m', (byte)'e', 0, (byte)'v', 0 };
            // Like the key above it, the file, hive and link records carry fields the types do not
            // interpret, and Bytes must return them unchanged.
            byte[] file = { 3, 0, 1, 0, 7, 0, 0x10, 0, 0, 0x40, 2, 0, (byte)'a', 0 };
            byte[] hive = { 2, 0, 3, 0, 9, 0, 4, 0, 5, 0, 0, 0 };
            byte[] link = { 1, 0, 5, 0, 0, 0, 3, 0, 1, 0, 4, 0, 6, 0, 0, 0 };
            Assert.Equal(key, Read(s => new CabCERegKey(s), key).Bytes);
            Assert.Equal(file, Read(s => new CabCEFile(s), file).Bytes);
            Assert.Equal(hive, Read(s => new CabCERegHive(s), hive).Bytes);
            Assert.Equal(link, Read(s => new CabCELink(s), link).Bytes);
        }

        [Fact]
        public void NewValueTypeKeepsOtherFlagBits()
        {
            // The flags at offset 6 are 2 (the no-overwrite bit) with a string value type.
            CabCERegKey k = Read(s => new CabCERegKey(s), 1, 0, 2, 0, 0, 0, 2, 0, 0, 0, 3, 0, (byte)'N', 0, 0);
            k.Data = new Dictionary<string, object> { { "N", 5 } };
            // The int type 0x10001 combined with the kept bit 0x2 gives 0x00010003, stored
            // little-endian as 3,0,1,0.
            Assert.Equal(new byte[] { 3, 0, 1, 0 }, k.Bytes.Skip(6).Take(4));
            Assert.Equal(5, k.Data["N"]);
        }

        [Fact]
        public void RewrittenStringsChangeLength()
        {
            File000 f = new File000("A", "B");
            // Both the hive part "Other" and the value contain text that grows by five characters
            // when rewritten, so sizes must be recomputed on save.
            f.AddKey(@"HKEY_CURRENT_USER\Other", "Dir", @"\Other\Data");
            File000 g = SaveAndRead(f);
            // As CreateNewCab does: strings rewritten, each key's Data replaced while it is enumerated.
            foreach (CabCEString s in g.Strings)
                s.Data = s.Data.Replace("Other", "Main Store");
            // Data is reassigned while its old dictionary is still being enumerated, and the loop
            // must keep running.
            foreach (CabCERegKey k in g.Keys)
                foreach (KeyValuePair<string, object> kvp in k.Data)
                    k.Data = new Dictionary<string, object> { { kvp.Key, ((string)kvp.Value).Replace("Other", "Main Store") } };
            File000 h = SaveAndRead(g);
            Assert.Equal("Main Store", h.Strings[0].Data);
            Assert.Equal(@"\Main Store\Data", h.Keys[0].Data["Dir"]);
            // HKEY_CURRENT_USER is stored as root 2, where HKEY_LOCAL_MACHINE above gave 3.
            Assert.Equal(2, h.Hives[0].Root);
        }

        [Fact]
        public void EqualHiveAndStringGiveSameId()
        {
            File000 f = new File000("A", "B");
            ushort id = f.AddRegistryHive(Path0);
            Assert.Equal(id, f.AddRegistryHive(Path0));
            // The short form HKLM is not accepted: it returns 65535, and AddKey then fails without
            // adding either a key or a hive.
            Assert.Equal(65535, f.AddRegistryHive(@"HKLM\Software"));
            Assert.False(f.AddKey(@"HKLM\Software", "N", 1));
            Assert.Empty(f.Keys);
            Assert.Single(f.Hives);
            // "Alnotor" already exists from the hive path, so both calls return that id and the
            // count stays at the two hive strings.
            Assert.Equal(f.AddString("Alnotor"), f.AddString("Alnotor"));
            Assert.Equal(2, f.Strings.Count);
        }
    }
}
