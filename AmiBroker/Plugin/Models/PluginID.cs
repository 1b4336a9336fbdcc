/*
 * Packs a four-character code into one 32-bit integer with the first character in the highest
 * byte, so "ABCD" becomes 0x41424344; the implicit conversion lets it be passed wherever an Int32
 * is expected.
 */
using System;

namespace AmiBroker.Plugin.Models
{
    class PluginID
    {
        int id;
        public PluginID(string code)
        {
            if (code.Length != 4)
                throw new ArgumentException("Plugin ID code must be 4 characters long.", "code");
            id = (code[0] << 24) | (code[1] << 16) | (code[2] << 8) | (code[3] << 0);
        }
        public static implicit operator Int32(PluginID id)
        {
            return id.ToInt32();
        }
        public Int32 ToInt32()
        {
            return id;
        }
    }
}
