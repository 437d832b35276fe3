using System;

namespace TalleRex.Base.BaseProxy.Configuration
{
    /// <summary>
    /// Where and as whom a service proxy calls.
    /// </summary>
    public interface IServiceProxyConfiguration
    {
        string Username { get; }
        string Password { get; }
        string JwtToken { get; }
        TimeSpan Timeout { get; }
        string ServerUrl { get; }
    }
}
