/*
 * First setup login step: username and password, each carrying the LocRequired validation
 * attribute.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.FirstSetup;

public class LoginStepModel
{
    [LocRequired]
    public string? Username { get; set; }

    [LocRequired]
    public string? Password { get; set; }
}
