/*
 * Defines the filters for Dex dashboard queries: an optional organization item, the user, an
 * optional score band or a no-score switch, a reason mask, OS caption and location lists, and an
 * optional connection type. DexDevicesPagedRequest inherits every filter and adds a page index, a
 * page size and a sort key, so one filter shape serves both the aggregates and the device page.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.DexDashboard
{
    public class DexAggregatesRequest
    {
        public int? OrgItemId { get; set; }
        public int UserId { get; set; }

        public DexBandUi? FilterBand { get; set; }
        public bool FilterNoScore { get; set; }
        public DexReasonUi DexReasonsMask { get; set; }

        /// <summary>
        /// Starts as an empty array rather than null, as does LocationNamesIn, so code reading the
        /// filters can loop over them without a null check.
        /// </summary>
        public string[] OsCaptionContainsAny { get; set; } = Array.Empty<string>();

        public NetworkAdapterConnectionTypeEnumUi? ConnectionType { get; set; }

        public string[] LocationNamesIn { get; set; } = Array.Empty<string>();
    }

    public class DexDevicesPagedRequest : DexAggregatesRequest
    {
        public int PageIndex { get; set; }
        /// <summary>
        /// Defaults to 25 rows when the caller sets nothing; PageIndex starts at 0 and OrderBy at
        /// null.
        /// </summary>
        public int PageSize { get; set; } = 25;
        public string? OrderBy { get; set; }
    }
}
