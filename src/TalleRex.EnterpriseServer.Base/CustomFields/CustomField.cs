namespace TalleRex.EnterpriseServer.Base.CustomFields;

/// <summary>
/// The display name given to a custom field (CustomFieldId names which one) for an organization, or for all
/// organizations when ItemId is null.
/// </summary>
public class CustomField
{
    public int Id { get; set; }
    public int CustomFieldId { get; set; }
    public string DisplayName { get; set; }
    public int? ItemId { get; set; }
}
