using System;

namespace TalleRex.Base.BaseProxy.Base.Models
{
    /// <summary>
    /// Body of a failed API answer: written by HttpResponseExceptionFilter, read back by ServiceProxy.
    /// </summary>
    public class FailedApiResponse
    {
        public FailedApiResponse()
        {
        }

        /// <summary>
        /// A failure that happened on the calling side, before or while sending the request.
        /// </summary>
        public FailedApiResponse(Exception exception)
        {
            Message = exception.Message;
            ExceptionMessage = exception.Message;
            ExceptionType = exception.GetType().FullName;
            StackTrace = exception.StackTrace;
            InnerException = exception.InnerException?.ToString();
        }

        public string Message { get; set; }
        public string ExceptionMessage { get; set; }
        public string ExceptionType { get; set; }
        public string StackTrace { get; set; }
        public string InnerException { get; set; }
        public string UserErrorKind { get; set; }
        public string ExternalLogJson { get; set; }
        public int? UpstreamHttpStatusCode { get; set; }
        public string AuditReference { get; set; }
    }
}
