/*
 * Carries an API call's outcome as either a payload or an error, depending on which constructor
 * builds it. Callers check IsError before trusting Data or the error fields.
 */
using System;
using System.Net;

namespace TelriDex.Api.Client {
	public class Response<T> {
		private readonly HttpStatusCode statusCode;
		private readonly bool isError;
		private readonly string errorDescription;
		private readonly ResponseErrorType errorType;
		private readonly T data;

		/// <summary>
		/// errorType is not assigned here, so on success ErrorType holds the enum's default value.
		/// </summary>
		public Response(T data) {
			this.isError = false;
			this.errorDescription = string.Empty;
			this.statusCode = HttpStatusCode.OK;
			this.data = data;
		}

		/// <summary>
		/// statusCode is left at zero rather than a real HTTP status, and Data stays default(T).
		/// </summary>
		public Response(Exception exception) {
			this.isError = true;
			this.errorType = ResponseErrorType.Exception;
			this.errorDescription = exception.Message;
		}

		/// <summary>
		/// Data stays default(T) for HTTP failures.
		/// </summary>
		public Response(HttpStatusCode statusCode, string reason) {
			this.isError = true;
			this.errorType = ResponseErrorType.Http;
			this.errorDescription = reason;
			this.statusCode = statusCode;
		}

		public HttpStatusCode HttpStatusCode {
			get {
				return this.statusCode;
			}
		}

		public bool IsError {
			get {
				return this.isError;
			}
		}

		public string ErrorDescription {
			get {
				return this.errorDescription;
			}
		}

		public ResponseErrorType ErrorType {
			get {
				return this.errorType;
			}
		}

		public T Data {
			get {
				return this.data;
			}
		}
	}

	public class ErrorResponse {
		public ErrorResponse() {
		}
		public string Message {
			get;
			set;
		}
	}
}
