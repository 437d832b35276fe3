/*
 * Quota label styles: Success (0) or Danger (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Packages.Quotas;
public enum QuotaLabelType
{
    Success, Danger
}
