namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.Prices;

/// <summary>
/// One meter of an Azure rate card in the paged meters table; its rates are read by Id.
/// </summary>
public class MeterRow
{
    public long Id { get; set; }
    public string MeterName { get; set; }
    public string MeterCategory { get; set; }
    public string MeterSubCategory { get; set; }
    public string UnitOfMeasure { get; set; }
}
