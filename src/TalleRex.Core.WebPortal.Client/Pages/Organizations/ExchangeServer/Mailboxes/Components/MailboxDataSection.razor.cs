/*
 * Renders the mailbox settings part of the mailbox form and writes every choice straight into the
 * shared Model. On init it asks the journaling quota check whether journaling is allowed for the
 * package and stores the answer on the model. The render tree shows a spinner until
 * Model.UserModel exists. After that it shows the mailbox plan, archiving plan and two signature
 * selectors, plus checkboxes for archiving and journaling that appear only under conditions.
 * Changing the mailbox plan reloads that plan through the plans controller to decide whether the
 * archiving checkbox is shown. Each selector's change callback writes back into Model, and the
 * component then re-renders.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.Exchange;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.Signature;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components
{
    public class ExchangeSection : ComponentBase
    {
        /// <summary>
        /// Controls whether the archiving checkbox is rendered. It starts false and is set only in
        /// SetArchivingVisibility, so the checkbox stays hidden until a mailbox plan change has
        /// been handled.
        /// </summary>
        private bool _mailboxArchivingVisible = false;

        [Parameter]
        [EditorRequired]
        public MailboxCreateUi Model { get; set; }

        [Parameter]
        [EditorRequired]
        public int OrgItemId { get; set; }

        [Parameter]
        [EditorRequired]
        public int PackageId { get; set; }

        [Inject] private IMailboxPlansController PlansController { get; set; }
        [Inject] private IJSRuntime Js { get; set; }
        [Inject] private IExchangeOnlineSharedController SharedController { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Makes sure a model exists before the quota result is written to it.
                Model ??= new MailboxCreateUi();
                // The result decides whether the journaling checkbox and selector can appear at
                // all.
                Model.EnableJournaling = await SharedController.CheckJournalingQuota(PackageId);
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // On failure the error is shown as a toast, EnableJournaling keeps its previous
                // value, and base initialization still runs.
                await ErrorHelper.ToastError(Js, ex);
            }
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Handles the main plan selector: it stores the new plan and then recomputes archiving
        /// visibility, since that depends on the chosen plan.
        /// </summary>
        private async Task MailboxPlanChanged(int? planId)
        {
            if (Model?.UserModel != null)
            {
                Model.UserModel.MailboxPlanId = planId;
            }

            await this.SetArchivingVisibility();
        }

        private async Task SetArchivingVisibility()
        {
            if (Model?.UserModel != null)
            {
                // Clears the old choice first, so it cannot carry over to another plan. For
                // example, if the user ticks archiving under a plan that allows it and then
                // switches to one that does not, EnableArchiving becomes false and the checkbox is
                // hidden.
                Model.UserModel.EnableArchiving = false;
                _mailboxArchivingVisible = false;

                if (Model.UserModel.IsMailboxUser)
                {
                    // When no plan is selected, -1 is sent as the plan id.
                    var planId = Model.UserModel.MailboxPlanId ?? -1;
                    var plan = await PlansController.GetExchangeMailboxPlan(OrgItemId, planId);
                    // Only mailbox users get here. For other users the checkbox stays hidden.
                    _mailboxArchivingVisible = plan.EnableArchiving;
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing can be edited without a user model, so only a spinner is rendered.
            if (Model?.UserModel == null)
            {
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            // Each editor block gets a fixed range of sequence numbers. AddEditor uses 1 to 3 and
            // the fragment's own frames use 4 to 11, which keeps Blazor's diffing stable between
            // renders.
            AddEditor(builder, 1, () => Model.UserModel.MailboxPlanId, content =>
            {
                content.OpenComponent<MailboxPlanSelector>(4);
                content.AddComponentParameter(5, "SelectedValue", Model.UserModel.MailboxPlanId);
                content.AddComponentParameter(6, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, MailboxPlanChanged));
                content.AddComponentParameter(7, "Archiving", false);
                content.AddComponentParameter(8, "AddNone", false);
                content.AddComponentParameter(9, "AllowClear", false);
                content.AddComponentParameter(10, "PreselectDefault", true);
                content.AddComponentParameter(11, "OrgItemId", OrgItemId);
                content.CloseComponent();
            });

            // The archiving plan selector allows a "none" entry through AddNone, unlike the main
            // plan selector.
            AddEditor(builder, 12, () => Model.UserModel.ArchivingMailboxPlanId, content =>
            {
                content.OpenComponent<MailboxPlanSelector>(15);
                content.AddComponentParameter(16, "Archiving", true);
                content.AddComponentParameter(17, "AddNone", true);
                content.AddComponentParameter(18, "AllowClear", false);
                content.AddComponentParameter(19, "PreselectDefault", true);
                content.AddComponentParameter(20, "OrgItemId", OrgItemId);
                content.AddComponentParameter(21, "SelectedValue", Model.UserModel.ArchivingMailboxPlanId);
                content.AddComponentParameter(22, "SelectedValueChanged",
                    EventCallback.Factory.Create<int?>(this, value => Model.UserModel.ArchivingMailboxPlanId = value));
                content.CloseComponent();
            });

            AddEditor(builder, 23, () => Model.UserModel.EmailSignatureId, content =>
            {
                content.OpenComponent<SignatureSelectorWithPreview>(26);
                content.AddComponentParameter(27, "OrgItemId", OrgItemId);
                content.AddComponentParameter(28, "SignatureId", Model.UserModel.EmailSignatureId);
                content.AddComponentParameter(29, "SignatureIdChanged",
                    EventCallback.Factory.Create<int?>(this, value => Model.UserModel.EmailSignatureId = value));
                content.CloseComponent();
            });

            AddEditor(builder, 30, () => Model.UserModel.ReplySignatureId, content =>
            {
                content.OpenComponent<SignatureSelectorWithPreview>(33);
                content.AddComponentParameter(34, "OrgItemId", OrgItemId);
                content.AddComponentParameter(35, "SignatureId", Model.UserModel.ReplySignatureId);
                content.AddComponentParameter(36, "SignatureIdChanged",
                    EventCallback.Factory.Create<int?>(this, value => Model.UserModel.ReplySignatureId = value));
                content.CloseComponent();
            });

            // Shown only when the selected plan supports archiving, as decided in
            // SetArchivingVisibility.
            if (_mailboxArchivingVisible)
            {
                AddCheckBox(builder, 37, () => Model.UserModel.EnableArchiving, Model.UserModel.EnableArchiving,
                    value => Model.UserModel.EnableArchiving = value);
            }

            // Depends on the quota check from initialization. The checkbox then controls whether
            // the rule selector below is shown.
            if (Model.EnableJournaling)
            {
                AddCheckBox(builder, 41, () => Model.JournalingVisible, Model.JournalingVisible,
                    value => Model.JournalingVisible = value);

                if (Model.JournalingVisible)
                {
                    builder.OpenComponent<MailboxJournalingSelector>(45);
                    builder.AddComponentParameter(46, "PackageId", PackageId);
                    builder.AddComponentParameter(47, "OrgItemId", OrgItemId);
                    builder.AddComponentParameter(48, "JournalingScope", Model.JournalingRuleScope);
                    builder.AddComponentParameter(49, "JournalingScopeChanged",
                        EventCallback.Factory.Create<JournalingRuleScopeUi>(this, value => Model.JournalingRuleScope = value));
                    builder.AddComponentParameter(50, "JournalingRuleId", Model.JournalingRuleId);
                    builder.AddComponentParameter(51, "JournalingRuleIdChanged",
                        EventCallback.Factory.Create<int>(this, value => Model.JournalingRuleId = value));
                    builder.CloseComponent();
                }
            }
        }

        /// <summary>
        /// Wraps the content fragment in a labelled editor tied to the given field expression. It
        /// uses sequence, sequence+1 and sequence+2; for example, 12 uses 12 to 14, and its
        /// fragment continues at 15.
        /// </summary>
        private static void AddEditor(RenderTreeBuilder builder, int sequence, Expression<Func<int?>> field, RenderFragment content)
        {
            builder.OpenComponent<EditorWithLabelFor<int?>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", field);
            builder.AddComponentParameter(sequence + 2, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence through sequence+3; for example, 37 takes 37 to 40 and the journaling
        /// checkbox starts at 41, which then leaves 45 free for the journaling selector. It is not
        /// static because the callback must be bound to this component so that a value change
        /// triggers a re-render.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setter)
        {
            builder.OpenComponent<CheckBoxFor<bool>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", field);
            builder.AddComponentParameter(sequence + 2, "Value", value);
            builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create<bool>(this, setter));
            builder.CloseComponent();
        }
    }
}
