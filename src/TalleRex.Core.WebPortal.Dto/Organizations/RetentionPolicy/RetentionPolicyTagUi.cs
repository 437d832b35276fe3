namespace TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;

/// <summary>
/// A retention policy tag of an Exchange organisation (ItemID; 0 for the global tags): what it applies
/// to, after how many days, and what happens then.
/// </summary>
public class RetentionPolicyTagUi
{
    public int TagId { get; set; }
    public int ItemID { get; set; }
    public string TagName { get; set; }
    public ExchangeRetentionPolicyTagType TagType { get; set; }
    public int AgeLimitForRetention { get; set; }
    public ExchangeRetentionPolicyTagAction RetentionAction { get; set; }
    public List<string> EditableProperties { get; set; }
    public List<string> ReadonlyProperties { get; set; }
    public List<string> HiddenProperties { get; set; }
    public bool OnlyForUseInPolicy { get; set; }
    public ExchangeRetentionPolicyTagType? OnlyForUseInPolicyTagType { get; set; }
}
