/*
 * A named quota with its integer id and integer value.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared;
public class LicenseFileQuotaUi
{
    public int QuotaId { get; set; }
    public int QuotaValue { get; set; }
    public string QuotaName { get; set; }
}
