/*
 * Plain settable container for one quote batch with its symbol, symbol type, data type and append
 * flag; it does no validation.
 */
using System.Collections.Generic;

using MiriRen.Lib;
using MiriRen.Entities;

namespace MiriRen
{
    public class QueuedQuoteItem
    {
        bool append;
        DataType dataType;
        SymbolType symbolType;
        SymbolItem symbol;
        List<Quote> quotes;
        /// <summary>
        /// Defaults to false until set.
        /// </summary>
        public bool Append
        {
            get { return append; }
            set { append = value; }
        }
        public DataType DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }
        public SymbolType SymbolType
        {
            get { return symbolType; }
            set { symbolType = value; }
        }
        public SymbolItem Symbol
        {
            get { return symbol; }
            set { symbol = value; }
        }
        /// <summary>
        /// Null until assigned; returns the very list that was set, not a copy, so later changes to
        /// that list show up here.
        /// </summary>
        public List<Quote> Quotes
        {
            get { return quotes; }
            set { quotes = value; }
        }
    }
}
