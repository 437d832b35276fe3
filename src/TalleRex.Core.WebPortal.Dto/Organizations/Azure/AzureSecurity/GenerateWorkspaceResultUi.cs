/*
 * Returns success plus the workspace customer id, which may be null.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class GenerateWorkspaceResultUi
{
    public bool IsSuccess { get; set; }
    public string? WorkspaceCustomerId { get; set; }
}
