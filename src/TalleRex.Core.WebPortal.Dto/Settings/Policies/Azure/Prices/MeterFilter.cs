using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.Prices;

/// <summary>
/// Paged search of Azure rate card meters, limited by a currency/region expression.
/// </summary>
public class MeterFilter : TableSearchPagedFilter
{
    public string CurrencyRegionExpression { get; set; }
}
