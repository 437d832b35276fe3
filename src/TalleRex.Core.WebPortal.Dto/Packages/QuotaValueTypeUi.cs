/*
 * Quota value states: Unlimited (-1), Disabled (0) or Enabled (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public enum QuotaValueTypeUi
{
    Unlimited = -1,
    Disabled = 0,
    Enabled = 1
}
