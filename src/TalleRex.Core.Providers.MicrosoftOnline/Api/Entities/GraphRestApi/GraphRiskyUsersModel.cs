using System.Collections.Generic;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// The identityProtection/riskyUsers read for a set of users, gathered across the pages Graph returned, or the error of the
    /// page that failed (check HasErrors first; Url is then the failed request).
    /// </summary>
    public class GraphRiskyUsersModel : RestApiErrorModel
    {
        public List<GraphRiskyUsersItem> Items { get; set; } = new();
    }
}
