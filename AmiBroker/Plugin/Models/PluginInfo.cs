/*
 * Declares the records and the reason codes that pass between AmiBroker and the plug-in's entry
 * points. The structs are Sequential with ANSI strings so that their layout matches the host's C
 * structures. Fixed-size strings are inline buffers of the given length, and longer text is cut
 * when marshalled. GetPluginInfo and GetStatus set StructSize with Marshal.SizeOf before
 * returning.
 */
using System;
using System.Runtime.InteropServices;

namespace AmiBroker.Plugin.Models
{
    /// <summary>
    /// What GetPluginInfo tells AmiBroker about the plug-in (ADK PluginInfo).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct PluginInfo
    {
        public int StructSize;
        public int Type;
        public int Version;
        public int IDCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string Name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string Vendor;
        public int Certificate;
        public int MinAmiVersion;
    }

    /// <summary>
    /// The reasons are single bits; Notify's switch matches each as a single value, so a combined
    /// value would match no case.
    /// </summary>
    public enum PluginNotificationReason
    {
        DatabaseLoaded = 1,
        DatabaseUnloaded = 2,
        SettingsChange = 4,
        StatusRightMouseButtonClick = 8
    }

    /// <summary>
    /// What AmiBroker passes to Notify (ADK PluginNotification).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct PluginNotification
    {
        public int StructSize;
        public PluginNotificationReason Reason;
        /// <summary>
        /// Unlike the fixed buffers in the other two structs, this string is marshalled from a
        /// pointer to an ANSI string.
        /// </summary>
        public string DatabasePath;
        public IntPtr MainWnd;
        public IntPtr CurrentSI;
        public IntPtr Workspace;
        public IntPtr CurrentSINew;
    }

    /// <summary>
    /// The plug-in's state for AmiBroker's status bar (ADK PluginStatus).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct PluginStatus
    {
        public int StructSize;
        public int StatusCode;
        public int StatusColor;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string ShortMessage;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string LongMessage;
    }
}
