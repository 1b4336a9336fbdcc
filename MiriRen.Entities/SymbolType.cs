/*
 * Serializable symbol category saved by DataStore.SaveSymbols.
 */
using System;

namespace MiriRen.Entities
{
    [Serializable]
    public class SymbolType
    {
        public string Type { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Program.ApplySymbolTypeFlag sets either this flag or GroupInAlphabeticalFolders.
        /// </summary>
        public bool HasEOD { get; set; }
        public bool HasIntraday { get; set; }
        public bool GroupInAlphabeticalFolders { get; set; }
        public int Priority { get; set; }
    }
}
