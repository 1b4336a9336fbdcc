/*
 * Reads symbol lists, last dates and daily quote records from a tree of data directories through
 * one shared MLReader. Paths are built from the base directory, a folder segment chosen by whether
 * dataType is the default, and a symbol-type name. For symbol types grouped alphabetically, one
 * more folder level is named by a letter. Each reading method opens a directory, reads, and closes
 * it in finally. Errors are swallowed, so callers get 0, empty or partial results instead of
 * exceptions.
 */
using MiriRen.Entities;
using METALIBLib;
using System.Collections.Generic;
using System.IO;
using System.Security;
using Trading.Analytics;

namespace MiriRen.Lib
{
	public class MLDataReader
	{
		/// <summary>
		/// Shared by every method except SymbolExists. Each call opens and closes its own
		/// directory, so no read position carries over between calls.
		/// </summary>
		private MLReader reader;

		private string baseDirectory;

		/// <summary>
		/// Runs once, before the first instance is created, so the resolver and registration are in
		/// place before any reader is used.
		/// </summary>
		[SecuritySafeCritical]
		static MLDataReader()
		{
			QuoteAggregator.RegisterResourceResolver();
			new MLRegistration().SetRegistrationInfo("MiriRen", "YOUR-REGISTRATION-KEY");
		}

		public MLDataReader(string directory)
		{
			baseDirectory = directory;
			reader = new MLReader();
		}

		/// <summary>
		/// For grouped types the symbol's first character becomes a subfolder; for example, "MSFT"
		/// adds a folder "M". An empty symbol throws here, outside the callers' try blocks.
		/// </summary>
		private string GetSymbolPath(string symbol, SymbolType symbolType, DataType dataType)
		{
			string text = DataStatus.JoinPaths(baseDirectory, dataType == default(DataType) ? "1" : ",", QuoteAggregator.GetSymbolTypeName(symbolType, 35, 79), 291, 268);
			if (DataStatus.IsGroupedAlphabetically(symbolType, 94, 107))
			{
				char c = symbol[0];
				text = Path.Combine(text, c.ToString());
			}
			return text;
		}

		private string GetTypePath(SymbolType symbolType, DataType dataType)
		{
			return Path.Combine(baseDirectory, dataType == default(DataType) ? "1" : ",", QuoteAggregator.GetSymbolTypeName(symbolType, 674, 718));
		}

		/// <summary>
		/// Symbols come from master records in directory order, and duplicates are kept.
		/// </summary>
		public List<string> GetSymbols(SymbolType symbolType, DataType dataType)
		{
			List<string> list = new List<string>();
			string text = GetTypePath(symbolType, dataType);
			if (!DataStatus.IsGroupedAlphabetically(symbolType, 596, 609))
			{
				try
				{
					reader.OpenDirectory(text);
					while (reader.iMaRecordsLeft > 0)
					{
						reader.ReadMaster();
						list.Add(reader.sMaSecSymbol);
					}
				}
				catch
				{
				}
				finally
				{
					reader.CloseDirectory();
				}
				return list;
			}
			// Each letter folder is read on its own, so a missing or failing folder is skipped and
			// the loop continues.
			for (char c = 'A'; c <= 'Z'; c++)
			{
				string text2 = MetaTrader.CombinePath(text, c.ToString(), 850, 847);
				try
				{
					reader.OpenDirectory(text2);
					while (reader.iMaRecordsLeft > 0)
					{
						reader.ReadMaster();
						list.Add(reader.sMaSecSymbol);
					}
				}
				catch
				{
				}
				finally
				{
					reader.CloseDirectory();
				}
			}
			return list;
		}

		/// <summary>
		/// Returns 0 both when the symbol is absent and on any error. The date is taken from the
		/// master record after the security is opened and closed.
		/// </summary>
		public int GetLastDate(string symbol, SymbolType symbolType, DataType dataType)
		{
			string text = GetSymbolPath(symbol, symbolType, dataType);
			try
			{
				reader.OpenDirectory(text);
				if (!reader.get_bSymbolExists(symbol))
				{
					reader.CloseDirectory();
					return 0;
				}
				reader.OpenSecurityBySymbol(symbol);
				reader.CloseSecurity();
				return reader.iMaLastDate;
			}
			catch
			{
			}
			finally
			{
				reader.CloseDirectory();
			}
			return 0;
		}

		/// <summary>
		/// Returns null only when the symbol is absent. An error mid-read returns the quotes
		/// gathered so far.
		/// </summary>
		public List<Quote> GetQuotes(string symbol, SymbolType symbolType, DataType dataType)
		{
			string text = GetSymbolPath(symbol, symbolType, dataType);
			List<Quote> list = new List<Quote>();
			try
			{
				reader.OpenDirectory(text);
				if (!reader.get_bSymbolExists(symbol))
				{
					reader.CloseDirectory();
					return null;
				}
				reader.OpenSecurityBySymbol(symbol);
				while (reader.iSeRecordsLeft > 0)
				{
					reader.ReadDay();
					Quote quote = new Quote();
					DataStatus.SetSymbol(quote, symbol, 358, 347);
					// Date and time go through the same setter, with the time applied second.
					ApiWrappers.SetQuoteDateTime(quote, reader.iSeDate, 884, 800);
					ApiWrappers.SetQuoteDateTime(quote, reader.iSeTime, 825, 876);
					DataStatus.SetQuoteField(quote, reader.dSeOpen, 571, 558);
					DataStatus.SetQuoteField(quote, reader.dSeHigh, 378, 364);
					DataStatus.SetQuoteField(quote, reader.dSeLow, 175, 184);
					DataStatus.SetQuoteField(quote, reader.dSeClose, 1018, 994);
					DataStatus.SetQuoteField(quote, reader.dSeVolume, 645, 668);
					DataStatus.SetQuoteField(quote, reader.dSeOpenInterest, 262, 284);
					list.Add(quote);
				}
				reader.CloseSecurity();
			}
			catch
			{
			}
			finally
			{
				reader.CloseDirectory();
			}
			return list;
		}

		/// <summary>
		/// Unlike the other methods, this uses a fresh reader and the given directory instead of
		/// baseDirectory. It has no catch, so failures reach the caller.
		/// </summary>
		public bool SymbolExists(string directory, string symbol)
		{
			MLReaderClass mLReader = new MLReaderClass();
			ApiWrappers.OpenMetaLibDirectory(mLReader, directory, 609, 550);
			bool result = MetaTrader.SymbolExists(mLReader, symbol, 671, 723);
			mLReader.CloseDirectory();
			return result;
		}
	}
}
