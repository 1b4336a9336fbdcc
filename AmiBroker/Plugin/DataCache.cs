/*
 * Pairs any cached object with the time at which it expires.
 */
using System;

namespace AmiBroker.Plugin
{
    public class DataCache
    {
        public DateTime ExpiredDate { get; set; }
        public object Data { get; set; }
    }
}
