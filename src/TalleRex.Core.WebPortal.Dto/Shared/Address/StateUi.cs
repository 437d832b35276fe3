/*
 * A state as a display name and a code.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared.Address;

public class StateUi
{
    public string Name { get; set; }

    public string Code { get; set; }
}
