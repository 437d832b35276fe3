using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Passwords;

/// <summary>
/// Adds the peer id to the fields inherited from UserRequestModel.
/// </summary>
public class PeerResetPasswordRequestModel : UserRequestModel
{
    public int PeerId { get; set; }
}
