/*
 * Request body that nests the assignment's principal and role definition under "properties".
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class RoleAssignmentCreateParameters
{
    [JsonProperty("properties")] public RoleAssignmentProperties? Properties { get; set; }
}
