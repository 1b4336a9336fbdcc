/*
 * Holds one price bar for a symbol. It is marked serializable because DataStore writes Quote
 * values inside the status dictionaries with BinaryFormatter.
 */
using System;

namespace MiriRen.Entities
{
    [Serializable]
    public class Quote
    {
        /// <summary>
        /// Renaming or retyping these properties changes the stored field names, so previously
        /// saved files would no longer deserialize.
        /// </summary>
        public string Symbol { get; set; }
        public int Date { get; set; }
        public int Time { get; set; }
        public float Open { get; set; }
        public float High { get; set; }
        public float Low { get; set; }
        public float Close { get; set; }
        public float Volume { get; set; }
        public float OpenInt { get; set; }
        public float Last { get; set; }
        public int Second { get; set; }
    }
}
