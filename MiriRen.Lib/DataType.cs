namespace MiriRen.Lib
{
    public enum DataType
    {
        /// <summary>
        /// EOD is zero, so it is the default for unset DataType values.
        /// </summary>
        EOD = 0,
        Intraday = 1,
        IntradayTick = 2,
        IntradayOneMinuteBar = 3

    }
}
