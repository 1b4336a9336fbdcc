/*
 * Provides static helpers for a Windows host: a per-user Run registry entry for logon start, the
 * host name and first IPv4 address, a machine identifier, and removal of Vietnamese diacritics.
 * GetUniqueID builds the identifier from a WMI volume serial of the first ready drive and a WMI
 * memory property. If any step throws, it falls back to GetMACAddress. Both the identifier and the
 * MAC list are cached in static fields, so the WMI queries run only until a value is obtained. The
 * MAC list is filled by three collectors in a fixed order; each swallows its own errors and skips
 * values already present.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace MiriRen.Lib
{
    public partial class Util
    {
        /// <summary>
        /// Writes keyName under the current user's Run key with assemblyLocation as its value; an
        /// existing value of the same name is overwritten.
        /// </summary>
        public static void SetAutoStart(string keyName, string assemblyLocation)
        {
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            registryKey.SetValue(keyName, assemblyLocation);
        }

        /// <summary>
        /// Returns true only when the Run value exists and equals assemblyLocation exactly
        /// (ordinal, case-sensitive); a missing key, a missing value or a different path all give
        /// false.
        /// </summary>
        public static bool IsAutoStartEnabled(string keyName, string assemblyLocation)
        {
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            if (registryKey == null)
            {
                return false;
            }
            // A value that is not a string makes this cast throw InvalidCastException.
            string text = (string)registryKey.GetValue(keyName);
            if (text == null)
            {
                return false;
            }
            return text == assemblyLocation;
        }

        /// <summary>
        /// Passing false to DeleteValue means a value that does not exist is ignored instead of
        /// throwing.
        /// </summary>
        public static void UnSetAutoStart(string keyName)
        {
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            registryKey.DeleteValue(keyName, false);
        }

        public static string GetComputerName()
        {
            return Dns.GetHostName();
        }

        /// <summary>
        /// Returns the first IPv4 address in this host's DNS entry, in the order the resolver lists
        /// them, or an empty string when there are only IPv6 addresses or none.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            string result = string.Empty;
            IPAddress[] array = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            for (int i = 0; i < array.Length; i++)
            {
                IPAddress iPAddress = array[i];
                if (iPAddress.AddressFamily == global::System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    result = iPAddress.ToString();
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Delegates to the two-argument overload, using the identifier from GetUniqueID.
        /// </summary>
        public static string GetUserCompUniqueID(string username)
        {
            string uniqueID = GetUniqueID();
            return GetUserCompUniqueID(username, uniqueID);
        }

        /// <summary>
        /// Cache for GetUniqueID, where empty means not yet computed. It is set only on success, so
        /// a failed attempt is retried on the next call.
        /// </summary>
        private static string uniqueId = string.Empty;
        public static string GetUniqueID()
        {
            try
            {
                if (uniqueId == string.Empty)
                {
                    string text = string.Empty;
                    DriveInfo[] drives = DriveInfo.GetDrives();
                    for (int i = 0; i < drives.Length; i++)
                    {
                        DriveInfo driveInfo = drives[i];
                        if (driveInfo.IsReady)
                        {
                            text = driveInfo.RootDirectory.ToString();
                            break;
                        }
                    }
                    // A root such as "C:\" is trimmed to "C:" to match the Win32_LogicalDisk
                    // DeviceID form used in GetDiskSerial.
                    if (text.EndsWith("\\"))
                    {
                        text = text.Substring(0, text.Length - 1);
                    }
                    string diskSerial = GetDiskSerial(text);
                    string bIOSserial = GetBIOSserial();
                    // Slices of the memory string surround the disk serial: index 13 to the end,
                    // then indices 1–4, the serial, then indices 4–7. For example,
                    // "ABCDEFGHIJKLMNOP" with serial "1234" gives "NOP"+"BCDE"+"1234"+"EFGH". A
                    // memory string shorter than 13 characters makes Substring throw, which leads
                    // to the MAC fallback.
                    uniqueId = bIOSserial.Substring(13) + bIOSserial.Substring(1, 4) + diskSerial + bIOSserial.Substring(4, 4);
                }
                return uniqueId;
            }
            catch (Exception)
            {
                // This result is not stored in uniqueId, so the next call tries WMI again;
                // GetMACAddress keeps its own cache.
                return GetMACAddress();
            }
        }

        /// <summary>
        /// Loads the Win32_LogicalDisk instance whose DeviceID is the given drive, e.g. "C:", and
        /// returns its VolumeSerialNumber; a null property would throw at ToString.
        /// </summary>
        private static string GetDiskSerial(string drive_letter)
        {
            ManagementObject managementObject = new ManagementObject(string.Concat(new string[]
            {
                "win32_logicaldisk.deviceid=\"",
                drive_letter,
                "\""
            }));
            managementObject.Get();
            string result = managementObject["VolumeSerialNumber"].ToString();
            managementObject.Dispose();
            return result;
        }

        /// <summary>
        /// Returns the TotalPhysicalMemory property of the first win32_logicalmemoryconfiguration
        /// instance as a string, or an empty string when there are no instances.
        /// </summary>
        private static string GetBIOSserial()
        {
            ManagementObject managementObject = null;
            string text = string.Empty;
            using (ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator = new ManagementClass("win32_logicalmemoryconfiguration").GetInstances().GetEnumerator())
            {
                while (managementObjectEnumerator.MoveNext())
                {
                    managementObject = (ManagementObject)managementObjectEnumerator.Current;
                    // EndsWith(string.Empty) is true for any string, so the loop always stops at
                    // the first instance.
                    if (text.EndsWith(string.Empty))
                    {
                        text = managementObject.Properties["TotalPhysicalMemory"].Value.ToString();
                        break;
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Addresses are collected only while the list is empty; once any collector adds one, later
        /// calls reuse the list. They are joined with no separator in collector order, so "AA" then
        /// "BB" gives "AABB". If all three collectors find nothing, the result is "".
        /// </summary>
        public static string GetMACAddress()
        {
            if (list.Count == 0)
            {
                GetMacFromWMIMotherboard();
                GetMacFromWMINetworkAdapter();
                GetMACAddressFromNetworkInterface();
            }
            return string.Join("", list.ToArray());
        }
        /// <summary>
        /// Shared by all three collectors. The Contains checks keep an address reported identically
        /// by two collectors from appearing twice.
        /// </summary>
        private static List<string> list = new List<string>();

        private static void GetMacFromWMIMotherboard()
        {
            try
            {
                using (ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator = new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard").Get().GetEnumerator())
                {
                    while (managementObjectEnumerator.MoveNext())
                    {
                        ManagementObject managementObject = (ManagementObject)managementObjectEnumerator.Current;
                        // An address is added only when IPEnabled and MacAddress are both present
                        // and IPEnabled is true. Errors are swallowed so the later collectors
                        // still run.
                        if (managementObject["IPEnabled"] != null && (bool)managementObject["IPEnabled"] && managementObject["MacAddress"] != null)
                        {
                            string text = managementObject["MacAddress"].ToString().Trim();
                            if (!string.IsNullOrEmpty(text) && !list.Contains(text))
                            {
                                list.Add(text);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        private static void GetMacFromWMINetworkAdapter()
        {
            try
            {
                using (ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator = new ManagementClass("Win32_NetworkAdapterConfiguration").GetInstances().GetEnumerator())
                {
                    while (managementObjectEnumerator.MoveNext())
                    {
                        ManagementObject managementObject = (ManagementObject)managementObjectEnumerator.Current;
                        // Unlike the motherboard query, a null IPEnabled or MacAddress throws
                        // here. The catch then ends this collector, keeping the addresses it
                        // already added.
                        if ((bool)managementObject["IPEnabled"])
                        {
                            string text = managementObject["MacAddress"].ToString().Trim();
                            if (!(text == string.Empty) && !list.Contains(text))
                            {
                                list.Add(text);
                            }
                        }
                        managementObject.Dispose();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static void GetMACAddressFromNetworkInterface()
        {
            try
            {
                global::System.Net.NetworkInformation.NetworkInterface[] allNetworkInterfaces = global::System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
                for (int i = 0; i < allNetworkInterfaces.Length; i++)
                {
                    global::System.Net.NetworkInformation.NetworkInterface networkInterface = allNetworkInterfaces[i];
                    networkInterface.GetIPProperties();
                    // Each byte becomes two uppercase hex digits with no separator, e.g. bytes
                    // 0x0A, 0x1B give "0A1B". Interfaces without a physical address return an
                    // empty array and are skipped.
                    byte[] array = networkInterface.GetPhysicalAddress().GetAddressBytes();
                    if (array.Length != 0)
                    {
                        string text = string.Empty;
                        for (int j = 0; j < array.Length; j++)
                        {
                            text += array[j].ToString("X2");
                        }
                        if (text.Length > 0)
                        {
                            text = text.Substring(0, text.Length - 1);
                        }
                        if (!string.IsNullOrEmpty(text) && !list.Contains(text) && !text.Contains("00050666"))
                        {
                            list.Add(text);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// FormD splits a precomposed letter such as "ệ" into "e" plus combining marks, and the
        /// regex deletes those marks, so "Việt" becomes "Viet". Unicode gives đ and Đ no
        /// decomposition, so they are mapped to d and D explicitly. A null text throws.
        /// </summary>
        public static string ConvertVietnameseTextToUnsignText(string text)
        {
            Regex regex = new Regex("\\p{IsCombiningDiacriticalMarks}+");
            string decomposed = text.Normalize(NormalizationForm.FormD);
            return regex.Replace(decomposed, string.Empty).Replace('đ', 'd').Replace('Đ', 'D');
        }
    }
}
