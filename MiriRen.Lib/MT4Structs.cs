/*
 * Plain value types that hold a header record and one price bar record.
 */
namespace MiriRen.Lib
{
  public struct MT4Header
  {
    #region Public properties

    public int version;
    /// <summary>
    /// Array fields are null in a default struct, and copying the struct shares the same arrays.
    /// </summary>
    public char[] copyright;
    public char[] symbol;
    public int period;
    public int digits;
    public int timesign;
    public int last_sync;
    public int[] unused;
    #endregion Public properties
  }

  public struct MT4Quote
  {
    #region Public properties
    /// <summary>
    /// Bar time is stored as an int, beside double prices and volume.
    /// </summary>
    public int ctm;
    public double open;
    public double low;
    public double high;
    public double close;
    public double vol;
    #endregion Public properties
  }
}
