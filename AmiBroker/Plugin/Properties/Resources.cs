namespace AmiBroker.Plugin.Properties
{
    internal static class Resources
    {
        /// <summary>
        /// The RSA key that opens the licence MiriRen writes. No key ships with this build, so
        /// DataSource cannot open a licence and keeps the free level.
        /// </summary>
        internal static byte[] decryptKey
        {
            get { return null; }
        }
    }
}
