/*
 * Adds a UserId to the inherited paged search filter fields.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared;
namespace TalleRex.Core.WebPortal.Dto.Users.PeersInvitations;

public class PeerInvitationTablePagedFilter : TableSearchPagedFilter
{
    public int UserId { get; set; }
}
