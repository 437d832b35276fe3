/*
 * Domain kinds numbered 0 to 2, with None at 0 as the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public enum MosDomainType
{
    None = 0,
    Managed = 1,
    Federated = 2
}
