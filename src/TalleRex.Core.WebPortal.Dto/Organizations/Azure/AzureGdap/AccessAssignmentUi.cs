namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;

/// <summary>
/// Container and details start as new objects, so a missing field still gives an object to read.
/// </summary>
public class AccessAssignmentUi
{
    public string? Id { get; set; }

    public AccessContainerUi AccessContainer { get; set; } = new();

    public AccessDetailsUi AccessDetails { get; set; } = new();

    /// <summary> When the access assignment was created. </summary>
    public string? CreateDateTime { get; set; }

    /// <summary> The last time the access assignment was modified. </summary>
    public string? LastModifiedDateTime { get; set; }
    public string? Status { get; set; }
}
