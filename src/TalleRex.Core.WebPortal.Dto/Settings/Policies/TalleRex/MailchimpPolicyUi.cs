/*
 * Mailchimp policy: a secret API key with a keep-existing flag defaulting to true, and three
 * member list entries, each created up front so none starts null.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class MailchimpPolicyUi : PolicyUiBase
{
    [WriteOnlySecret]
    public string ApiKey { get; set; } = string.Empty;
    public bool UseExistingApiKey { get; set; } = true;
    public MembersListItemUi List1 { get; set; } = new MembersListItemUi();
    public MembersListItemUi List2 { get; set; } = new MembersListItemUi();
    public MembersListItemUi List3 { get; set; } = new MembersListItemUi();
}
