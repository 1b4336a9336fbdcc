/*
 * Defines a class attribute that lists a real-time model's key property names, and the abstract
 * base those models share. The base holds symbol, type and time, stored under lowercase BSON
 * element names.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MongoDB.Bson.Serialization.Attributes;

namespace TelriDex.Api.Models.Realtime
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TopicAttribute : Attribute
    {
        private String[] _keys;

        public String[] Keys => _keys;

        public TopicAttribute(params String [] keys)
        {
            _keys = keys;
        }
    }

    [Topic(new[] { "Symbol" })]
    public abstract class TopicBase
    {
        [BsonElement("symbol")]
        public String Symbol { get; set; }
        [BsonElement("type")]
        public String Type { get; set; }
        [BsonElement("time")]
        public DateTime Time { get; set; }

        // The default key is the symbol alone, and subclasses with more key fields override it.
        public virtual string GetKey()
        {
            return Symbol;
        }
    }
}
