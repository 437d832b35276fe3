using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

/// <summary>
/// One member of a group, which may be a user or another group. To keep only users, compare
/// ODataType with UserODataType. The constant includes the leading '#', so the match must be on the
/// full type string.
/// </summary>
public class GraphGroupMemberRecord
{
    /// <summary>
    /// Defines constants for the different OData types we might be processing.
    /// </summary>
    public const string UserODataType = "#microsoft.graph.user";

    /// <summary>
    /// Defines the underlying OData type the results refer to.
    /// Provides the data type and can be used to filter any non-user objects.
    /// </summary>
    [JsonProperty( "@odata.type" )]
    public string ODataType { get; set; }

    /// <summary>
    /// The user ID (or) group ID of a member of the specified group.
    /// </summary>
    [JsonProperty( "id" )]
    public string Id { get; set; }

    /// <summary>
    /// The user principal name (UPN) of the user (or) the group ID 
    /// of the Azure AD group which is the member of the specified 
    /// group.
    /// </summary>
    [JsonProperty( "userPrincipalName" )]
    public string UserPrincipalName { get; set; }

    /// <summary>
    /// The group display name.
    /// </summary>
    [JsonProperty( "displayName" )]
    public string DisplayName { get; set; }
}
