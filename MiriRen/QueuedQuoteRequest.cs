/*
 * Holds one queued batch of quotes with its routing and overwrite settings.
 */
using System.Collections.Generic;
using MiriRen.Entities;
using MiriRen.Lib;

namespace MiriRen
{
    public class QueuedQuoteRequest
    {
        public SymbolType SymbolType { get; set; }
        public DataType DataType { get; set; }
        /// <summary>
        /// Null until assigned, since no constructor creates the dictionary.
        /// </summary>
        public Dictionary<string, List<Quote>> Quotes { get; set; }
        public bool Overwrite;
    }
}
