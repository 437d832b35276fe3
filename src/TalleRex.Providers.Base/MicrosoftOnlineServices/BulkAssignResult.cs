namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// The outcome of assigning one licence (SKU) to several users: one item per user tried.
/// </summary>
public class BulkAssignResult
{
    public Guid SkuId { get; set; }
    public List<BulkAssignResultItem> Items { get; set; } = new List<BulkAssignResultItem>();
}
