using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public partial class MicrosoftGraphApiClient : IGraphApiClient
    {
        /// <summary>
        /// An OAuth2 grant's scope string is space-separated ("User.Read Mail.Read"); splits it into
        /// its scopes, blanks dropped (a null string gives none).
        /// </summary>
        private static void ConvertScopesStringToStringArray(string scopes, out string[] result) =>
            result = (scopes ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
    }
}
