/*
 * Pairs an AzureAdMigrationStatus value with a free-text description string.
 */
using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Device;

public class SetAzureAdMigrationStatusRequest
{
    public AzureAdMigrationStatus Status { get; set; }
    public string Description { get; set; }
}
