/*
 * Catalog views a product lookup can target: Microsoft Azure, software subscriptions, software or
 * online services.
 */
using System.Net.Http;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public enum ProductCatalogTargetView
    {
        MicrosoftAzure,
        SoftwareSubscriptions,
        Software,
        OnlineServices
    }
}
