using System;

namespace TelriDex.Api.Client
{
    /// <summary>
    /// Lists the different types of errors that a response can carry
    /// </summary>
    public enum ResponseErrorType
    {
        /// <summary>
        /// Indicates that the response is not an error
        /// </summary>
        None,
        /// <summary>
        /// An exception occurred on an action initiated by the response handler
        /// </summary>
        Exception,
        /// <summary>
        /// An http error occurred
        /// </summary>
        Http
    }
}
