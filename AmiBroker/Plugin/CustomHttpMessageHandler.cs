/*
 * Provides an HttpClientHandler that transparently decompresses gzip and deflate response bodies.
 */
using System.Net.Http;

namespace AmiBroker.Plugin
{
    class _Dummy
    {
    }

    class CustomHttpMessageHandler : HttpClientHandler
    {
        public CustomHttpMessageHandler()
        {
            // Setting this also makes the handler send matching Accept-Encoding headers on
            // requests.
            AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
        }
    }
}
