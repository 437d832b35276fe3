/*
 * Holds the license statistics rows, starting from an empty list that callers add to.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365
{
    public class O365LicenseStatisticsUi
    {
        public List<O365LicenseStatisticsItemUi> Items { get; set; } =
            new List<O365LicenseStatisticsItemUi>();
    }
}
