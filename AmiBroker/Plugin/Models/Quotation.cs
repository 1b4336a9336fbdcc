using System;
using System.Runtime.InteropServices;

namespace AmiBroker.Plugin.Models
{
    /// <summary>
    /// One bar as the AmiBroker ADK (Plugin.h) lays it out: the packed date, then eight floats.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Quotation
    {
        public AmiDate DateTime;
        public float Price;
        public float Open;
        public float High;
        public float Low;
        public float Volume;
        public float OpenInterest;
        public float AuxData1;
        public float AuxData2;
    }

    /// <summary>
    /// The ADK's 64-bit packed date. From the lowest bit: future pad 1, reserved 5, microseconds 10,
    /// milliseconds 10, second 6, minute 6, hour 5, day 5, month 4, year 12.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AmiDate
    {
        private ulong _value;

        public AmiDate(DateTime date)
        {
            _value = ((ulong)date.Year << 52) | ((ulong)date.Month << 48) | ((ulong)date.Day << 43)
                | ((ulong)date.Hour << 38) | ((ulong)date.Minute << 32) | ((ulong)date.Second << 26)
                | ((ulong)date.Millisecond << 16);
        }

        public DateTime ToDateTime()
        {
            return new DateTime((int)(_value >> 52), (int)(_value >> 48) & 0xF, (int)(_value >> 43) & 0x1F,
                (int)(_value >> 38) & 0x1F, (int)(_value >> 32) & 0x3F, (int)(_value >> 26) & 0x3F, (int)(_value >> 16) & 0x3FF);
        }

        public static explicit operator ulong(AmiDate date)
        {
            return date._value;
        }
    }

    /// <summary>
    /// Base interval of the database in seconds, as AmiBroker passes it to GetQuotesEx.
    /// </summary>
    public enum Periodicity
    {
        OneSecond = 1,
        OneMinute = 60,
        FiveMinutes = 300,
        FifteenMinutes = 900,
        OneHour = 3600,
        EndOfDay = 86400
    }
}
