namespace MiriRen
{
    /// <summary>
    /// Only the obfuscator's start-up hook of this class is in the program (its phone-number dialog
    /// belongs to the MainForm pieces that stay out of the build). The hook set up the obfuscated
    /// build's assembly and resource resolver; this build has nothing to resolve, so it does nothing.
    /// </summary>
    internal static class AddPhoneNumberForm
    {
        internal static void InitializeResolver()
        {
        }
    }
}
