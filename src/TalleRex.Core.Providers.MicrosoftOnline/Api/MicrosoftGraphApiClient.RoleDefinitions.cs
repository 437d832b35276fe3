using Microsoft.Graph;
using Microsoft.Graph.Models;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public partial class MicrosoftGraphApiClient : IGraphApiClient
    {
        /// <summary>
        /// The directory's Entra role definitions (roleManagement/directory/roleDefinitions, built-in and
        /// custom), every page read: the roles Privileged Identity Management can make eligible or assign.
        /// </summary>
        public async Task<UnifiedRoleDefinition[]> GetEntraRoleDefinitionsForPim(CancellationToken ct = default)
        {
            var result = new List<UnifiedRoleDefinition>();
            var response = await Client.RoleManagement.Directory.RoleDefinitions.GetAsync(config =>
            {
                config.QueryParameters.Select = new[] { "id", "displayName", "description", "isBuiltIn", "templateId" };
            }, ct);
            if (response == null)
            {
                return result.ToArray();
            }

            var pageIterator = PageIterator<UnifiedRoleDefinition, UnifiedRoleDefinitionCollectionResponse>
                .CreatePageIterator(Client, response, definition =>
                {
                    result.Add(definition);
                    return true;
                });
            await pageIterator.IterateAsync(ct);
            return result.ToArray();
        }
    }
}
