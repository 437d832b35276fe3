using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

/// <summary>
/// Microsoft Graph API class, provides a list of AccessGroupRecords.
/// </summary>
public class GraphAccessGroupRecordPage
{
    /// <summary>
    /// Provides access to an array of AccessGroupRecords.
    /// </summary>
    [JsonProperty( "value" )]
    public GraphAccessGroupRecord[] Value { get; set; }

    /// <summary>
    /// Provides a REST api link for the next page of results.
    /// If blank, there are no more pages.
    /// </summary>
    [JsonProperty( "@odata.nextLink" )]
    public string NextLink { get; set; }
}
