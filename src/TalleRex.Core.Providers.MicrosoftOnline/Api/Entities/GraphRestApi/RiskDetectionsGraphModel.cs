using System.Collections.Generic;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// The identityProtection/riskDetections read for a set of users, gathered across the pages Graph returned, or the error of the
    /// page that failed (check HasErrors first; Url is then the failed request).
    /// </summary>
    public class RiskDetectionsGraphModel : RestApiErrorModel
    {
        public List<GraphRiskDetectionsItem> Items { get; set; } = new();
    }
}
