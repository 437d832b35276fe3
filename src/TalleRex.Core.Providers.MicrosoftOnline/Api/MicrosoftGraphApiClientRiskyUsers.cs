/*
 * Clears the risk state of a set of users in Identity Protection by posting all their IDs in one
 * Dismiss request through the inherited Graph client.
 */
using Microsoft.Graph.IdentityProtection.RiskyUsers.Dismiss;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class MicrosoftGraphApiClientRiskyUsers : MicrosoftGraphApiClient
{
    public MicrosoftGraphApiClientRiskyUsers(string clientId, string clientSecret, string tenantId) : base(clientId,
        clientSecret, tenantId)
    {
    }

    public async Task DismissRiskyUsers(string[] userIds)
    {
        var requestBody = new DismissPostRequestBody()
        {
            UserIds = [.. userIds],
        };

        // This is awaited directly rather than blocked on, so any request failure reaches the
        // caller unwrapped.
        await this.Client.IdentityProtection.RiskyUsers.Dismiss.PostAsync(requestBody);
    }
}
