/*
 * Thrown by PasswordCheckThrottle when a login, address or login-address pair is locked out;
 * RetryAfter carries the throttle window.
 */
using System;

namespace TalleRex.Core.WebDavPortal.Server.Services
{
    public class PasswordCheckThrottledException : Exception
    {
        public PasswordCheckThrottledException(TimeSpan retryAfter) : base("Too many wrong passwords from this login or this address. Try again later.")
        {
            RetryAfter = retryAfter;
        }

        public TimeSpan RetryAfter { get; }
    }
}
