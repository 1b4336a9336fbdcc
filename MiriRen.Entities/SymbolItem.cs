/*
 * Serializable symbol entry saved by DataStore.SaveSymbols; Program.GetDisplayText shows either
 * Name or Symbol.
 */
using System;

namespace MiriRen.Entities
{
    [Serializable]
    public class SymbolItem
    {
        public string Symbol { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Exchange { get; set; }
        public string ICBIndustry { get; set; }
    }
}
