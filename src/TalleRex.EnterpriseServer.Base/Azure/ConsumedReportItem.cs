namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// One consumed Azure resource meter in a billing period, with what is billable of it and at what price.
/// </summary>
public class ConsumedReportItem
{
    public DateTime StartDateTime { get; set; }
    public DateTime EndDateTime { get; set; }
    public string ResourceId { get; set; }
    public string ResourceCategory { get; set; }
    public string ResourceSubcategory { get; set; }
    public string ResourceName { get; set; }
    public string ResourceGroup { get; set; }
    public string Resource { get; set; }
    public double Consumed { get; set; }
    public double IncludedQuantity { get; set; }
    public string Unit { get; set; }
    public double Billable { get; set; }
    public double FirstMinimumValue { get; set; }
    public double Price { get; set; }
    public string Currency { get; set; }
    public double ExternalCost { get; set; }
    public double Margin { get; set; }
    public double ExternalPrice { get; set; }
    public BillableItem BillableItem { get; set; }
}
