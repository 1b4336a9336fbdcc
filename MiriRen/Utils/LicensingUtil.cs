using Microsoft.Win32;
using MiriRen.Properties;
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace MiriRen.Utils
{
    /// <summary>
    /// Writes the licence that the AmiBroker plug-in reads (DataSource.LoadLicense): the text
    /// "MAC;level;yyyyMMdd" (0 for no end date) of this machine's first running adapter, RSA
    /// encrypted with the licence public key, byte-reversed, in HKCU\SOFTWARE\TelriDex\MiriRen,
    /// value License. Without a public key in the resources nothing is written, and the plug-in
    /// keeps the free level.
    /// </summary>
    public static class LicensingUtil
    {
        public static void GenerateLicense(int level, DateTime? endDate)
        {
            byte[] publicKey = Resources.encryptKey;
            if (publicKey == null)
            {
                return;
            }
            string mac = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .Select(n => string.Join(":", n.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))))
                .FirstOrDefault() ?? string.Empty;
            string license = string.Format("{0};{1};{2}", mac, level, endDate.HasValue ? endDate.Value.ToString("yyyyMMdd") : "0");
            var regKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TelriDex\MiriRen");
            regKey.SetValue("License", Helpers.CommonHelper.EncryptWithRsaReversed(publicKey, license));
            regKey.Close();
        }
    }
}
