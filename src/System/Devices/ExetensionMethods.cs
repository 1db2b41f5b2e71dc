/*
 * Converts between DateTime and the interop FILETIME struct by splitting or rejoining a 64-bit UTC
 * file-time count across its two 32-bit halves.
 */
using System;
using System.Runtime.InteropServices;

namespace System.Devices
{
    public class ExetensionMethods
    {
        public static System.Runtime.InteropServices.FILETIME ToFILETIME(DateTime dt)
        {
            System.Runtime.InteropServices.FILETIME result;
            result = new System.Runtime.InteropServices.FILETIME();
            long ticks = dt.ToFileTimeUtc();

            // The int casts keep the raw bits, so either half may read as negative.
            result.dwLowDateTime = (int)(ticks & 0xFFFFFFFF);
            result.dwHighDateTime = (int)(ticks >> 32);

            return result;
        }

        public static DateTime ToDateTime(System.Runtime.InteropServices.FILETIME ft)
        {
            DateTime result = DateTime.MaxValue;
            // The uint cast stops sign extension: a low half of -1 adds 4294967295, not -1.
            long ticks = ((long)ft.dwHighDateTime << 32) + (uint)ft.dwLowDateTime;

            try
            {
                result = DateTime.FromFileTimeUtc(ticks);
            }
            catch (ArgumentOutOfRangeException)
            {
                // Counts that DateTime cannot represent yield DateTime.MaxValue instead of
                // throwing.
                result = DateTime.MaxValue;
            }

            return result;
        }
    }

}
