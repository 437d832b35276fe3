/*
 * Holds route names for content display and for Office Online view and edit. It also defines an
 * action constraint that lets an action match only when the request's X-WOPI-Override header
 * equals a given value.
 */
using System;

namespace TalleRex.WebDavPortal.Controllers.Api
{
    public class FileSystemRouteNames
    {
        public const string ShowContentPath = "ShowContentRoute";
        public const string ViewOfficeOnline = "ViewOfficeOnlineRoute";
        public const string EditOfficeOnline = "EditOfficeOnlineRoute";
    }

    public class HttpWopiHeaderAttribute : Attribute, Microsoft.AspNetCore.Mvc.ActionConstraints.IActionConstraint
    {
        public HttpWopiHeaderAttribute(string headerValue)
        {
            HeaderValue = headerValue;
        }

        public string HeaderValue { get; set; }

        /// <summary>
        /// Compares the header's first value ignoring case, so "lock" matches LOCK, and a request
        /// without the header never matches.
        /// </summary>
        public bool Accept(Microsoft.AspNetCore.Mvc.ActionConstraints.ActionConstraintContext context)
        {
            return context.RouteContext.HttpContext.Request.Headers.TryGetValue("X-WOPI-Override", out var header)
                   && string.Equals(header[0], HeaderValue, StringComparison.InvariantCultureIgnoreCase);
        }

        public int Order => 0;
    }
}
