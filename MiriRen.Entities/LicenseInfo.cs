/*
 * Plain holder for license details: MAC address, version and expiry date.
 */
using System;

namespace MiriRen.Entities
{
    public class LicenseInfo
    {
        public string MACAddress { get; set; }
        public int Version { get; set; }
        public DateTime ExpiredDate { get; set; }
    }
}
