using System;

namespace TalleRex.Base.BaseProxy.Base.Models
{
    /// <summary>
    /// The server refused the caller's login token (401 without a server id): the token has expired
    /// and must be renewed.
    /// </summary>
    public class InvalidTokenException : Exception
    {
        public InvalidTokenException() : base("The authentication token is invalid or has expired.")
        {
        }
    }
}
