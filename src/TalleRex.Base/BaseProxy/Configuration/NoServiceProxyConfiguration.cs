/*
 * Supplies an empty proxy configuration: Configure changes nothing, every credential, token and
 * URL property is null, and Timeout is TimeSpan.Zero.
 */
using System;

namespace TalleRex.Base.BaseProxy.Configuration
{
    public class NoServiceProxyConfiguration : IServiceProxyConfiguration
    {
        public void Configure(Base.ServiceProxy proxy)
        {

        }

        public string Username => null;
        public string Password => null;
        public string JwtToken => null;
        public TimeSpan Timeout => default;
        public string ServerUrl => null;
    }
}
