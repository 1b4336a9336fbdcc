namespace MiriRen.Services
{
    /// <summary>
    /// Names of the quote hub's server-to-client messages.
    /// </summary>
    public static class NameConstants
    {
        public const string QuoteChange_Normal = "QuoteChange";
        public const string IntradayQuoteChange = "IntradayQuoteChange";
        public const string MinutelyIntradayQuoteChange = "MinutelyIntradayQuoteChange";
    }
}
