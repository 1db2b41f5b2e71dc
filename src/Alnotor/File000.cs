/*
 * Reads, builds and writes a binary installer descriptor: a 100-byte marshaled header, the ASCII
 * application name and provider, and then six tables of strings, directories, files, registry
 * hives, registry keys and links. The file-name constructor reads the header first and then seeks
 * to each table's offset to read that table's counted entries. The other constructor starts empty;
 * AddString and AddKey fill the lists, and registry paths are stored as ids into the string table.
 * GetBytes works out counts and offsets, lays the payload out in list order and marshals the
 * header over the first 100 bytes, and Save writes that buffer to disk.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Alnotor
{
    /// <summary>
    /// Holds one descriptor in memory; the header fields reflect the lists only after GetBytes has
    /// recalculated them.
    /// </summary>
    internal class File000
    {       
        /// <summary>
        /// Field order and types set the byte layout of the descriptor header, so reordering or
        /// resizing a field moves every later field. Pack 4 keeps the marshaled size at the 100
        /// bytes that the fields add up to.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct HEADERDATA
        {
            public uint signature;
            public uint reserved1;
            public uint cbLength;			/* Total encoded length, small so we can break up I/O */
            public uint reserved2;
            public uint reserved3;
            public uint targetArch;		/* Target architecture flags */
            public Int64 minversion;	/* Minimum OS version */
            public Int64 maxversion;	/* Maximum OS version */
            public Int64 buildversion;	/* Build version */
            public UInt16 cStrings;      /* Total number of strings */
            public UInt16 cDirs;         /* Total number of directories */
            public UInt16 cFiles;        /* Total number of file descriptors */
            public UInt16 cRegHives;     /* Total number of registry hives */
            public UInt16 cRegKeys;      /* Total number of registry keys */
            public UInt16 cLinks;        /* Total number of link descriptors */
            public UInt32 offStrings;    /* File offset of the string table */
            public UInt32 offDirs;		/* File offset of the directory table */
            public UInt32 offFiles;		/* File offset of the file table */
            public UInt32 offRegHives;	/* File offset of the reg hives table */
            public UInt32 offRegKeys;	/* File offset of the registry key table */
            public UInt32 offLinks;		/* File offset of the link table */
            public UInt16 offAppName;	/* File offset of the Application Name string */
            public UInt16 cbAppName;		/* Total encoded length of the Application Name string */
            public UInt16 offProvider;	/* File offset of the Provider string */
            public UInt16 cbProvider;	/* Total encoded length of the Provider string */
            public UInt16 offUnsupported;/* OS or device unsupported dialog-string */
            public UInt16 cbUnsupported;	/* Total encoded length of unsupported-dialog string */
            public uint reserved4;
        }

        /// <summary>
        /// Raw ASCII bytes of the name exactly as stored; when loaded from a file they may include
        /// NUL padding, which the properties trim.
        /// </summary>
        private byte[] _bAppName;
        private byte[] _bProvider;
        /// <summary>
        /// Decodes as ASCII and strips NUL characters from both ends only, so other padding such as
        /// spaces stays.
        /// </summary>
        public string AppName { get { string str = System.Text.Encoding.ASCII.GetString(_bAppName); return str.Trim(new char[] { '\0' }); } }
        public string Provider { get { string str = System.Text.Encoding.ASCII.GetString(_bProvider); return str.Trim(new char[] { '\0' }); } }
        /// <summary>
        /// Set by _ReadHeader when loading, and rewritten by GetBytes on each serialisation.
        /// </summary>
        private HEADERDATA _header;
        /// <summary>
        /// HEADERDATA is a struct, so callers get a copy and changes to it never reach _header.
        /// </summary>
        public HEADERDATA Header { get { return _header; } }
        /// <summary>
        /// Public lists that GetBytes serialises in their current order; each table's offset in the
        /// output depends on the sizes of all earlier tables.
        /// </summary>
        public List<CabCEString> Strings;
        public List<CabCEDirectory> Dirs;
        public List<CabCEFile> Files;
        public List<CabCERegHive> Hives;
        public List<CabCERegKey> Keys;
        public List<CabCELink> Links;

        /// <summary>
        /// Must equal the marshaled size of HEADERDATA, because GetHeader and GetBytes copy exactly
        /// this many bytes.
        /// </summary>
        private int _nHeaderSize = 100;

        /// <summary>
        /// Open only while the file-name constructor runs; it is closed in that constructor's
        /// finally block.
        /// </summary>
        private Stream _stream;

        /// <summary>
        /// Creates an empty descriptor with a zeroed header; GetBytes never sets signature,
        /// reserved fields, targetArch or the version fields, so they stay zero in the output.
        /// </summary>
        public File000(string strAppName, string strProvider)
        {
            // No terminating NUL is added, so the stored length is exactly the byte count of the
            // string.
            _bAppName = System.Text.Encoding.ASCII.GetBytes(strAppName);
            _bProvider = System.Text.Encoding.ASCII.GetBytes(strProvider);
            _header = new HEADERDATA();

            Strings = new List<CabCEString>();
            Dirs = new List<CabCEDirectory>();
            Files = new List<CabCEFile>();
            Hives = new List<CabCERegHive>();
            Keys = new List<CabCERegKey>();
            Links = new List<CabCELink>();
        }

        /// <summary>
        /// The readers must run in this order only for _ReadHeader, because every later reader
        /// seeks using offsets and counts from _header.
        /// </summary>
        public File000(string strFileName)
        {
            // Opened before the try, so a missing file throws here with nothing left to close.
            _stream = File.OpenRead(strFileName);

            try
            {
                _ReadHeader();
                _ReadStrings();
                _ReadDirs();
                _ReadFiles();
                _ReadRegHives();
                _ReadRegKeys();
                _ReadLinks();
            }
            finally
            {
                // Runs on both success and failure; an exception from a reader still propagates to
                // the caller after the stream is released.
                _stream.Close();
                _stream.Dispose();
            }
        }

        /// <summary>
        /// Reports failure as false after logging, never by throwing.
        /// </summary>
        public bool Save(string strFileName)
        {
            try
            {
                // Built before the file is opened, so a failure here leaves any existing file
                // untouched; FileMode.Create then truncates it.
                byte[] b = GetBytes();
                using (BinaryWriter stream = new BinaryWriter(File.Open(strFileName, FileMode.Create, FileAccess.Write, FileShare.Read)))
                {
                    stream.Write(b);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Write("File000.Save " + strFileName, ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the id of an existing entry with identical, case-sensitive text; otherwise it
        /// adds one with the highest existing id plus one. For example, with ids 1, 2 and 5 a new
        /// string gets 6, and the first string in an empty list gets 1.
        /// </summary>
        public ushort AddString(string str)
        {
            ushort u = 0;
            foreach (CabCEString s in Strings)
            {
                if (s.Data == str) return s.Id;
                if (s.Id > u) u = s.Id;
            }

            u++;
            CabCEString Str = new CabCEString();
            Str.Id = u;
            Str.Data = str;
            Strings.Add(Str);
            return u;
        }

        /// <summary>
        /// The new id is the highest existing hive id plus one, but it is used only if no equal
        /// hive already exists. Returns 65535 when the first path segment is not one of the four
        /// root names, matched exactly and case-sensitively.
        /// </summary>
        public ushort AddRegistryHive(string strPath)
        {
            ushort u = 0;
            foreach (CabCERegHive h in Hives)
            {
                if (h.Id > u) u = h.Id;
            }
            u++;

            CabCERegHive hive = new CabCERegHive();
            hive.Id = u;

            // For example, "HKEY_LOCAL_MACHINE\Software\Foo" gives root 3 and Data [id of
            // "Software", id of "Foo", 0]. An empty path splits into one empty segment and falls
            // to the default case.
            string[] aStrPath = strPath.Split(new char[] { '\\' });
            switch (aStrPath[0])
            {
                case "HKEY_CLASSES_ROOT": hive.Root = 0x0001; break;
                case "HKEY_CURRENT_USER": hive.Root = 0x0002; break;
                case "HKEY_LOCAL_MACHINE": hive.Root = 0x0003; break;
                case "HKEY_USERS": hive.Root = 0x0004; break;
                default: return 65535;
            }

            List<ushort> lStrIds = new List<ushort>();

            // Each subkey name is added to the string table before the duplicate check, so strings
            // are added even when an existing hive is returned.
            for (int nLoop = 1; nLoop < aStrPath.Length; nLoop++)
            {
                ushort strId = AddString(aStrPath[nLoop]);
                lStrIds.Add(strId);
            }
            // A zero id ends the list; string ids start at 1, so zero never names a real string.
            lStrIds.Add(0);
            hive.Data = lStrIds.ToArray();

            foreach (CabCERegHive h in Hives)
            {
                // Relies on Equals of CabCERegHive to recognise an existing hive with the same
                // content; on a match that hive's id is returned and the new object is discarded.
                if (h.Equals(hive)) return h.Id;
            }

            Hives.Add(hive);
            return hive.Id;
        }

        /// <summary>
        /// Each key holds exactly one value name and value, and keys are never merged, so adding
        /// the same value twice creates two keys. A null strValue makes Dictionary.Add throw.
        /// </summary>
        private ushort AddRegistryKey(ushort nHive, string strValue, Object objValue)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            d.Add(strValue, objValue);

            ushort u = 0;
            foreach (CabCERegKey k in Keys)
            {
                if (k.Id > u) u = k.Id;
            }

            u++;
            CabCERegKey key = new CabCERegKey();
            key.Id = u;
            key.Hive = nHive;
            key.IsExpandVars = false;
            key.Data = d;
            Keys.Add(key);
            return key.Id;
        }

        /// <summary>
        /// Returns false only when the root of the path is not recognised.
        /// </summary>
        public bool AddKey(string strPath, string strValue, Object objValue)
        {
            ushort h = AddRegistryHive(strPath);
            if (h == 65535) return false;
            if (AddRegistryKey(h, strValue, objValue) != 65535) return true; else return false;
        }

        /// <summary>
        /// Makes two passes: the first adds up each item's Size to fill in counts and offsets, and
        /// the second copies each item's Bytes at those positions. Each item's Bytes length must
        /// equal its Size, or the copies overrun or leave gaps. For example, an app name "Foo" and
        /// provider "Bar" give offAppName 100, offProvider 103 and offStrings 106.
        /// </summary>
        public byte[] GetBytes()
        {
            //Calcular los bytes
            int nIndex = _nHeaderSize;
            _header.cbAppName = (ushort)_bAppName.Length;
            _header.offAppName = (ushort)nIndex;
            nIndex += _bAppName.Length;

            _header.cbProvider = (ushort)_bProvider.Length;
            _header.offProvider = (ushort)nIndex;
            nIndex += _bProvider.Length;

            _header.cStrings = (ushort)Strings.Count;
            _header.offStrings = (uint)nIndex;
            foreach (CabCEString s in Strings)
                nIndex += s.Size;

            _header.cDirs = (ushort)Dirs.Count;
            _header.offDirs = (uint)nIndex;
            foreach (CabCEDirectory d in Dirs)
                nIndex += d.Size;

            _header.cFiles = (ushort)Files.Count;
            _header.offFiles = (uint)nIndex;
            foreach (CabCEFile f in Files)
                nIndex += f.Size;

            _header.cRegHives = (ushort)Hives.Count;
            _header.offRegHives = (uint)nIndex;
            foreach (CabCERegHive r in Hives)
                nIndex += r.Size;

            _header.cRegKeys = (ushort)Keys.Count;
            _header.offRegKeys = (uint)nIndex;
            foreach (CabCERegKey k in Keys)
                nIndex += k.Size;

            _header.cLinks = (ushort)Links.Count;
            _header.offLinks = (uint)nIndex;
            foreach (CabCELink k in Links)
                nIndex += k.Size;

            // The total length includes the 100-byte header.
            _header.cbLength = (uint)nIndex;

            //Copiar los datos
            byte[] bBuffer = new byte[nIndex];
            // Payload copying starts after the header area, which is filled last once all header
            // fields are final.
            nIndex = _nHeaderSize;

            Array.Copy(_bAppName, 0, bBuffer, nIndex, _bAppName.Length); nIndex += _bAppName.Length;
            Array.Copy(_bProvider, 0, bBuffer, nIndex, _bProvider.Length); nIndex += _bProvider.Length;

            foreach (CabCEString s in Strings)
            {
                byte[] b = s.Bytes;
                Array.Copy(b, 0, bBuffer, nIndex, b.Length); nIndex += b.Length;
            }

            foreach (CabCEDirectory d in Dirs)
            {
                byte[] b = d.Bytes;
                Array.Copy(b, 0, bBuffer, nIndex, b.Length); nIndex += b.Length;
            }

            foreach (CabCEFile f in Files)
            {
                byte[] b = f.Bytes;
                Array.Copy(b, 0, bBuffer, nIndex, b.Length); nIndex += b.Length;
            }

            foreach (CabCERegHive r in Hives)
            {
                byte[] b = r.Bytes;
                Array.Copy(b, 0, bBuffer, nIndex, b.Length); nIndex += b.Length;
            }

            foreach (CabCERegKey k in Keys)
            {
                byte[] b = k.Bytes;
                Array.Copy(b, 0, bBuffer, nIndex, b.Length); nIndex += b.Length;
            }

            foreach (CabCELink l in Links)
            {
                byte[] b = l.Bytes;
                Array.Copy(b, 0, bBuffer, nIndex, b.Length); nIndex += b.Length;
            }

            // The header goes through unmanaged memory to get its sequential byte layout, then
            // overwrites bytes 0 to 99 of the buffer.
            byte[] bHBuffer = new byte[_nHeaderSize];
            IntPtr ptrHeader = Marshal.AllocHGlobal(_nHeaderSize);
            Marshal.StructureToPtr(_header, ptrHeader, true);
            Marshal.Copy(ptrHeader, bHBuffer, 0, _nHeaderSize);
            Marshal.FreeHGlobal(ptrHeader);

            Array.Copy(bHBuffer, 0, bBuffer, 0, bHBuffer.Length);

            return bBuffer;
        }

        /// <summary>
        /// Reads the header from the start of the freshly opened stream, then seeks to the name and
        /// provider, whose lengths come from that header.
        /// </summary>
        private bool _ReadHeader()
        {
            byte[] bBuffer = new byte[_nHeaderSize];
            _stream.Read(bBuffer, 0, bBuffer.Length);

            int nIndex = 0;
            _header = GetHeader(bBuffer, ref nIndex);

            //Leer strings
            _bAppName = new byte[_header.cbAppName];
            _stream.Seek(_header.offAppName, SeekOrigin.Begin);
            _stream.Read(_bAppName, 0, _bAppName.Length);

            _bProvider = new byte[_header.cbProvider];
            _stream.Seek(_header.offProvider, SeekOrigin.Begin);
            _stream.Read(_bProvider, 0, _bProvider.Length);

            return true;
        }

        /// <summary>
        /// Seeks once and then reads the entries back to back, so each CabCEString constructor must
        /// consume exactly one entry. Replacing the list discards nothing, because this runs only
        /// from the file-name constructor.
        /// </summary>
        private bool _ReadStrings()
        {
            Strings = new List<CabCEString>();
            _stream.Seek(_header.offStrings, SeekOrigin.Begin);
            for (int nLoop = 0; nLoop < _header.cStrings; nLoop++)
            {
                CabCEString str = new CabCEString(_stream);
                Strings.Add(str);
            }
            return true;
        }

        /// <summary>
        /// Reads cDirs entries from offDirs in the same back-to-back way as the string table.
        /// </summary>
        private bool _ReadDirs()
        {
            Dirs = new List<CabCEDirectory>();
            _stream.Seek(_header.offDirs, SeekOrigin.Begin);
            for (int nLoop = 0; nLoop < _header.cDirs; nLoop++)
            {
                CabCEDirectory dir = new CabCEDirectory(_stream);
                Dirs.Add(dir);
            }
            return true;
        }

        /// <summary>
        /// Reads cFiles entries from offFiles; a count of zero leaves the list empty after the
        /// seek.
        /// </summary>
        private bool _ReadFiles()
        {
            Files = new List<CabCEFile>();
            _stream.Seek(_header.offFiles, SeekOrigin.Begin);
            for (int nLoop = 0; nLoop < _header.cFiles; nLoop++)
            {
                CabCEFile file = new CabCEFile(_stream);
                Files.Add(file);
            }
            return true;
        }

        /// <summary>
        /// Reads the hive table; the string ids inside each hive refer to the Strings list already
        /// loaded.
        /// </summary>
        private bool _ReadRegHives()
        {
            Hives = new List<CabCERegHive>();
            _stream.Seek(_header.offRegHives, SeekOrigin.Begin);
            for (int nLoop = 0; nLoop < _header.cRegHives; nLoop++)
            {
                CabCERegHive hive = new CabCERegHive(_stream);
                Hives.Add(hive);
            }
            return true;
        }

        /// <summary>
        /// Reads cRegKeys entries from offRegKeys; keys refer to hives by id.
        /// </summary>
        private bool _ReadRegKeys()
        {
            Keys = new List<CabCERegKey>();
            _stream.Seek(_header.offRegKeys, SeekOrigin.Begin);
            for (int nLoop = 0; nLoop < _header.cRegKeys; nLoop++)
            {
                CabCERegKey key = new CabCERegKey(_stream);
                Keys.Add(key);
            }
            return true;
        }

        /// <summary>
        /// Reads the link table last; link entries follow the same read-one-per-constructor
        /// pattern.
        /// </summary>
        private bool _ReadLinks()
        {
            Links = new List<CabCELink>();
            _stream.Seek(_header.offLinks, SeekOrigin.Begin);
            for (int nLoop = 0; nLoop < _header.cLinks; nLoop++)
            {
                CabCELink link = new CabCELink(_stream);
                Links.Add(link);
            }
            return true;
        }

        /// <summary>
        /// Copies 100 bytes starting at nIndex into unmanaged memory and marshals them into the
        /// struct, so bBuffer needs at least nIndex + 100 bytes or Marshal.Copy throws.
        /// </summary>
        private HEADERDATA GetHeader(byte[] bBuffer, ref int nIndex)
        {
            IntPtr ptrHeader = Marshal.AllocHGlobal(_nHeaderSize);
            Marshal.Copy(bBuffer, nIndex, ptrHeader, _nHeaderSize);
            HEADERDATA h = (HEADERDATA)Marshal.PtrToStructure(ptrHeader, typeof(HEADERDATA));
            Marshal.FreeHGlobal(ptrHeader);

            // Advances the caller's index past the header so reading can continue from the next
            // byte.
            nIndex += _nHeaderSize;

            return h;
        }
    }
}
