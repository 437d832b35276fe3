using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.o365;

/// <summary>
/// The Microsoft 365 licences of an organization, one item per subscription.
/// </summary>
public class O365LicenseStatistics
{
    public List<O365LicenseStatisticsItem>? Items { get; set; }
}
