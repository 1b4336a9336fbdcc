/*
 * A trading account's identity, currency and currency sign, with free-form settings held as a
 * string-keyed dictionary of untyped values.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MongoDB.Bson.Serialization.Attributes;

namespace TelriDex.Api.Models.Trading {
    public class Account {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Currency { get; set; }
        public string CurrencySign { get; set; }
        public Dictionary<string, object> Config { get; set; }
    }
}
