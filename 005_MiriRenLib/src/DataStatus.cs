using MiriRen.Entities;
using System;
using System.Collections.Generic;

namespace MiriRen.Lib
{
  [Serializable]
  public class DataStatus
  {
    #region Private fields

    private Dictionary<string, Quote> _lastUpdated;
    private Dictionary<string, long> _lastAdjustedDate;

    #endregion Private fields

    #region Public properties

    public Dictionary<string, Quote> LastUpdated
    {
      get
      {
        return _lastUpdated;
      }

      set
      {
        _lastUpdated = value;
      }
    }

    public Dictionary<string, long> LastAdjustedDate
    {
      get
      {
        return _lastAdjustedDate;
      }

      set
      {
        _lastAdjustedDate = value;
      }
    }

    #endregion Public properties
  }
}
