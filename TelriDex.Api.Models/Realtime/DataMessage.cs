/*
 * Wraps an untyped real-time payload with topic and action strings.
 */
namespace TelriDex.Api.Models.Realtime
{
    public class DataMessage
    {
        public string Topic { get; set; }
        public string Action { get; set; }
        public object Data { get; set; }
    }
}
