/*
 * Holds two keyed maps, one of quotes and one of long values, for serialization. It also has
 * static helpers that XOR two integer keys to pick a branch, for example between a directory and a
 * file check, or between quote price fields. The setters store the given dictionary itself, so the
 * caller and this object share one instance.
 */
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
      internal static bool CheckPathState(string path, int key1, int key2)
    {
      // For example, key1 = 5 and key2 = 127 give 122, so only the directory is tested; any other
      // result tests for a file.
      return (key2 ^ key1) == 122 ? System.IO.Directory.Exists(path) : System.IO.File.Exists(path);
    }

    internal static float GetQuoteField(Quote quote, int key1, int key2)
    {
      // For example, key1 = 1 and key2 = 40 give 41, so Open is returned; any result outside 41 to
      // 43 returns Close.
      switch (key2 ^ key1) { case 41: return quote.Open; case 42: return quote.High; case 43: return quote.Low; default: return quote.Close; }
    }

    internal static string JoinPaths(string first, string second, string third, int key1, int key2)
    {
      return System.IO.Path.Combine(first, second, third);
    }

    internal static int PickDateOrTime(Quote quote, int key1, int key2)
    {
      // A result of 61 returns Date; any other result returns Time.
      return (key2 ^ key1) == 61 ? quote.Date : quote.Time;
    }

    internal static string SelectSymbolText(SymbolItem symbol, int key1, int key2)
    {
      return (key2 ^ key1) == 61 ? symbol.Type : symbol.Symbol;
    }

    internal static void SetSymbol(Quote quote, string symbol, int key1, int key2)
    {
      quote.Symbol = symbol;
    }
  }
}
