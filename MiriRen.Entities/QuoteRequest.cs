/*
 * Pairs a request type string with a string-keyed dictionary of start quotes.
 */
using System.Collections.Generic;

namespace MiriRen.Entities
{
    public class QuoteRequest
    {
        public string Type { get; set; }
        public Dictionary<string, Quote> SymbolStartQuotes { get; set; }
    }
}
