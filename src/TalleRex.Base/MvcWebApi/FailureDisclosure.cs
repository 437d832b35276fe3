using System.Text.Json.Serialization;

using NewtonsoftJsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;

namespace TalleRex.Base.MvcWebApi
{
    /// <summary>
    /// Decides how much of a failure a <c>500</c> response carries before it leaves the server.
    /// </summary>
    /// <remarks>
    /// Resolved per request through <c>IFailureResponsePolicy</c>. Transient failures (<c>503</c>
    /// and its <c>Retry-After</c>) still use the same response body. When no policy is registered,
    /// <see cref="HttpResponseExceptionFilter"/> writes the full detail.
    /// </remarks>
    public sealed class FailureDisclosure
    {
        /// <summary>
        /// Whether the exception message and type, stack trace, inner exception and external log
        /// are written to the body.
        /// </summary>
        public bool ShowDetails { get; set; }

        /// <summary>
        /// Whether the exception message and type are written to the body when
        /// <see cref="ShowDetails" /> is off.
        /// </summary>
        public bool ShowMessage { get; set; }

        /// <summary>
        /// The text to write where <see cref="ShowMessage" /> is on. Falls back to the exception's
        /// message when null.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The correlation reference appended to the generic message. <c>null</c> writes the
        /// plain message.
        /// </summary>
        public string AuditReference { get; set; }

        /// <summary>
        /// All defaults are off or null, so an instance made here hides the message, type, stack
        /// trace, inner exception and external log. EvaluatePolicy relies on this when a policy
        /// throws.
        /// </summary>
        public FailureDisclosure()
        {
        }
    }
}
