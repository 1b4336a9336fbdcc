using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiriRen.Entities;
using MiriRen.Lib;

namespace Trading.Analytics
{
    public static class QuoteAggregator
    {
        internal static void EnsureDirectory(string path, int key1, int key2)
        {
            Directory.CreateDirectory(path);
        }

        internal static string GetSymbolTypeName(SymbolType symbolType, int key1, int key2)
        {
            return symbolType.Type;
        }

        /// <summary>
        /// Chains a price-weighted index over the dates: the first date is worth the base value, and
        /// each later date moves the index by the price change of the symbols that traded on both days.
        /// Volume is the sum of the symbols' volumes.
        /// </summary>
        public static Dictionary<int, Quote> AggregateQuotes(Dictionary<int, List<Quote>> quotesByDate, float baseIndexValue, int baseIndexDate, CustomIndex index, SymbolType symbolType)
        {
            var result = new Dictionary<int, Quote>();
            var previousCloses = new Dictionary<string, float>();
            var value = baseIndexValue;
            foreach (var date in quotesByDate.Keys.OrderBy(d => d))
            {
                var quotes = quotesByDate[date];
                var common = previousCloses.Count == 0 ? quotes : quotes.Where(q => previousCloses.ContainsKey(q.Symbol)).ToList();
                if (common.Count == 0)
                {
                    continue;
                }

                var factor = value / (previousCloses.Count == 0 ? common.Sum(q => q.Close) : common.Sum(q => previousCloses[q.Symbol]));
                var quote = new Quote
                {
                    Symbol = index.Symbol,
                    Date = date,
                    Open = factor * common.Sum(q => q.Open),
                    High = factor * common.Sum(q => q.High),
                    Low = factor * common.Sum(q => q.Low),
                    Close = factor * common.Sum(q => q.Close),
                    Volume = quotes.Sum(q => q.Volume)
                };
                result[date] = quote;
                value = quote.Close;
                quotes.ForEach(q => previousCloses[q.Symbol] = q.Close);
            }

            return result;
        }
    }
}
