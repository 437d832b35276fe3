using System;
using Microsoft.AspNetCore.Http;

namespace TalleRex.Base.MvcWebApi
{
    /// <summary>
    /// Decides, per failed request, how much of the failure <see cref="HttpResponseExceptionFilter"/>
    /// shows the caller. Registered in the request services; without one the full detail is shown.
    /// </summary>
    public interface IFailureResponsePolicy
    {
        /// <param name="context">The failed request.</param>
        /// <param name="exception">The failure the action threw.</param>
        /// <param name="action">Display name of the action, when known.</param>
        FailureDisclosure Evaluate(HttpContext context, Exception exception, string action);
    }
}
