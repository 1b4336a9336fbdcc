/*
 * Gives the rest of the program typed access to its embedded resources. One shared
 * ResourceManager, built on first use over the MiriRen.Properties.Resources set in this assembly,
 * answers every text and key lookup. The picture properties build blank bitmaps in code and read
 * no resource.
 */
using System.Drawing;
using System.Resources;

namespace MiriRen.Properties
{
    /// <summary>
    /// The program's resources: the texts in Resources.resx, blank pictures where the screens show
    /// images, and the licence public key (encryptKey), which no build ships, so it reads as null.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Built once on first use and reused afterwards; this check takes no lock.
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("MiriRen.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Each access looks the key up anew for the current UI culture, and a missing key gives
        /// null.
        /// </summary>
        internal static string Text_Info_Idle => ResourceManager.GetString("Text_Info_Idle");
        internal static string Text_Info_Connecting => ResourceManager.GetString("Text_Info_Connecting");
        internal static string Text_Info_Connected => ResourceManager.GetString("Text_Info_Connected");
        internal static string Text_Info_Reconnecting => ResourceManager.GetString("Text_Info_Reconnecting");
        internal static string Text_Info_Disconnected => ResourceManager.GetString("Text_Info_Disconnected");
        internal static string Text_Info_Warning => ResourceManager.GetString("Text_Info_Warning");
        internal static string Text_User_Logout_Prompt => ResourceManager.GetString("Text_User_Logout_Prompt");

        /// <summary>
        /// The cast throws InvalidCastException if the stored object under this key is not a byte
        /// array.
        /// </summary>
        internal static byte[] encryptKey => (byte[])ResourceManager.GetObject("encryptKey");

        /// <summary>
        /// Each access returns a new, fully transparent bitmap, which the caller owns and should
        /// dispose.
        /// </summary>
        internal static Bitmap support24 => new Bitmap(24, 24);
        internal static Bitmap Folder_o => new Bitmap(32, 32);
        internal static Bitmap refresh => new Bitmap(32, 32);
    }
}
