/*
 * Order state plus the two request bodies for placing and changing orders. Order tracks the
 * requested and filled quantity, average price, limit and stop prices, a status string, and a
 * last-modified time held as a double. Unlike both requests, it has no stop-loss or take-profit
 * field.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MongoDB.Bson.Serialization.Attributes;

namespace TelriDex.Api.Models.Trading
{
    public class Order
    {
        public String Id { get; set; }
        public String Instrument { get; set; }
        public InstrumentItem InstrumentItem { get; set; }
        public double Qty { get; set; }
        public String Side { get; set; }
        public String Type { get; set; }
        public double FilledQty { get; set; }
        public double AvgPrice { get; set; }
        public double LimitPrice { get; set; }
        public double StopPrice { get; set; }
        public double LastModified { get; set; }
        public String Status { get; set; }
    }

    /// <summary>
    /// Carries no instrument, side or type, so an edit can only change quantity, prices, stop-loss
    /// and take-profit.
    /// </summary>
    public class EditOrderRequest
    {
        public double Qty { get; set; }
        public double LimitPrice { get; set; }
        public double StopPrice { get; set; }
        public double StopLoss { get; set; }
        public double TakeProfit { get; set; }
    }

    /// <summary>
    /// Names the instrument by string, with side and type also given as plain strings.
    /// </summary>
    public class CreateOrderRequest
    {
        public string Instrument { get; set; }
        public double Qty { get; set; }
        public string Side { get; set; }
        public string Type { get; set; }
        public double LimitPrice { get; set; }
        public double StopPrice { get; set; }
        public double StopLoss { get; set; }
        public double TakeProfit { get; set; }
    }    

}
