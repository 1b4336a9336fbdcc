using System;
using TelriDex.Api.Models.Trading;

namespace AmiBroker.Plugin.Controls.Trading
{
    public class OrderActionEventArgs : EventArgs
    {
        public Order Order { get; set; }
    }

    public class PositionActionEventArgs : EventArgs
    {
        public Position Position { get; set; }
    }

    public class PriceSelectedEventArgs : EventArgs
    {
        public string Instrument { get; set; }
        public float? Price { get; set; }
    }

    /// <summary>
    /// Kept in a quote label's Tag: when InstrumentDetail last highlighted it, and the value it shows.
    /// </summary>
    public class LabelTag
    {
        public DateTime? LastChangedDate { get; set; }
        public float? Value { get; set; }
    }
}
