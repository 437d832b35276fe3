/*
 * Builds the render tree of a settings form for an Exchange Online security policy by hand with
 * RenderTreeBuilder, not with Razor markup. BuildRenderTree hosts everything inside a FormBase,
 * and RenderFormContent adds two collapsible sections: one for Safe Links URLs and one for spam
 * filtering, which holds a reapply button and the anti-malware, anti-phish and anti-spam panels.
 * Each field goes through a small family of helpers (RenderCheckBox, RenderDropdownEditor,
 * RenderTextEditor and others) that read the current value from Model and write changes back
 * through a setter lambda. Many fields are shown only while a parent checkbox or action choice has
 * a given value, and each edit re-renders the component, so those fields appear and disappear as
 * the user edits.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization;

public partial class GlobalExchangeOnlineSecurityPolicy : ControlBase<GlobalExchangeOnlineSecurityPolicyUi>
{
	/// <summary>
	/// Renders the form host only. The component's Model, IsLoading and UserId are passed straight
	/// to FormBase, and HandleSubmit is wired to OnValidSubmit, so FormBase decides when submission
	/// is valid.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<FormBase<GlobalExchangeOnlineSecurityPolicyUi>>(0);
		builder.AddComponentParameter(1, "Model", Model);
		builder.AddComponentParameter(2, "IsLoading", IsLoading);
		builder.AddComponentParameter(3, "UserId", UserId);
		// The EditContext argument of OnValidSubmit is dropped because the Func<Task> overload is
		// used, so HandleSubmit takes no parameters.
		builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<System.Threading.Tasks.Task>(HandleSubmit)));
		// The child content is a RenderFragment<EditContext>, but the context is ignored. Each
		// render returns a fragment that calls RenderFormContent, so the form body is rebuilt from
		// the current Model every time FormBase renders its content.
		builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => formContent => RenderFormContent(formContent)));
		// Blazor fills the reference capture after the component is rendered. _form is therefore
		// unset until the first render completes, and code that uses it must not run before then.
		builder.AddComponentReferenceCapture(6, form => _form = (FormBase<GlobalExchangeOnlineSecurityPolicyUi>)form);
		builder.CloseComponent();
	}

	/// <summary>
	/// The two sections take fixed sequence numbers (0 to 2 and 3 to 5) in this method's own
	/// numbering. The Body fragments are method groups, so the section methods run only when the
	/// panels render their bodies.
	/// </summary>
	private void RenderFormContent(RenderTreeBuilder builder)
	{
		builder.OpenComponent<CollapsedPanel>(0);
		builder.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(0, LocalizeText("Section_SafeLinksSettings"))));
		builder.AddAttribute(2, "Body", (RenderFragment)RenderSafeLinksSettings);
		builder.CloseComponent();

		builder.OpenComponent<CollapsedPanel>(3);
		builder.AddAttribute(4, "Header", (RenderFragment)(header => header.AddContent(0, LocalizeText("Section_SpamFilteringSettings"))));
		builder.AddAttribute(5, "Body", (RenderFragment)RenderSpamFilteringSettings);
		builder.CloseComponent();
	}

	/// <summary>
	/// The Model null check is needed here because this body can render before a model is loaded.
	/// When Model is null the section renders empty instead of throwing.
	/// </summary>
	private void RenderSafeLinksSettings(RenderTreeBuilder builder)
	{
		if (Model != null)
		{
			RenderPanel(builder, 0, "Section_SafeLinksSettings_DoNotRewriteUrls", content =>
			{
				content.OpenComponent<Microsoft365SecuritySafeLinksUrls>(0);
				content.AddComponentParameter(1, "Model", Model.SafeLinksDoNotRewriteUrls);
				content.CloseComponent();
			});
		}
	}

	/// <summary>
	/// Renders the reapply button first, then one panel for each policy that is present. The button
	/// does not depend on Model, so it renders even while Model is null.
	/// </summary>
	private void RenderSpamFilteringSettings(RenderTreeBuilder builder)
	{
		builder.OpenComponent<FormGroup>(0);
		// The label and button sit in one FormGroup child fragment. Sequence 1 is taken by
		// ChildContent, so the panels below start at 2.
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(group =>
		{
			group.OpenElement(0, "label");
			group.AddAttribute(1, "class", "form-label text-muted");
			group.AddContent(2, LocalizeText("Label_ReapplyGlobalSpamFilteringPolicy"));
			group.CloseElement();
			group.OpenElement(3, "div");
			group.OpenComponent<Button>(4);
			group.AddComponentParameter(5, "Style", ButtonStyle.Outline);
			group.AddComponentParameter(6, "IconClass", I.Class(IconUi.ArrowClockwise, IconSize.Small));
			group.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, new Func<System.Threading.Tasks.Task>(ReapplyGlobalSpamFilteringPolicy)));
			// _isReapplying drives the button's loading state, so the button reflects the reapply
			// call that OnClick starts.
			group.AddComponentParameter(8, "IsLoading", _isReapplying);
			group.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(0, LocalizeText("Button_ReapplyGlobalSpamFilteringPolicy"))));
			group.CloseComponent();
			group.CloseElement();
		}));
		builder.CloseComponent();

		// Each policy panel is emitted only when its sub-object is non-null. The renderers below
		// therefore dereference Model and the policy without checks, relying on this guard.
		if (Model?.AntiMalwarePolicy != null)
		{
			RenderPanel(builder, 2, "Section_SpamFilteringSettings_AntiMalwarePolicy", RenderAntiMalwarePolicy);
		}

		if (Model?.AntiPhishPolicy != null)
		{
			RenderPanel(builder, 3, "Section_SpamFilteringSettings_AntiPhishPolicy", RenderAntiPhishPolicy);
		}

		if (Model?.AntiSpamPolicy != null)
		{
			RenderPanel(builder, 4, "Section_SpamFilteringSettings_AntiSpamPolicy", RenderAntiSpamPolicy);
		}
	}

	/// <summary>
	/// Shows anti-malware fields in dependency order. Turning off a parent checkbox only stops
	/// rendering its dependent editors. The hidden values remain in Model.AntiMalwarePolicy and are
	/// not reset here.
	/// </summary>
	private void RenderAntiMalwarePolicy(RenderTreeBuilder builder)
	{
		// The expression lambda identifies the bound property for the editor's For parameter and
		// is not evaluated by this code. The second argument is the value read now, and the setter
		// writes the user's choice back.
		RenderCheckBox(builder, 0, () => Model.AntiMalwarePolicy.ZapEnabled, Model.AntiMalwarePolicy.ZapEnabled,
			value => Model.AntiMalwarePolicy.ZapEnabled = value);
		RenderCheckBox(builder, 1, () => Model.AntiMalwarePolicy.EnableFileFilter, Model.AntiMalwarePolicy.EnableFileFilter,
			value => Model.AntiMalwarePolicy.EnableFileFilter = value);

		// When EnableFileFilter is false, both the file-type action radio and the file-type list
		// are left out. Because the checkbox's ValueChanged callback targets this component,
		// ticking it triggers a re-render that brings them in.
		if (Model.AntiMalwarePolicy.EnableFileFilter)
		{
			// This call passes "mb-0" as the wrapper class. It is the only RenderEditor caller
			// here that sets a class, so every other editor wrapper gets none.
			RenderEditor(builder, 2, () => Model.AntiMalwarePolicy.FileTypeAction, editor =>
			{
				editor.OpenComponent<Radio<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>>(0);
				editor.AddComponentParameter(1, "Items", FileTypeActionDictionary);
				editor.AddAttribute(2, "class", "mb-0");
				editor.AddComponentParameter(3, "ItemClass", "my-2");
				editor.AddComponentParameter(4, "SelectedItem", Model.AntiMalwarePolicy.FileTypeAction);
				editor.AddComponentParameter(5, "SelectedItemChanged", EventCallback.Factory.Create<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi>(this,
					value => Model.AntiMalwarePolicy.FileTypeAction = value));
				editor.CloseComponent();
			}, "mb-0");

			// This EditorWithLabel is written directly into this builder without a region. Its
			// parameters use sequence numbers 3 to 5 of this method's numbering, which is why the
			// next helper call continues at 6.
			builder.OpenComponent<EditorWithLabel>(3);
			builder.AddComponentParameter(4, "Label", LocalizeText("Label_FileTypes"));
			builder.AddAttribute(5, "ChildContent", (RenderFragment)(editor =>
			{
				editor.OpenComponent<Microsoft365SecurityAntiMalwareFileTypes>(0);
				editor.AddComponentParameter(1, "Model", Model.AntiMalwarePolicy.FileTypes);
				editor.CloseComponent();
			}));
			builder.CloseComponent();
		}

		// The quarantine tag dropdown is always shown, whatever the file-filter setting. The same
		// QuarantineTagDropdownItems list is reused by every quarantine-tag editor in this file.
		RenderDropdownEditor(builder, 6, () => Model.AntiMalwarePolicy.QuarantineTag, QuarantineTagDropdownItems,
			Model.AntiMalwarePolicy.QuarantineTag, value => Model.AntiMalwarePolicy.QuarantineTag = value);

		RenderCheckBox(builder, 7, () => Model.AntiMalwarePolicy.EnableInternalSenderAdminNotifications, Model.AntiMalwarePolicy.EnableInternalSenderAdminNotifications,
			value => Model.AntiMalwarePolicy.EnableInternalSenderAdminNotifications = value);
		// The admin address editor appears only while internal sender notifications are enabled.
		// The true argument adds the envelope icon wrapper around its text box.
		if (Model.AntiMalwarePolicy.EnableInternalSenderAdminNotifications)
		{
			RenderTextEditor(builder, 8, () => Model.AntiMalwarePolicy.InternalSenderAdminAddress, Model.AntiMalwarePolicy.InternalSenderAdminAddress,
				value => Model.AntiMalwarePolicy.InternalSenderAdminAddress = value, true);
		}

		RenderCheckBox(builder, 9, () => Model.AntiMalwarePolicy.EnableExternalSenderAdminNotifications, Model.AntiMalwarePolicy.EnableExternalSenderAdminNotifications,
			value => Model.AntiMalwarePolicy.EnableExternalSenderAdminNotifications = value);
		if (Model.AntiMalwarePolicy.EnableExternalSenderAdminNotifications)
		{
			RenderTextEditor(builder, 10, () => Model.AntiMalwarePolicy.ExternalSenderAdminAddress, Model.AntiMalwarePolicy.ExternalSenderAdminAddress,
				value => Model.AntiMalwarePolicy.ExternalSenderAdminAddress = value, true);
		}

		RenderCheckBox(builder, 11, () => Model.AntiMalwarePolicy.CustomNotifications, Model.AntiMalwarePolicy.CustomNotifications,
			value => Model.AntiMalwarePolicy.CustomNotifications = value);
		// Custom sender name and address need only CustomNotifications. Each subject and body pair
		// also needs its matching notification flag. For example, with CustomNotifications true,
		// internal notifications on and external off, this renders sequences 12 to 15 but not 16
		// or 17.
		if (Model.AntiMalwarePolicy.CustomNotifications)
		{
			RenderTextEditor(builder, 12, () => Model.AntiMalwarePolicy.CustomFromName, Model.AntiMalwarePolicy.CustomFromName,
				value => Model.AntiMalwarePolicy.CustomFromName = value);
			RenderTextEditor(builder, 13, () => Model.AntiMalwarePolicy.CustomFromAddress, Model.AntiMalwarePolicy.CustomFromAddress,
				value => Model.AntiMalwarePolicy.CustomFromAddress = value, true);

			if (Model.AntiMalwarePolicy.EnableInternalSenderAdminNotifications)
			{
				RenderTextEditor(builder, 14, () => Model.AntiMalwarePolicy.CustomInternalSubject, Model.AntiMalwarePolicy.CustomInternalSubject,
					value => Model.AntiMalwarePolicy.CustomInternalSubject = value);
				RenderTextAreaEditor(builder, 15, () => Model.AntiMalwarePolicy.CustomInternalBody, Model.AntiMalwarePolicy.CustomInternalBody,
					value => Model.AntiMalwarePolicy.CustomInternalBody = value);
			}

			if (Model.AntiMalwarePolicy.EnableExternalSenderAdminNotifications)
			{
				RenderTextEditor(builder, 16, () => Model.AntiMalwarePolicy.CustomExternalSubject, Model.AntiMalwarePolicy.CustomExternalSubject,
					value => Model.AntiMalwarePolicy.CustomExternalSubject = value);
				RenderTextAreaEditor(builder, 17, () => Model.AntiMalwarePolicy.CustomExternalBody, Model.AntiMalwarePolicy.CustomExternalBody,
					value => Model.AntiMalwarePolicy.CustomExternalBody = value);
			}
		}
	}

	/// <summary>
	/// Anti-phish settings follow one pattern: a checkbox or dropdown, then a quarantine-tag
	/// dropdown that is shown only when the chosen action is Quarantine. Because each value is read
	/// from Model at render time, changing an action away from Quarantine hides the tag dropdown on
	/// the next render.
	/// </summary>
	private void RenderAntiPhishPolicy(RenderTreeBuilder builder)
	{
		RenderDropdownEditor(builder, 0, () => Model.AntiPhishPolicy.PhishThresholdLevel, PhishThresholdLevelDropdownItems,
			Model.AntiPhishPolicy.PhishThresholdLevel, value => Model.AntiPhishPolicy.PhishThresholdLevel = value);

		RenderCheckBox(builder, 1, () => Model.AntiPhishPolicy.EnableTargetedUserProtection, Model.AntiPhishPolicy.EnableTargetedUserProtection,
			value => Model.AntiPhishPolicy.EnableTargetedUserProtection = value);
		// There are two levels here. The action dropdown needs EnableTargetedUserProtection, and
		// the tag dropdown at 3 also needs the action to equal Quarantine.
		if (Model.AntiPhishPolicy.EnableTargetedUserProtection)
		{
			RenderDropdownEditor(builder, 2, () => Model.AntiPhishPolicy.TargetedUserProtectionAction, TargetedUserProtectionActionDropdownItems,
				Model.AntiPhishPolicy.TargetedUserProtectionAction, value => Model.AntiPhishPolicy.TargetedUserProtectionAction = value);
			if (Model.AntiPhishPolicy.TargetedUserProtectionAction == Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Quarantine)
			{
				RenderDropdownEditor(builder, 3, () => Model.AntiPhishPolicy.TargetedUserQuarantineTag, QuarantineTagDropdownItems,
					Model.AntiPhishPolicy.TargetedUserQuarantineTag, value => Model.AntiPhishPolicy.TargetedUserQuarantineTag = value);
			}
		}

		RenderCheckBox(builder, 4, () => Model.AntiPhishPolicy.EnableTargetedDomainsProtection, Model.AntiPhishPolicy.EnableTargetedDomainsProtection,
			value => Model.AntiPhishPolicy.EnableTargetedDomainsProtection = value);
		// EnableOrganizationDomainsProtection is shown only as a child of
		// EnableTargetedDomainsProtection, alongside that section's action and tag.
		if (Model.AntiPhishPolicy.EnableTargetedDomainsProtection)
		{
			RenderCheckBox(builder, 5, () => Model.AntiPhishPolicy.EnableOrganizationDomainsProtection, Model.AntiPhishPolicy.EnableOrganizationDomainsProtection,
				value => Model.AntiPhishPolicy.EnableOrganizationDomainsProtection = value);
			RenderDropdownEditor(builder, 6, () => Model.AntiPhishPolicy.TargetedDomainProtectionAction, TargetedDomainProtectionActionDropdownItems,
				Model.AntiPhishPolicy.TargetedDomainProtectionAction, value => Model.AntiPhishPolicy.TargetedDomainProtectionAction = value);
			if (Model.AntiPhishPolicy.TargetedDomainProtectionAction == Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Quarantine)
			{
				RenderDropdownEditor(builder, 7, () => Model.AntiPhishPolicy.TargetedDomainQuarantineTag, QuarantineTagDropdownItems,
					Model.AntiPhishPolicy.TargetedDomainQuarantineTag, value => Model.AntiPhishPolicy.TargetedDomainQuarantineTag = value);
			}
		}

		// ImpersonationProtectionState has no parent condition and is always rendered.
		RenderDropdownEditor(builder, 8, () => Model.AntiPhishPolicy.ImpersonationProtectionState, ImpersonationProtectionStateDropdownItems,
			Model.AntiPhishPolicy.ImpersonationProtectionState, value => Model.AntiPhishPolicy.ImpersonationProtectionState = value);

		RenderCheckBox(builder, 9, () => Model.AntiPhishPolicy.EnableMailboxIntelligence, Model.AntiPhishPolicy.EnableMailboxIntelligence,
			value => Model.AntiPhishPolicy.EnableMailboxIntelligence = value);
		// There are three nested conditions. The tag at 12 shows only when
		// EnableMailboxIntelligence and EnableMailboxIntelligenceProtection are both true and the
		// action is Quarantine. Turning off the outer checkbox hides all three dependents at once.
		if (Model.AntiPhishPolicy.EnableMailboxIntelligence)
		{
			RenderCheckBox(builder, 10, () => Model.AntiPhishPolicy.EnableMailboxIntelligenceProtection, Model.AntiPhishPolicy.EnableMailboxIntelligenceProtection,
				value => Model.AntiPhishPolicy.EnableMailboxIntelligenceProtection = value);
			if (Model.AntiPhishPolicy.EnableMailboxIntelligenceProtection)
			{
				RenderDropdownEditor(builder, 11, () => Model.AntiPhishPolicy.MailboxIntelligenceProtectionAction, MailboxIntelligenceProtectionActionDropdownItems,
					Model.AntiPhishPolicy.MailboxIntelligenceProtectionAction, value => Model.AntiPhishPolicy.MailboxIntelligenceProtectionAction = value);
				if (Model.AntiPhishPolicy.MailboxIntelligenceProtectionAction == Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Quarantine)
				{
					RenderDropdownEditor(builder, 12, () => Model.AntiPhishPolicy.MailboxIntelligenceQuarantineTag, QuarantineTagDropdownItems,
						Model.AntiPhishPolicy.MailboxIntelligenceQuarantineTag, value => Model.AntiPhishPolicy.MailboxIntelligenceQuarantineTag = value);
				}
			}
		}

		RenderCheckBox(builder, 13, () => Model.AntiPhishPolicy.EnableSpoofIntelligence, Model.AntiPhishPolicy.EnableSpoofIntelligence,
			value => Model.AntiPhishPolicy.EnableSpoofIntelligence = value);
		if (Model.AntiPhishPolicy.EnableSpoofIntelligence)
		{
			RenderDropdownEditor(builder, 14, () => Model.AntiPhishPolicy.AuthenticationFailAction, AuthenticationFailActionDropdownItems,
				Model.AntiPhishPolicy.AuthenticationFailAction, value => Model.AntiPhishPolicy.AuthenticationFailAction = value);
			if (Model.AntiPhishPolicy.AuthenticationFailAction == Microsoft365SecurityAntiPhishAuthenticationFailActionUi.Quarantine)
			{
				RenderDropdownEditor(builder, 15, () => Model.AntiPhishPolicy.SpoofQuarantineTag, QuarantineTagDropdownItems,
					Model.AntiPhishPolicy.SpoofQuarantineTag, value => Model.AntiPhishPolicy.SpoofQuarantineTag = value);
			}
		}

		RenderCheckBox(builder, 16, () => Model.AntiPhishPolicy.HonorDmarcPolicy, Model.AntiPhishPolicy.HonorDmarcPolicy,
			value => Model.AntiPhishPolicy.HonorDmarcPolicy = value);
		// When HonorDmarcPolicy is on, both the quarantine and reject action dropdowns appear
		// together. Neither has a quarantine-tag follow-up.
		if (Model.AntiPhishPolicy.HonorDmarcPolicy)
		{
			RenderDropdownEditor(builder, 17, () => Model.AntiPhishPolicy.DmarcQuarantineAction, DmarcQuarantineActionDropdownItems,
				Model.AntiPhishPolicy.DmarcQuarantineAction, value => Model.AntiPhishPolicy.DmarcQuarantineAction = value);
			RenderDropdownEditor(builder, 18, () => Model.AntiPhishPolicy.DmarcRejectAction, DmarcRejectActionDropdownItems,
				Model.AntiPhishPolicy.DmarcRejectAction, value => Model.AntiPhishPolicy.DmarcRejectAction = value);
		}

		// The safety-tips checkboxes render into the nested panel's own builder, so their sequence
		// numbers restart at 0 inside that fragment.
		RenderPanel(builder, 19, "Section_SpamFilteringSettings_AntiPhishPolicy_SafetyTips", tips =>
		{
			RenderCheckBox(tips, 0, () => Model.AntiPhishPolicy.EnableFirstContactSafetyTips, Model.AntiPhishPolicy.EnableFirstContactSafetyTips,
				value => Model.AntiPhishPolicy.EnableFirstContactSafetyTips = value);
			RenderCheckBox(tips, 1, () => Model.AntiPhishPolicy.EnableSimilarUsersSafetyTips, Model.AntiPhishPolicy.EnableSimilarUsersSafetyTips,
				value => Model.AntiPhishPolicy.EnableSimilarUsersSafetyTips = value);
			RenderCheckBox(tips, 2, () => Model.AntiPhishPolicy.EnableSimilarDomainsSafetyTips, Model.AntiPhishPolicy.EnableSimilarDomainsSafetyTips,
				value => Model.AntiPhishPolicy.EnableSimilarDomainsSafetyTips = value);
			RenderCheckBox(tips, 3, () => Model.AntiPhishPolicy.EnableUnusualCharactersSafetyTips, Model.AntiPhishPolicy.EnableUnusualCharactersSafetyTips,
				value => Model.AntiPhishPolicy.EnableUnusualCharactersSafetyTips = value);
			RenderCheckBox(tips, 4, () => Model.AntiPhishPolicy.EnableUnauthenticatedSender, Model.AntiPhishPolicy.EnableUnauthenticatedSender,
				value => Model.AntiPhishPolicy.EnableUnauthenticatedSender = value);
			// The last checkbox of the group passes null as the class, so it renders without the
			// default mb-4 margin class.
			RenderCheckBox(tips, 5, () => Model.AntiPhishPolicy.EnableViaTag, Model.AntiPhishPolicy.EnableViaTag,
				value => Model.AntiPhishPolicy.EnableViaTag = value, null);
		});
	}

	/// <summary>
	/// Splits the anti-spam policy into two nested panels. Both sub-renderers dereference
	/// Model.AntiSpamPolicy, which the caller has already checked for null.
	/// </summary>
	private void RenderAntiSpamPolicy(RenderTreeBuilder builder)
	{
		RenderPanel(builder, 0, "Section_SpamFilteringSettings_AntiSpamPolicy_BulkThreshold", RenderAntiSpamBulkThreshold);
		RenderPanel(builder, 1, "Section_SpamFilteringSettings_AntiSpamPolicy_Actions", RenderAntiSpamActions);
	}

	private void RenderAntiSpamBulkThreshold(RenderTreeBuilder builder)
	{
		// The bulk threshold editor is bounded to 1 to 9 through the NumberInput Min and Max
		// parameters. This code itself does not clamp the value.
		RenderNumberEditor(builder, 0, () => Model.AntiSpamPolicy.BulkThreshold, 1, 9, Model.AntiSpamPolicy.BulkThreshold,
			value => Model.AntiSpamPolicy.BulkThreshold = value);

		// All the IncreaseScore and MarkAsSpam options share one dropdown item list,
		// AntiSpamFilteringOptionDropdownItems, and differ only in the property they bind.
		RenderDropdownEditor(builder, 1, () => Model.AntiSpamPolicy.IncreaseScoreWithBizOrInfoUrls, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.IncreaseScoreWithBizOrInfoUrls, value => Model.AntiSpamPolicy.IncreaseScoreWithBizOrInfoUrls = value);
		RenderDropdownEditor(builder, 2, () => Model.AntiSpamPolicy.IncreaseScoreWithImageLinks, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.IncreaseScoreWithImageLinks, value => Model.AntiSpamPolicy.IncreaseScoreWithImageLinks = value);
		RenderDropdownEditor(builder, 3, () => Model.AntiSpamPolicy.IncreaseScoreWithNumericIps, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.IncreaseScoreWithNumericIps, value => Model.AntiSpamPolicy.IncreaseScoreWithNumericIps = value);
		RenderDropdownEditor(builder, 4, () => Model.AntiSpamPolicy.IncreaseScoreWithRedirectToOtherPort, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.IncreaseScoreWithRedirectToOtherPort, value => Model.AntiSpamPolicy.IncreaseScoreWithRedirectToOtherPort = value);
		RenderDropdownEditor(builder, 5, () => Model.AntiSpamPolicy.MarkAsSpamEmptyMessages, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.MarkAsSpamEmptyMessages, value => Model.AntiSpamPolicy.MarkAsSpamEmptyMessages = value);
		RenderDropdownEditor(builder, 6, () => Model.AntiSpamPolicy.MarkAsSpamJavaScriptInHtml, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.MarkAsSpamJavaScriptInHtml, value => Model.AntiSpamPolicy.MarkAsSpamJavaScriptInHtml = value);
		RenderDropdownEditor(builder, 7, () => Model.AntiSpamPolicy.MarkAsSpamObjectTagsInHtml, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.MarkAsSpamObjectTagsInHtml, value => Model.AntiSpamPolicy.MarkAsSpamObjectTagsInHtml = value);
		RenderDropdownEditor(builder, 8, () => Model.AntiSpamPolicy.MarkAsSpamFramesInHtml, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.MarkAsSpamFramesInHtml, value => Model.AntiSpamPolicy.MarkAsSpamFramesInHtml = value);
		RenderDropdownEditor(builder, 9, () => Model.AntiSpamPolicy.MarkAsSpamEmbedTagsInHtml, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.MarkAsSpamEmbedTagsInHtml, value => Model.AntiSpamPolicy.MarkAsSpamEmbedTagsInHtml = value);
		RenderDropdownEditor(builder, 10, () => Model.AntiSpamPolicy.MarkAsSpamFormTagsInHtml, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.MarkAsSpamFormTagsInHtml, value => Model.AntiSpamPolicy.MarkAsSpamFormTagsInHtml = value);
		RenderDropdownEditor(builder, 11, () => Model.AntiSpamPolicy.MarkAsSpamWebBugsInHtml, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.MarkAsSpamWebBugsInHtml, value => Model.AntiSpamPolicy.MarkAsSpamWebBugsInHtml = value);
		RenderDropdownEditor(builder, 12, () => Model.AntiSpamPolicy.MarkAsSpamSensitiveWordList, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.MarkAsSpamSensitiveWordList, value => Model.AntiSpamPolicy.MarkAsSpamSensitiveWordList = value);
		RenderDropdownEditor(builder, 13, () => Model.AntiSpamPolicy.MarkAsSpamSpfRecordHardFail, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.MarkAsSpamSpfRecordHardFail, value => Model.AntiSpamPolicy.MarkAsSpamSpfRecordHardFail = value);
		RenderDropdownEditor(builder, 14, () => Model.AntiSpamPolicy.MarkAsSpamFromAddressAuthFail, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.MarkAsSpamFromAddressAuthFail, value => Model.AntiSpamPolicy.MarkAsSpamFromAddressAuthFail = value);
		RenderDropdownEditor(builder, 15, () => Model.AntiSpamPolicy.MarkAsSpamNdrBackscatter, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.MarkAsSpamNdrBackscatter, value => Model.AntiSpamPolicy.MarkAsSpamNdrBackscatter = value);
		RenderDropdownEditor(builder, 16, () => Model.AntiSpamPolicy.MarkAsSpamBulkMail, AntiSpamFilteringOptionDropdownItems,
			Model.AntiSpamPolicy.MarkAsSpamBulkMail, value => Model.AntiSpamPolicy.MarkAsSpamBulkMail = value);

		RenderCheckBox(builder, 17, () => Model.AntiSpamPolicy.EnableLanguageBlockList, Model.AntiSpamPolicy.EnableLanguageBlockList,
			value => Model.AntiSpamPolicy.EnableLanguageBlockList = value);
		if (Model.AntiSpamPolicy.EnableLanguageBlockList)
		{
			// The language block list is a multi-select of string codes. Its item list comes from
			// _antiSpamLanguageCodeItems, and the setter replaces the whole LanguageBlockList
			// array with the control's new selection.
			RenderBlockListEditor(builder, 18, () => Model.AntiSpamPolicy.LanguageBlockList, _antiSpamLanguageCodeItems,
				"PlaceHolder.AntiSpamLanguageBlockList", Model.AntiSpamPolicy.LanguageBlockList,
				value => Model.AntiSpamPolicy.LanguageBlockList = value);
		}

		RenderCheckBox(builder, 19, () => Model.AntiSpamPolicy.EnableRegionBlockList, Model.AntiSpamPolicy.EnableRegionBlockList,
			value => Model.AntiSpamPolicy.EnableRegionBlockList = value);
		if (Model.AntiSpamPolicy.EnableRegionBlockList)
		{
			RenderBlockListEditor(builder, 20, () => Model.AntiSpamPolicy.RegionBlockList, _antiSpamRegionCodeItems,
				"PlaceHolder.AntiSpamRegionBlockList", Model.AntiSpamPolicy.RegionBlockList,
				value => Model.AntiSpamPolicy.RegionBlockList = value);
		}

		RenderDropdownEditor(builder, 21, () => Model.AntiSpamPolicy.TestModeAction, AntiSpamTestModeActionDropdownItems,
			Model.AntiSpamPolicy.TestModeAction, value => Model.AntiSpamPolicy.TestModeAction = value);
		// The BCC recipients text box is shown only for the AddBcc test-mode action and uses the
		// email icon variant.
		if (Model.AntiSpamPolicy.TestModeAction == Microsoft365SecurityAntiSpamTestModeActionUi.AddBcc)
		{
			RenderTextEditor(builder, 22, () => Model.AntiSpamPolicy.TestModeBccToRecipients, Model.AntiSpamPolicy.TestModeBccToRecipients,
				value => Model.AntiSpamPolicy.TestModeBccToRecipients = value, true);
		}
	}

	/// <summary>
	/// Renders five action dropdowns, each with its own quarantine tag on Quarantine. It then shows
	/// the shared text editors that those actions require.
	/// </summary>
	private void RenderAntiSpamActions(RenderTreeBuilder builder)
	{
		RenderDropdownEditor(builder, 0, () => Model.AntiSpamPolicy.SpamAction, AntiSpamSpamActionDropdownItems,
			Model.AntiSpamPolicy.SpamAction, value => Model.AntiSpamPolicy.SpamAction = value);
		if (Model.AntiSpamPolicy.SpamAction == Microsoft365SecurityAntiSpamSpamActionUi.Quarantine)
		{
			RenderDropdownEditor(builder, 1, () => Model.AntiSpamPolicy.SpamQuarantineTag, QuarantineTagDropdownItems,
				Model.AntiSpamPolicy.SpamQuarantineTag, value => Model.AntiSpamPolicy.SpamQuarantineTag = value);
		}

		RenderDropdownEditor(builder, 2, () => Model.AntiSpamPolicy.HighConfidenceSpamAction, AntiSpamHighConfidenceSpamActionDropdownItems,
			Model.AntiSpamPolicy.HighConfidenceSpamAction, value => Model.AntiSpamPolicy.HighConfidenceSpamAction = value);
		if (Model.AntiSpamPolicy.HighConfidenceSpamAction == Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Quarantine)
		{
			RenderDropdownEditor(builder, 3, () => Model.AntiSpamPolicy.HighConfidenceSpamQuarantineTag, QuarantineTagDropdownItems,
				Model.AntiSpamPolicy.HighConfidenceSpamQuarantineTag, value => Model.AntiSpamPolicy.HighConfidenceSpamQuarantineTag = value);
		}

		RenderDropdownEditor(builder, 4, () => Model.AntiSpamPolicy.PhishSpamAction, AntiSpamPhishSpamActionDropdownItems,
			Model.AntiSpamPolicy.PhishSpamAction, value => Model.AntiSpamPolicy.PhishSpamAction = value);
		if (Model.AntiSpamPolicy.PhishSpamAction == Microsoft365SecurityAntiSpamPhishSpamActionUi.Quarantine)
		{
			RenderDropdownEditor(builder, 5, () => Model.AntiSpamPolicy.PhishQuarantineTag, QuarantineTagDropdownItems,
				Model.AntiSpamPolicy.PhishQuarantineTag, value => Model.AntiSpamPolicy.PhishQuarantineTag = value);
		}

		RenderDropdownEditor(builder, 6, () => Model.AntiSpamPolicy.HighConfidencePhishAction, AntiSpamHighConfidencePhishActionDropdownItems,
			Model.AntiSpamPolicy.HighConfidencePhishAction, value => Model.AntiSpamPolicy.HighConfidencePhishAction = value);
		if (Model.AntiSpamPolicy.HighConfidencePhishAction == Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Quarantine)
		{
			RenderDropdownEditor(builder, 7, () => Model.AntiSpamPolicy.HighConfidencePhishQuarantineTag, QuarantineTagDropdownItems,
				Model.AntiSpamPolicy.HighConfidencePhishQuarantineTag, value => Model.AntiSpamPolicy.HighConfidencePhishQuarantineTag = value);
		}

		RenderDropdownEditor(builder, 8, () => Model.AntiSpamPolicy.BulkSpamAction, AntiSpamBulkSpamActionDropdownItems,
			Model.AntiSpamPolicy.BulkSpamAction, value => Model.AntiSpamPolicy.BulkSpamAction = value);
		if (Model.AntiSpamPolicy.BulkSpamAction == Microsoft365SecurityAntiSpamBulkSpamActionUi.Quarantine)
		{
			RenderDropdownEditor(builder, 9, () => Model.AntiSpamPolicy.BulkQuarantineTag, QuarantineTagDropdownItems,
				Model.AntiSpamPolicy.BulkQuarantineTag, value => Model.AntiSpamPolicy.BulkQuarantineTag = value);
		}

		// One flag per kind of follow-up field. The flag is true if any listed action selects it,
		// and one editor serves all of those actions. For example, SpamAction Quarantine with
		// BulkSpamAction ModifySubject shows the SpamQuarantineTag dropdown and only the
		// ModifySubjectValue editor.
		bool showAddXHeader = Model.AntiSpamPolicy.SpamAction == Microsoft365SecurityAntiSpamSpamActionUi.AddXHeader
			|| Model.AntiSpamPolicy.HighConfidenceSpamAction == Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.AddXHeader
			|| Model.AntiSpamPolicy.PhishSpamAction == Microsoft365SecurityAntiSpamPhishSpamActionUi.AddXHeader
			|| Model.AntiSpamPolicy.BulkSpamAction == Microsoft365SecurityAntiSpamBulkSpamActionUi.AddXHeader;
		bool showModifySubject = Model.AntiSpamPolicy.SpamAction == Microsoft365SecurityAntiSpamSpamActionUi.ModifySubject
			|| Model.AntiSpamPolicy.HighConfidenceSpamAction == Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.ModifySubject
			|| Model.AntiSpamPolicy.PhishSpamAction == Microsoft365SecurityAntiSpamPhishSpamActionUi.ModifySubject
			|| Model.AntiSpamPolicy.BulkSpamAction == Microsoft365SecurityAntiSpamBulkSpamActionUi.ModifySubject;
		// showRedirect checks HighConfidencePhishAction in addition to the four actions that the
		// two flags above check.
		bool showRedirect = Model.AntiSpamPolicy.SpamAction == Microsoft365SecurityAntiSpamSpamActionUi.Redirect
			|| Model.AntiSpamPolicy.HighConfidenceSpamAction == Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.Redirect
			|| Model.AntiSpamPolicy.PhishSpamAction == Microsoft365SecurityAntiSpamPhishSpamActionUi.Redirect
			|| Model.AntiSpamPolicy.BulkSpamAction == Microsoft365SecurityAntiSpamBulkSpamActionUi.Redirect
			|| Model.AntiSpamPolicy.HighConfidencePhishAction == Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Redirect;

		// The three follow-up editors use fixed sequences 10, 11 and 12. Any subset can appear
		// without shifting the numbers of the editors after them.
		if (showAddXHeader)
		{
			RenderTextEditor(builder, 10, () => Model.AntiSpamPolicy.AddXHeaderValue, Model.AntiSpamPolicy.AddXHeaderValue,
				value => Model.AntiSpamPolicy.AddXHeaderValue = value);
		}

		if (showModifySubject)
		{
			RenderTextEditor(builder, 11, () => Model.AntiSpamPolicy.ModifySubjectValue, Model.AntiSpamPolicy.ModifySubjectValue,
				value => Model.AntiSpamPolicy.ModifySubjectValue = value);
		}

		if (showRedirect)
		{
			RenderTextEditor(builder, 12, () => Model.AntiSpamPolicy.RedirectToRecipients, Model.AntiSpamPolicy.RedirectToRecipients,
				value => Model.AntiSpamPolicy.RedirectToRecipients = value, true);
		}

		// The quarantine retention period is bounded to 1 to 30 through Min and Max and is always
		// shown.
		RenderNumberEditor(builder, 13, () => Model.AntiSpamPolicy.QuarantineRetentionPeriod, 1, 30, Model.AntiSpamPolicy.QuarantineRetentionPeriod,
			value => Model.AntiSpamPolicy.QuarantineRetentionPeriod = value);

		RenderCheckBox(builder, 14, () => Model.AntiSpamPolicy.SpamZapEnabled, Model.AntiSpamPolicy.SpamZapEnabled,
			value => Model.AntiSpamPolicy.SpamZapEnabled = value);
		RenderCheckBox(builder, 15, () => Model.AntiSpamPolicy.PhishZapEnabled, Model.AntiSpamPolicy.PhishZapEnabled,
			value => Model.AntiSpamPolicy.PhishZapEnabled = value);
		// The final checkbox passes null as the class, so no margin class is added after the last
		// field of the panel.
		RenderCheckBox(builder, 16, () => Model.AntiSpamPolicy.InlineSafetyTipsEnabled, Model.AntiSpamPolicy.InlineSafetyTipsEnabled,
			value => Model.AntiSpamPolicy.InlineSafetyTipsEnabled = value, null);
	}

	/// <summary>
	/// Looks up a resource string by key, using this component type as the generic argument to
	/// LocalizationHelper.Localize and passing null as the third argument. Section titles, labels,
	/// button text and placeholders all pass through here.
	/// </summary>
	private string LocalizeText(string key) =>
		LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, key, null);

	/// <summary>
	/// Wraps content in a Panel with a localized title. The region lets callers pass any sequence
	/// while the inner frames keep fixed numbers 0 to 2.
	/// </summary>
	private void RenderPanel(RenderTreeBuilder builder, int sequence, string titleKey, RenderFragment content)
	{
		// OpenRegion gives the enclosed frames their own sequence numbering. This is what lets
		// every helper reuse 0, 1, 2 internally without clashing with the caller's numbers or with
		// other helper calls.
		builder.OpenRegion(sequence);
		builder.OpenComponent<Panel>(0);
		builder.AddComponentParameter(1, "Title", LocalizeText(titleKey));
		builder.AddAttribute(2, "ChildContent", content);
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Emits a CheckBoxFor&lt;bool&gt; bound to the property named by the field expression.
	/// cssClass defaults to "mb-4", and a null class leaves out the class attribute entirely.
	/// </summary>
	private void RenderCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setter, string cssClass = "mb-4")
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<CheckBoxFor<bool>>(0);
		builder.AddComponentParameter(1, "For", field);
		// The attribute is skipped on null instead of being set to an empty value, so sequence 2
		// is simply absent from the tree in that case.
		if (cssClass != null)
		{
			builder.AddAttribute(2, "class", cssClass);
		}
		builder.AddComponentParameter(3, "Value", value);
		// Creating the callback with this as receiver makes Blazor re-render this component after
		// the setter runs. That re-render is what shows or hides the dependent fields in the
		// policy renderers.
		builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, setter));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// The common wrapper for every non-checkbox field: EditorWithLabelFor&lt;TValue&gt; receives
	/// the field expression and the given editor fragment as its child content. cssClass defaults
	/// to null, which adds no class.
	/// </summary>
	private void RenderEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment editor, string cssClass = null)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
		builder.AddComponentParameter(1, "For", field);
		if (cssClass != null)
		{
			builder.AddAttribute(2, "class", cssClass);
		}
		builder.AddAttribute(3, "ChildContent", editor);
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Builds an enum dropdown inside RenderEditor. The struct and Enum constraint limits TValue to
	/// enum types, and the item list, selected key and setter must all use the same enum.
	/// </summary>
	private void RenderDropdownEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field,
		IEnumerable<DropdownItem<TValue>> items, TValue selectedKey, Action<TValue> setter)
		where TValue : struct, Enum
	{
		// The lambda captures items, selectedKey and setter from this call. Each render produces a
		// fresh fragment holding the values read at that moment.
		RenderEditor(builder, sequence, field, editor =>
		{
			editor.OpenComponent<Dropdown<TValue>>(0);
			editor.AddComponentParameter(1, "Items", items);
			editor.AddComponentParameter(2, "SelectedKey", selectedKey);
			editor.AddComponentParameter(3, "SelectedKeyChanged", EventCallback.Factory.Create<TValue>(this, setter));
			editor.CloseComponent();
		});
	}

	/// <summary>
	/// Renders a single-line text field. withEmailIcon chooses between a plain input and one
	/// wrapped in TrailingIconWrapper with an envelope icon, and the address and recipients fields
	/// pass true.
	/// </summary>
	private void RenderTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setter, bool withEmailIcon = false)
	{
		RenderEditor(builder, sequence, field, editor =>
		{
			// withEmailIcon is fixed at each call site, so one field always takes the same branch.
			// The two branches use different top-level sequence numbers, 0 and 3.
			if (withEmailIcon)
			{
				editor.OpenComponent<TrailingIconWrapper>(0);
				editor.AddComponentParameter(1, "IconClass", I.Class(IconUi.Envelope, IconSize.Small));
				// Inside the wrapper's own child fragment, the text input starts its region at 0
				// because that fragment has a separate builder.
				editor.AddAttribute(2, "ChildContent", (RenderFragment)(input => RenderTextInput(input, 0, value, setter)));
				editor.CloseComponent();
			}
			else
			{
				RenderTextInput(editor, 3, value, setter);
			}
		});
	}

	/// <summary>
	/// Emits a TextInput&lt;string&gt; with value and change callback inside a region. The caller
	/// chooses the sequence, and the inner frames stay fixed at 0 to 2.
	/// </summary>
	private void RenderTextInput(RenderTreeBuilder builder, int sequence, string value, Action<string> setter)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<TextInput<string>>(0);
		builder.AddComponentParameter(1, "Value", value);
		builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Same binding pattern as the text editor, but uses a multi-line TextAreaInput and has no icon
	/// option. It is used for the custom notification bodies.
	/// </summary>
	private void RenderTextAreaEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setter)
	{
		RenderEditor(builder, sequence, field, editor =>
		{
			editor.OpenComponent<TextAreaInput>(0);
			editor.AddComponentParameter(1, "Value", value);
			editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
			editor.CloseComponent();
		});
	}

	/// <summary>
	/// Emits a NumberInput&lt;int&gt; with caller-supplied bounds. For example, the bulk threshold
	/// passes 1 and 9 and the retention period passes 1 and 30, and the bounds go to the control
	/// unchanged.
	/// </summary>
	private void RenderNumberEditor(RenderTreeBuilder builder, int sequence, Expression<Func<int>> field, int min, int max, int value, Action<int> setter)
	{
		RenderEditor(builder, sequence, field, editor =>
		{
			editor.OpenComponent<NumberInput<int>>(0);
			editor.AddComponentParameter(1, "Min", min);
			editor.AddComponentParameter(2, "Max", max);
			editor.AddComponentParameter(3, "Value", value);
			editor.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<int>(this, setter));
			editor.CloseComponent();
		});
	}

	/// <summary>
	/// Renders a Select2 multi-select over string values for the language and region block lists.
	/// The placeholder key is localized here, so callers pass the key, not the text.
	/// </summary>
	private void RenderBlockListEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string[]>> field, Select2Item[] items,
		string placeHolderKey, string[] selectedValues, Action<string[]> setter)
	{
		RenderEditor(builder, sequence, field, editor =>
		{
			editor.OpenComponent<Select2<Select2Item, string>>(0);
			editor.AddComponentParameter(1, "Items", items);
			// Multiple lets several codes be chosen at once, and AllowClear lets the user empty
			// the selection. The resulting array, possibly empty, is handed to the setter through
			// SelectedValuesChanged.
			editor.AddComponentParameter(2, "Multiple", true);
			editor.AddComponentParameter(3, "AllowClear", true);
			editor.AddComponentParameter(4, "PlaceHolder", LocalizeText(placeHolderKey));
			editor.AddComponentParameter(5, "SelectedValues", selectedValues);
			editor.AddComponentParameter(6, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, setter));
			editor.CloseComponent();
		});
	}
}
