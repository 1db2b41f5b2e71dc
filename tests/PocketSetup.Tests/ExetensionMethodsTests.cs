/*
 * Checks the FILETIME conversions in ExetensionMethods: a UTC time survives ToFILETIME and then
 * ToDateTime with its ticks and its Kind unchanged, and a FILETIME whose high half is -1 becomes
 * DateTime.MaxValue.
 */
using System;
using System.Devices;
using System.Runtime.InteropServices;
using Xunit;

namespace PocketSetup.Tests
{
    public class ExetensionMethodsTests
    {
        [Fact]
        public void FileTimeRoundTripKeepsUtcTime()
        {
            DateTime dt = new DateTime(2021, 3, 14, 15, 14, 26, DateTimeKind.Utc).AddTicks(5358979); // low half has its top bit set
            DateTime back = ExetensionMethods.ToDateTime(ExetensionMethods.ToFILETIME(dt));
            Assert.Equal(dt, back);
            // DateTime equality compares only ticks, so the Kind needs its own check.
            Assert.Equal(DateTimeKind.Utc, back.Kind);
        }

        [Fact]
        public void NegativeFileTimeIsMaxValue()
        {
            // A high half of -1 makes the 64-bit value negative.
            FILETIME ft = new FILETIME { dwHighDateTime = -1, dwLowDateTime = 0 };
            Assert.Equal(DateTime.MaxValue, ExetensionMethods.ToDateTime(ft));
        }
    }
}
