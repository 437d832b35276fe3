/*
 * Wraps the Verified ID status, and a null Status makes VerifiedId render a spinner.
 */
using TalleRex.Core.WebDavPortal.Dto.Account;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Account.Components;

public class VerifiedIdModel
{
    public VerifiedIdStatusUi? Status { get; set; }
}
