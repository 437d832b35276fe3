/*
 * Quota label text with an optional type and a visibility flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages.Quotas;

public class QuotaLabelUi
{
    public string? Label { get; set; }

    public QuotaLabelType? Type { get; set; }

    public bool Visible { get; set; }
}
