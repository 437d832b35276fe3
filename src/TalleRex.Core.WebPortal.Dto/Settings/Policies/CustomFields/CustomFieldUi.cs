namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;

/// <summary>
/// custom field class 
/// </summary>
public class CustomFieldUi
{
    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>
    /// The identifier.
    /// </value>
    public int? Id { get; set; }

    /// <summary>
    /// Gets or sets the custom field identifier.
    /// </summary>
    /// <value>
    /// The custom field identifier.
    /// </value>
    public CustomFieldType CustomFieldId { get; set; }

    /// <summary>
    /// Gets or sets the display name.
    /// </summary>
    /// <value>
    /// The display name.
    /// </value>
    public string? DisplayName { get; set; }

    /// <summary>
    /// Gets or sets the item identifier.
    /// </summary>
    /// <value>
    /// The item identifier.
    /// </value>
    public int? ItemId { get; set; }
}
