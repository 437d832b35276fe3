using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    /// <summary>
    ///     Provides an abstraction layer over the Exchange Online administration APIs
    ///     exposed by the Microsoft 365 ecosystem through the
    ///     <see href="https://learn.microsoft.com/powershell/module/exchange/">
    ///         Exchange Online Management PowerShell module
    ///     </see>
    ///     and the
    ///     <see href="https://graph.microsoft.com/v1.0/">Microsoft Graph REST API</see>
    ///     .
    /// </summary>
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
    {
    }
}
