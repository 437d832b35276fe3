/*
 * Renders and saves the settings tab for an Exchange Server mailbox. InitializeAsync loads the
 * mailbox settings, its statistics and a journaling quota flag, then derives the page flags from
 * them. BuildRenderTree wraps the form built by BuildForm in an EditMailbox shell and adds a
 * ConvertMailboxAction, whose captured reference drives the mailbox type link. Form controls write
 * straight into the shared _model, while private flags hold view state that callbacks change. On a
 * valid submit, SubmitAsync folds the journaling checkbox back into the model and saves it as a
 * background action.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Actions;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.Exchange;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.Signature;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-server/mailboxes/settings")]
    public class Settings : EditMailboxBase
    {
        [Inject]
        private IExchangeOnlineSharedController SharedController { get; set; } = null!;

        /// <summary>
        /// Settings edited by every control on the form and sent whole to SaveSettings; it is
        /// assigned in InitializeAsync and read by all later rendering.
        /// </summary>
        private ExchangeMailboxSettingsUi _model = null!;
        /// <summary>
        /// Size statistics behind the quota gauges; each gauge block is skipped while this is null.
        /// </summary>
        private ExchangeMailboxStatsUi _stats = null!;
        /// <summary>
        /// Account type shown on the form; it starts as the loaded type and is replaced when the
        /// convert dialog reports a new one.
        /// </summary>
        private ExchangeAccountType _mailboxType;
        private ConvertMailboxAction _convertMailboxAction = null!;
        /// <summary>
        /// Controls whether the archiving checkbox and its gauge render; it starts from the loaded
        /// plan and follows plan changes made in OnMailboxPlanChanged.
        /// </summary>
        private bool _mailboxArchivingVisible;
        /// <summary>
        /// State of the journaling checkbox, not of the model; SubmitAsync turns an unchecked box
        /// into JournalingRuleId -1.
        /// </summary>
        private bool _journalingVisible;
        /// <summary>
        /// Decides whether the journaling checkbox is offered at all; it is fixed once loading
        /// ends.
        /// </summary>
        private bool _enableJournaling;

        /// <summary>
        /// The protection report controls are shown only when options exist, the security group
        /// exists and the daily journal email is enabled; missing options count as hidden.
        /// </summary>
        private bool ProtectionReportVisible =>
            _model.Options != null && _model.Options.SecurityGroupExists && _model.Options.IsDailyJournalEmailEnabled;

        /// <summary>
        /// The three requests start before any await, so they run at the same time, and the awaits
        /// only collect their results. All fields are set only after every await has finished.
        /// </summary>
        protected override async Task InitializeAsync()
        {
            var settingsTask = MailboxController.GetMailboxGeneralSettings(OrgItemId, MailboxId, PackageId);
            var statsTask = MailboxController.GetExchangeStatistics(OrgItemId, MailboxId);
            var journalingQuotaTask = SharedController.CheckJournalingQuota(PackageId);

            _model = await settingsTask;
            var journalingQuota = await journalingQuotaTask;
            _stats = await statsTask;

            _mailboxType = _model.AccountType;
            _mailboxArchivingVisible = _model.MailboxPlanArchivingEnabled;
            // A positive rule id means journaling is already configured, so the checkbox starts
            // ticked.
            _journalingVisible = _model.JournalingRuleId > 0;
            // Journaling is offered when a rule exists or the quota check allows one. For example,
            // rule id 0 with a quota result of false leaves the whole journaling section hidden.
            _enableJournaling = _model.JournalingRuleId > 0 || journalingQuota;

        }

        /// <summary>
        /// Invoked by EditMailbox as its OnValidSubmit callback, so it only runs once the form
        /// passes validation.
        /// </summary>
        private async Task SubmitAsync()
        {
            // Whether the journaling section is hidden or its box is unticked, -1 is sent as the
            // rule id in place of any id still held in the model.
            if (!_journalingVisible || !_enableJournaling)
            {
                _model.JournalingRuleId = -1;
            }
            // SaveSettings sends the whole _model, and the three localized strings label the
            // start, success and error states of the background action.
            await BackgroundActions.RunActionAsync(
                async () => await MailboxController.SaveSettings(OrgItemId, MailboxId, PackageId, _model),
                LocalizationHelper.Localize<Settings>(this, "Init.UpdateSettings", null),
                LocalizationHelper.Localize<Settings>(this, "Success.UpdateSettings", null),
                LocalizationHelper.Localize<Settings>(this, "Error.UpdateSettings", null)
            );
        }

        /// <summary>
        /// Callback from ConvertMailboxAction. A None result restores the loaded account type
        /// instead of showing None; any other value replaces the displayed type.
        /// </summary>
        private void SetAccountType(ExchangeAccountType type)
        {
            _mailboxType = type == ExchangeAccountType.None ? _model.AccountType : type;
        }

        /// <summary>
        /// A null plan id, as from a cleared selector, leaves both the plan and the archiving flag
        /// unchanged. Otherwise the plan is stored and fetched again so that its EnableArchiving
        /// value decides whether the archiving controls render.
        /// </summary>
        private async Task OnMailboxPlanChanged(int? planId)
        {
            if (planId is not null)
            {
                _model.MailboxPlanId = planId.Value;
                _mailboxArchivingVisible = (await MailboxController.GetMailboxPlanById(OrgItemId, planId.Value)).EnableArchiving;
            }
        }

        /// <summary>
        /// The form is passed to EditMailbox as a ChildContent fragment, so BuildForm runs when
        /// EditMailbox renders that content, not here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditMailbox<ExchangeMailboxSettingsUi>>(0);
            builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(2, "PackageId", PackageId);
            builder.AddComponentParameter(3, "MailboxId", (int?)MailboxId);
            builder.AddComponentParameter(5, "CurrentTab", EditTabs.Settings);
            builder.AddComponentParameter(6, "Model", _model);
            builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)BuildForm);
            builder.CloseComponent();

            // Rendered next to the editor so the Change link in BuildForm can open its dialog; it
            // converts only this mailbox and reports the new type through SetAccountType.
            builder.OpenComponent<ConvertMailboxAction>(9);
            builder.AddComponentParameter(10, "PackageId", PackageId);
            builder.AddComponentParameter(11, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(12, "SelectedAccountType", _mailboxType);
            builder.AddComponentParameter(13, "AccountTypeChanged", EventCallback.Factory.Create<ExchangeAccountType>(this, SetAccountType));
            builder.AddComponentParameter(14, "SelectedItems", (IEnumerable<int>)new[] { MailboxId });
            // The captured instance is what BuildForm calls OpenConvertMailboxDialog on.
            builder.AddComponentReferenceCapture(15, value => _convertMailboxAction = (ConvertMailboxAction)value);
            builder.CloseComponent();
        }

        private void BuildForm(RenderTreeBuilder builder)
        {
            // While loading, only a spinner is rendered, because _model and _stats are not
            // assigned until InitializeAsync finishes.
            if (IsLoading)
            {
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            // Each helper call opens its own region, so the numbers 1, 2 and 3 passed here stay
            // separate from the sequence numbers the helpers use inside.
            AddCheckBoxFor(builder, 1, () => _model.HideFromAddressBook, _model.HideFromAddressBook, value => _model.HideFromAddressBook = value);
            AddCheckBoxFor(builder, 2, () => _model.Disabled, _model.Disabled, value => _model.Disabled = value);
            if (_model.Options != null && _model.Options.SecurityGroupExists)
            {
                AddCheckBoxFor(builder, 3, () => _model.EmailSecurityEnabled, _model.EmailSecurityEnabled, value => _model.EmailSecurityEnabled = value);
            }

            // The protection report checkbox is built whenever a report object exists;
            // ProtectionReportVisible then decides through the Visible parameter whether it
            // actually shows.
            if (_model.ProtectionReport != null)
            {
                builder.OpenComponent<CheckBoxFor<EmailSecurityRecipientProtectionReportUi>>(4);
                builder.AddComponentParameter(5, "For", (Expression<Func<EmailSecurityRecipientProtectionReportUi>>)(() => _model.ProtectionReport));
                builder.AddComponentParameter(6, "Visible", ProtectionReportVisible);
                builder.AddComponentParameter(7, "Value", _model.ProtectionReport.IsEnabled);
                builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.ProtectionReport.IsEnabled = value));
                builder.CloseComponent();

                // The frequency dropdown is rebuilt only while the report is enabled, so ticking
                // the box adds it on the next render.
                if (_model.ProtectionReport.IsEnabled)
                {
                    AddEditorFor(builder, 9, () => _model.ProtectionReportFrequency, frequencyBuilder =>
                    {
                        frequencyBuilder.OpenComponent<DropdownEnum<EmailSecurityRecipientProtectionReportFrequencyEnumUi>>(0);
                        frequencyBuilder.AddComponentParameter(1, "Visible", ProtectionReportVisible);
                        frequencyBuilder.AddComponentParameter(2, "Value", _model.ProtectionReportFrequency);
                        frequencyBuilder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<EmailSecurityRecipientProtectionReportFrequencyEnumUi?>(this, value => _model.ProtectionReportFrequency = value));
                        frequencyBuilder.CloseComponent();
                    });
                }
            }

            builder.OpenComponent<EditorWithLabel>(10);
            builder.AddComponentParameter(11, "Label", LocalizationHelper.Localize<Settings>(this, "MailboxType", null));
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(typeBuilder =>
            {
                typeBuilder.OpenElement(0, "span");
                typeBuilder.AddContent(1, LocalizationHelper.Localize<ExchangeAccountType>(_mailboxType, null));
                typeBuilder.CloseElement();
                typeBuilder.OpenComponent<LinkButton>(2);
                // The delegate is read from the captured ConvertMailboxAction when this fragment
                // is built, and the loading branch above has already returned before this point.
                typeBuilder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, _convertMailboxAction.OpenConvertMailboxDialog));
                typeBuilder.AddComponentParameter(4, "ChildContent", (RenderFragment)(linkBuilder =>
                    linkBuilder.AddContent(0, LocalizationHelper.Localize<Settings>(this, "Change", null))));
                typeBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Changing the plan goes through OnMailboxPlanChanged, which also refreshes whether
            // archiving controls appear.
            AddEditorFor(builder, 13, () => _model.MailboxPlanId, planBuilder =>
            {
                planBuilder.OpenComponent<MailboxPlanSelector>(0);
                planBuilder.AddComponentParameter(1, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, OnMailboxPlanChanged));
                planBuilder.AddComponentParameter(2, "SelectedValue", (int?)_model.MailboxPlanId);
                planBuilder.AddComponentParameter(3, "OrgItemId", OrgItemId);
                planBuilder.CloseComponent();
            });

            AddEditorFor(builder, 14, () => _model.DisclaimerId, disclaimerBuilder =>
            {
                disclaimerBuilder.OpenComponent<DisclaimerSelector>(0);
                disclaimerBuilder.AddComponentParameter(1, "OrgItemId", OrgItemId);
                disclaimerBuilder.AddComponentParameter(2, "SelectedValue", _model.DisclaimerId);
                disclaimerBuilder.AddComponentParameter(3, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, value => _model.DisclaimerId = value));
                disclaimerBuilder.CloseComponent();
            });

            // Send and reply signatures share one selector builder and differ only in which model
            // property the getter and setter use.
            AddEditorFor(builder, 15, () => _model.SignatureId,
                SignatureSelector(() => _model.SignatureId, value => _model.SignatureId = value));
            AddEditorFor(builder, 16, () => _model.ReplySignatureId,
                SignatureSelector(() => _model.ReplySignatureId, value => _model.ReplySignatureId = value));

            if (_stats != null)
            {
                builder.OpenComponent<FormGroup>(17);
                builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(statsBuilder =>
                {
                    // Statistics are converted to megabytes before display. The recoverable and
                    // purge rows both use LitigationHoldMaxSize as their limit, with different
                    // used totals.
                    AddQuotaLabel(statsBuilder, 0, "Label.MailboxeSizeQuota",
                        () => EditMailboxHelper.ToMb(_stats.MaxSize),
                        () => EditMailboxHelper.ToMb(_stats.TotalSize));
                    AddQuotaLabel(statsBuilder, 1, "Label.RecoverableSizeQuota",
                        () => EditMailboxHelper.ToMb(_stats.LitigationHoldMaxSize),
                        () => EditMailboxHelper.ToMb(_stats.LitigationHoldTotalSize));
                    AddQuotaLabel(statsBuilder, 2, "Label.PurgeSpaceQuota",
                        () => EditMailboxHelper.ToMb(_stats.LitigationHoldMaxSize),
                        () => EditMailboxHelper.ToMb(_stats.PurgesTotalSize));
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<EditorWithLabel>(19);
            builder.AddComponentParameter(20, "Label", LocalizationHelper.Localize<Settings>(this, "Label.RetentionPolicy", null));
            builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(retentionBuilder =>
            {
                // The same plan selector in archiving mode edits the retention policy. AddNone
                // offers an explicit empty choice, while AllowClear false removes the clear
                // button.
                retentionBuilder.OpenComponent<MailboxPlanSelector>(0);
                retentionBuilder.AddComponentParameter(1, "Archiving", true);
                retentionBuilder.AddComponentParameter(2, "AddNone", true);
                retentionBuilder.AddComponentParameter(3, "AllowClear", false);
                retentionBuilder.AddComponentParameter(4, "OrgItemId", OrgItemId);
                retentionBuilder.AddComponentParameter(5, "SelectedValue", _model.ArchivingMailboxPlanId);
                retentionBuilder.AddComponentParameter(6, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, value => _model.ArchivingMailboxPlanId = value));
                retentionBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            if (_mailboxArchivingVisible)
            {
                // The archive gauge shows only when archiving is both available for the plan and
                // ticked. Its limit is ArchiveSizeMB, which is already in megabytes, while the
                // used size is converted with ToMb.
                AddCheckBoxFor(builder, 22, () => _model.EnableArchiving, _model.EnableArchiving, value => _model.EnableArchiving = value);
                if (_stats != null && _model.EnableArchiving)
                {
                    builder.OpenComponent<FormGroup>(23);
                    builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(archiveBuilder =>
                        AddQuotaLabel(archiveBuilder, 0, "Label.MailboxeSizeQuota",
                            () => _model.ArchiveSizeMB,
                            () => EditMailboxHelper.ToMb(_stats.ArchivingTotalSize))));
                    builder.CloseComponent();
                }
            }

            if (_enableJournaling)
            {
                builder.OpenComponent<CheckBox>(25);
                builder.AddComponentParameter(26, "Label", LocalizationHelper.Localize<Settings>(this, "Label.JournalingVisible", null));
                // This checkbox changes only the _journalingVisible flag; the rule id in the model
                // is left alone until SubmitAsync.
                builder.AddComponentParameter(27, "Checked", _journalingVisible);
                builder.AddComponentParameter(28, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _journalingVisible = value));
                builder.CloseComponent();

                if (_journalingVisible)
                {
                    builder.OpenComponent<EditorWithLabel>(29);
                    builder.AddComponentParameter(30, "ChildContent", (RenderFragment)(journalingBuilder =>
                    {
                        // The selector edits both the rule id and its scope in the model through
                        // two separate change callbacks.
                        journalingBuilder.OpenComponent<MailboxJournalingSelector>(0);
                        journalingBuilder.AddComponentParameter(1, "OrgItemId", OrgItemId);
                        journalingBuilder.AddComponentParameter(2, "PackageId", PackageId);
                        journalingBuilder.AddComponentParameter(3, "JournalingRuleId", _model.JournalingRuleId);
                        journalingBuilder.AddComponentParameter(4, "JournalingRuleIdChanged", EventCallback.Factory.Create<int>(this, value => _model.JournalingRuleId = value));
                        journalingBuilder.AddComponentParameter(5, "JournalingScope", _model.JournalingRuleScope);
                        journalingBuilder.AddComponentParameter(6, "JournalingScopeChanged", EventCallback.Factory.Create<JournalingRuleScopeUi>(this, value => _model.JournalingRuleScope = value));
                        journalingBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }

            // Advanced details sit in a panel that starts collapsed.
            builder.OpenComponent<CollapsedPanel>(31);
            builder.AddComponentParameter(32, "BodyClass", "w-card-body ml-auto mr-auto");
            builder.AddComponentParameter(33, "Collapsed", true);
            builder.AddComponentParameter(34, "ThinLayout", true);
            builder.AddComponentParameter(35, "Header", (RenderFragment)(headerBuilder =>
                headerBuilder.AddContent(0, LocalizationHelper.Localize<Settings>(this, "AdvancedPanel", null))));
            builder.AddComponentParameter(36, "Body", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenComponent<EditorWithLabelFor<string>>(0);
                bodyBuilder.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => _model.ExchangeGuid));
                bodyBuilder.AddComponentParameter(2, "Class", "mt-2");
                bodyBuilder.AddComponentParameter(3, "ChildContent", (RenderFragment)(guidBuilder =>
                {
                    guidBuilder.OpenElement(0, "span");
                    // An empty or null GUID is shown as "<>" so the row never renders blank.
                    guidBuilder.AddContent(1, !string.IsNullOrEmpty(_model.ExchangeGuid) ? _model.ExchangeGuid : "<>");
                    guidBuilder.CloseElement();
                }));
                bodyBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps a boolean CheckBoxFor in a region. The current value is passed separately from the
        /// field expression, and setValue writes the change back into the model.
        /// </summary>
        private void AddCheckBoxFor(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddComponentParameter(2, "Value", value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Static because it uses only its arguments. The For expression supplies the label and
        /// validation target, and childContent supplies the actual input.
        /// </summary>
        private static void AddEditorFor<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field, RenderFragment childContent)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<T>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddComponentParameter(2, "ChildContent", childContent);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns a fragment instead of rendering at once, so getSignatureId is called each time
        /// the fragment renders and always reads the current model value.
        /// </summary>
        private RenderFragment SignatureSelector(Func<int?> getSignatureId, Action<int?> setSignatureId) => builder =>
        {
            builder.OpenComponent<SignatureSelectorWithPreview>(0);
            builder.AddComponentParameter(1, "AccountId", (int?)MailboxId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "SignatureId", getSignatureId());
            builder.AddComponentParameter(4, "SignatureIdChanged", EventCallback.Factory.Create<int?>(this, setSignatureId));
            builder.CloseComponent();
        };

        /// <summary>
        /// Both delegates are called when the gauge fragment renders, and the available amount is
        /// derived from them. For example, a quota of 2048 MB with 500 MB used passes 1548 as
        /// QuotaAvailable.
        /// </summary>
        private void AddQuotaLabel(RenderTreeBuilder builder, int sequence, string labelKey, Func<int> quotaValue, Func<int> quotaUsedValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FlexLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<Settings>(this, labelKey, null) ?? "");
            builder.AddComponentParameter(2, "WidthClass", string.Empty);
            builder.AddComponentParameter(3, "Body", (RenderFragment)(quotaBuilder =>
            {
                quotaBuilder.OpenComponent<QuotaViewer>(0);
                quotaBuilder.AddComponentParameter(1, "DisplayGauge", true);
                quotaBuilder.AddComponentParameter(2, "InTheOrganizationText", false);
                quotaBuilder.AddComponentParameter(3, "PackageId", PackageId);
                quotaBuilder.AddComponentParameter(4, "QuotaValue", quotaValue());
                quotaBuilder.AddComponentParameter(5, "QuotaUsedValue", quotaUsedValue());
                quotaBuilder.AddComponentParameter(6, "QuotaAvailable", quotaValue() - quotaUsedValue());
                quotaBuilder.AddComponentParameter(7, "QuotaTypeId", 2);
                quotaBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
