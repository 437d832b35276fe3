/*
 * Two flags: whether a DNS import can run and whether it uses custom credentials.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public class DnsImportAvailabilityUi
{
    public bool CanImport { get; set; }
    public bool UsesCustomCredentials { get; set; }
}
