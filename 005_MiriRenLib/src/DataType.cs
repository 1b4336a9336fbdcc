namespace MiriRen.Lib
{
    public enum DataType
    {
        EOD = 0,
        Intraday = 1

    }
}
