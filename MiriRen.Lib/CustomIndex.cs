using System;
using MiriRen.AmiLib;
using MiriRen.Entities;

namespace MiriRen.Lib
{
    [Serializable]
    public class CustomIndex
    {
        public string ID { get; set; }
        public string Symbol { get; set; }
        public string Name { get; set; }
        public string[] SymbolsInIndex { get; set; }

        /// <summary>
        /// Hidden strings stay hidden: nothing is decoded, the id itself is the text, so that
        /// different hidden strings stay different.
        /// </summary>
        public static string DecodeString(int id)
        {
            return id.ToString();
        }

        internal static void ClearQuotes(AmiWriter writer, int key1, int key2)
        {
            writer.DeleteAllQuotes();
        }

        internal static void SetLastQuote(AmiWriter writer, Quote quote, int key1, int key2)
        {
            writer.UpdateLastQuote(quote);
        }
    }
}
