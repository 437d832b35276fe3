/*
 * Builds the Exchange Online runspace command that either creates or updates a hosted content
 * filter policy from an ExchangeOnlineHostedContentFilterPolicy object, and returns it without
 * running it. The isUpdate flag picks the cmdlet, how the policy is identified, and how unset
 * values are handled. On create, null nullable values and null or empty lists are left out. On
 * update, they are sent as null or as an empty array, so the stored setting is overwritten and not
 * left as it was. A few scalar settings are always sent. Confirm is added last, in both modes.
 */
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using System.Security;
using TalleRex.Providers.Base.Common.Runspace.Actions;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
{
	/// <summary>
	/// Returns a new command each call and shares no state with other members.
	/// Set-HostedContentFilterPolicy is chosen when isUpdate is true, otherwise
	/// New-HostedContentFilterPolicy.
	/// </summary>
	private EoRunspaceCommand BuildHostedContentFilterPolicyCreateUpdateCommand(ExchangeOnlineHostedContentFilterPolicy policy, bool isUpdate)
	{
		var command = new EoRunspaceCommand(isUpdate ? "Set-HostedContentFilterPolicy" : "New-HostedContentFilterPolicy");

		if (isUpdate)
		{
			// An update names its target only through IdentityParameter with policy.Id, and Name
			// is never sent. A name change on the policy object therefore does not reach an update
			// command.
			command.AddParameter(IdentityParameter, policy.Id.ToString());
		}
		else
		{
			command.AddParameter("Name", policy.Name);
		}

		// These two settings, like the other unguarded AddParameter calls below, are added in both
		// modes whatever their value, including null or false.
		command.AddParameter("AdminDisplayName", policy.Description);
		command.AddParameter("AddXHeaderValue", policy.AddXHeaderValue);

		// List rule, used for every string array here: a non-empty array is copied into a new
		// array with Select and ToArray. A null or empty array sends Array.Empty on update, which
		// clears the list, and adds nothing on create. For example, AllowedSenderDomains = null
		// with isUpdate false adds no parameter, while with isUpdate true it sends an empty array.
		if (policy.AllowedSenderDomains != null && policy.AllowedSenderDomains.Length > 0)
		{
			command.AddParameter("AllowedSenderDomains", policy.AllowedSenderDomains.Select(x => x).ToArray());
		}
		else if (isUpdate)
		{
			command.AddParameter("AllowedSenderDomains", Array.Empty<string>());
		}

		if (policy.AllowedSenders != null && policy.AllowedSenders.Length > 0)
		{
			command.AddParameter("AllowedSenders", policy.AllowedSenders.Select(x => x).ToArray());
		}
		else if (isUpdate)
		{
			command.AddParameter("AllowedSenders", Array.Empty<string>());
		}

		if (policy.BlockedSenderDomains != null && policy.BlockedSenderDomains.Length > 0)
		{
			command.AddParameter("BlockedSenderDomains", policy.BlockedSenderDomains.Select(x => x).ToArray());
		}
		else if (isUpdate)
		{
			command.AddParameter("BlockedSenderDomains", Array.Empty<string>());
		}

		if (policy.BlockedSenders != null && policy.BlockedSenders.Length > 0)
		{
			command.AddParameter("BlockedSenders", policy.BlockedSenders.Select(x => x).ToArray());
		}
		else if (isUpdate)
		{
			command.AddParameter("BlockedSenders", Array.Empty<string>());
		}

		// BulkQuarantineTag is sent as is in both modes, with no null guard.
		command.AddParameter("BulkQuarantineTag", policy.BulkQuarantineTag);

		// Nullable rule, used for every action and on/off setting below: a value is sent as its
		// ToString() text. A null value sends a null argument on update and is omitted on create.
		// For example, BulkSpamAction = null with isUpdate true adds BulkSpamAction with null.
		if (policy.BulkSpamAction != null)
		{
			command.AddParameter("BulkSpamAction", policy.BulkSpamAction.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("BulkSpamAction", null);
		}

		// BulkThreshold through EnableRegionBlockList are passed straight through without the
		// create/update distinction.
		command.AddParameter("BulkThreshold", policy.BulkThreshold);
		command.AddParameter("DownloadLink", policy.DownloadLink);
		command.AddParameter("EnableLanguageBlockList", policy.EnableLanguageBlockList);
		command.AddParameter("EnableRegionBlockList", policy.EnableRegionBlockList);

		if (policy.HighConfidencePhishAction != null)
		{
			command.AddParameter("HighConfidencePhishAction", policy.HighConfidencePhishAction.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("HighConfidencePhishAction", null);
		}

		command.AddParameter("HighConfidencePhishQuarantineTag", policy.HighConfidencePhishQuarantineTag);

		if (policy.HighConfidenceSpamAction != null)
		{
			command.AddParameter("HighConfidenceSpamAction", policy.HighConfidenceSpamAction.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("HighConfidenceSpamAction", null);
		}

		command.AddParameter("HighConfidenceSpamQuarantineTag", policy.HighConfidenceSpamQuarantineTag);

		// The four IncreaseScoreWith settings follow the nullable rule, so each value is sent as
		// text from ToString() and not as its typed value.
		if (policy.IncreaseScoreWithBizOrInfoUrls != null)
		{
			command.AddParameter("IncreaseScoreWithBizOrInfoUrls", policy.IncreaseScoreWithBizOrInfoUrls.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("IncreaseScoreWithBizOrInfoUrls", null);
		}

		if (policy.IncreaseScoreWithImageLinks != null)
		{
			command.AddParameter("IncreaseScoreWithImageLinks", policy.IncreaseScoreWithImageLinks.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("IncreaseScoreWithImageLinks", null);
		}

		if (policy.IncreaseScoreWithNumericIps != null)
		{
			command.AddParameter("IncreaseScoreWithNumericIps", policy.IncreaseScoreWithNumericIps.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("IncreaseScoreWithNumericIps", null);
		}

		if (policy.IncreaseScoreWithRedirectToOtherPort != null)
		{
			command.AddParameter("IncreaseScoreWithRedirectToOtherPort", policy.IncreaseScoreWithRedirectToOtherPort.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("IncreaseScoreWithRedirectToOtherPort", null);
		}

		command.AddParameter("InlineSafetyTipsEnabled", policy.InlineSafetyTipsEnabled);

		// LanguageBlockList follows the list rule, so an empty list on update clears the blocked
		// languages.
		if (policy.LanguageBlockList != null && policy.LanguageBlockList.Length > 0)
		{
			command.AddParameter("LanguageBlockList", policy.LanguageBlockList.Select(x => x).ToArray());
		}
		else if (isUpdate)
		{
			command.AddParameter("LanguageBlockList", Array.Empty<string>());
		}

		// Each MarkAsSpam setting through MarkAsSpamWebBugsInHtml follows the nullable rule
		// independently, so on update every unset one is sent as null.
		if (policy.MarkAsSpamBulkMail != null)
		{
			command.AddParameter("MarkAsSpamBulkMail", policy.MarkAsSpamBulkMail.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("MarkAsSpamBulkMail", null);
		}

		if (policy.MarkAsSpamEmbedTagsInHtml != null)
		{
			command.AddParameter("MarkAsSpamEmbedTagsInHtml", policy.MarkAsSpamEmbedTagsInHtml.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("MarkAsSpamEmbedTagsInHtml", null);
		}

		if (policy.MarkAsSpamEmptyMessages != null)
		{
			command.AddParameter("MarkAsSpamEmptyMessages", policy.MarkAsSpamEmptyMessages.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("MarkAsSpamEmptyMessages", null);
		}

		if (policy.MarkAsSpamFormTagsInHtml != null)
		{
			command.AddParameter("MarkAsSpamFormTagsInHtml", policy.MarkAsSpamFormTagsInHtml.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("MarkAsSpamFormTagsInHtml", null);
		}

		if (policy.MarkAsSpamFramesInHtml != null)
		{
			command.AddParameter("MarkAsSpamFramesInHtml", policy.MarkAsSpamFramesInHtml.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("MarkAsSpamFramesInHtml", null);
		}

		if (policy.MarkAsSpamFromAddressAuthFail != null)
		{
			command.AddParameter("MarkAsSpamFromAddressAuthFail", policy.MarkAsSpamFromAddressAuthFail.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("MarkAsSpamFromAddressAuthFail", null);
		}

		if (policy.MarkAsSpamJavaScriptInHtml != null)
		{
			command.AddParameter("MarkAsSpamJavaScriptInHtml", policy.MarkAsSpamJavaScriptInHtml.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("MarkAsSpamJavaScriptInHtml", null);
		}

		if (policy.MarkAsSpamNdrBackscatter != null)
		{
			command.AddParameter("MarkAsSpamNdrBackscatter", policy.MarkAsSpamNdrBackscatter.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("MarkAsSpamNdrBackscatter", null);
		}

		if (policy.MarkAsSpamObjectTagsInHtml != null)
		{
			command.AddParameter("MarkAsSpamObjectTagsInHtml", policy.MarkAsSpamObjectTagsInHtml.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("MarkAsSpamObjectTagsInHtml", null);
		}

		if (policy.MarkAsSpamSensitiveWordList != null)
		{
			command.AddParameter("MarkAsSpamSensitiveWordList", policy.MarkAsSpamSensitiveWordList.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("MarkAsSpamSensitiveWordList", null);
		}

		if (policy.MarkAsSpamSpfRecordHardFail != null)
		{
			command.AddParameter("MarkAsSpamSpfRecordHardFail", policy.MarkAsSpamSpfRecordHardFail.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("MarkAsSpamSpfRecordHardFail", null);
		}

		if (policy.MarkAsSpamWebBugsInHtml != null)
		{
			command.AddParameter("MarkAsSpamWebBugsInHtml", policy.MarkAsSpamWebBugsInHtml.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("MarkAsSpamWebBugsInHtml", null);
		}

		// ModifySubjectValue and PhishQuarantineTag are sent unconditionally, even when null.
		command.AddParameter("ModifySubjectValue", policy.ModifySubjectValue);
		command.AddParameter("PhishQuarantineTag", policy.PhishQuarantineTag);

		if (policy.PhishSpamAction != null)
		{
			command.AddParameter("PhishSpamAction", policy.PhishSpamAction.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("PhishSpamAction", null);
		}

		// PhishZapEnabled and QuarantineRetentionPeriod are passed through unchanged in both
		// modes.
		command.AddParameter("PhishZapEnabled", policy.PhishZapEnabled);
		command.AddParameter("QuarantineRetentionPeriod", policy.QuarantineRetentionPeriod);

		// RedirectToRecipients and RegionBlockList use the list rule, so an update with none given
		// empties them.
		if (policy.RedirectToRecipients != null && policy.RedirectToRecipients.Length > 0)
		{
			command.AddParameter("RedirectToRecipients", policy.RedirectToRecipients.Select(x => x).ToArray());
		}
		else if (isUpdate)
		{
			command.AddParameter("RedirectToRecipients", Array.Empty<string>());
		}

		if (policy.RegionBlockList != null && policy.RegionBlockList.Length > 0)
		{
			command.AddParameter("RegionBlockList", policy.RegionBlockList.Select(x => x).ToArray());
		}
		else if (isUpdate)
		{
			command.AddParameter("RegionBlockList", Array.Empty<string>());
		}

		// SpamAction uses the nullable rule, while the two settings after it are always sent.
		if (policy.SpamAction != null)
		{
			command.AddParameter("SpamAction", policy.SpamAction.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("SpamAction", null);
		}

		command.AddParameter("SpamQuarantineTag", policy.SpamQuarantineTag);
		command.AddParameter("SpamZapEnabled", policy.SpamZapEnabled);

		// TestModeAction uses the nullable rule, and TestModeBccToRecipients uses the list rule.
		if (policy.TestModeAction != null)
		{
			command.AddParameter("TestModeAction", policy.TestModeAction.Value.ToString());
		}
		else if (isUpdate)
		{
			command.AddParameter("TestModeAction", null);
		}

		if (policy.TestModeBccToRecipients != null && policy.TestModeBccToRecipients.Length > 0)
		{
			command.AddParameter("TestModeBccToRecipients", policy.TestModeBccToRecipients.Select(x => x).ToArray());
		}
		else if (isUpdate)
		{
			command.AddParameter("TestModeBccToRecipients", Array.Empty<string>());
		}

		// The make-default step is reached only on update and only when IsDefault is exactly true,
		// so null or false adds nothing. A create command never includes it, even when IsDefault
		// is true.
		if (isUpdate)
		{
			if (policy.IsDefault == true)
			{
				command.AddMakeDefault();
			}
		}

		// Confirm set to false is added last in both modes, so the command does not stop for a
		// confirmation prompt when run.
		command.AddParameter("Confirm", false);
		return command;
	}
}
