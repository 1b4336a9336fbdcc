/*
 * Declares the constant error messages, the JSON media type and the Bearer token scheme on the
 * partial ClientBase class.
 */
namespace TelriDex.Api.Client
{
    public partial class ClientBase
    {
        public const string REQUEST_ERROR_MISSING_RESOURCE = "The API address or the access token is missing.";
        public const string REQUEST_ERROR_REQUEST_FAILED = "The request to the API failed.";
        public const string TELRIDEX_API_MEDIATYPE = "application/json";
        public const string TELRIDEX_API_TOKEN_TYPE = "Bearer";
    }
}
