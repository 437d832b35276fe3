/*
 * Whether an entry is a check-in (0) or a check-out (1).
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn;

public enum TypeUi
{
    CheckIn,
    CheckOut
}
