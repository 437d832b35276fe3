/*
 * Domain statuses numbered 0 to 2, with None at 0 as the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;
public enum DomainStatusUi
{
	None = 0,
	Active = 1,
    Pending = 2
}
