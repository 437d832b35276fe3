/*
 * Loads one mailbox's out-of-office settings, lets the user edit them in a form, and sends them
 * back. InitializeAsync fetches the model and derives two toggles from its State: a page-local
 * on/off switch and the model's own time-range flag. The render tree wraps the inputs in an
 * EditMailbox component and passes it PopulateModel and SubmitData as callbacks. PopulateModel
 * folds the two toggles back into a single State value. Each input's Disabled flag follows the
 * toggles, and load or save errors are shown as a toast instead of being thrown.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs
{
    [Authorize]
    [Route("/organizations/exchange-server/mailboxes/outofoffice")]
    [Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    public class OutOfOffice : EditMailboxBase
    {
        /// <summary>
        /// Holds the DTO fetched in InitializeAsync. Every input writes straight into this
        /// instance, and the same instance is what SubmitData sends, so edits need no separate copy
        /// step. It stays null until a fetch succeeds.
        /// </summary>
        TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeUi _model;

        /// <summary>
        /// Master on/off switch that exists only in the page and not in the DTO. The state checkbox
        /// changes only this field, and State is rebuilt from it only in PopulateModel.
        /// </summary>
        bool _outOfOfficeEnabled;

        protected override async System.Threading.Tasks.Task InitializeAsync()
        {
            try
            {
                // get data
                _model = await MailboxController.GetMailboxOutOfOfficeSettings(OrgItemId, MailboxId);
                // Both Enabled and Scheduled count as on. Any other state leaves the switch off.
                _outOfOfficeEnabled = _model.State == TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeState.Enabled ||
                                     _model.State == TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeState.Scheduled;
                // set flag
                _model.TimeRangeEnabled = _model.State == TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeState.Scheduled &&
                                         _model.StartTime.HasValue && _model.EndTime.HasValue;
                // The flag has already been computed from the fetched times when this helper
                // receives the model, with the current UTC time as its reference.
                TalleRex.Core.WebPortal.Shared.Helpers.OutOfOfficeDateHelper.EnsureScheduleDefaults(_model, System.DateTime.UtcNow);
            }
            catch (System.Exception ex)
            {
                // The error is not rethrown, so _model keeps whatever it held before the failed
                // fetch, which is null on the first load.
                await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
        }

        /// <summary>
        /// Reverses the mapping in InitializeAsync: switch off gives Disabled whatever the
        /// time-range flag says, switch on with the flag gives Scheduled, and switch on without it
        /// gives Enabled. StartTime and EndTime are left as they are in every case, even when the
        /// result is not Scheduled.
        /// </summary>
        void PopulateModel()
        {
            // save state
            _model.State = _outOfOfficeEnabled ?
                (_model.TimeRangeEnabled ?
                    TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeState.Scheduled :
                    TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeState.Enabled) :
                TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeState.Disabled;
        }

        /// <summary>
        /// Sends the whole model through BackgroundActions with localized start and success texts,
        /// passing the fourth argument as an empty string. Exceptions that escape RunActionAsync
        /// are shown as a toast.
        /// </summary>
        async System.Threading.Tasks.Task SubmitData()
        {
            try
            {
                await BackgroundActions.RunActionAsync(async () =>
                {
                    await MailboxController.UpdateMailboxOutOfOfficeSettings(OrgItemId, MailboxId, _model);
                }, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<OutOfOffice>(this, "Init.OutOffice", null), TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<OutOfOffice>(this, "Success.OutOffice", null), "");
            }
            catch (System.Exception ex)
            {
                await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
        }

        /// <summary>
        /// A non-null external message replaces the internal one outright, discarding any text
        /// already typed there. A null external message leaves the internal one unchanged.
        /// </summary>
        void CopyExternalToInternal()
        {
            if (_model.ExternalMessage != null)
                _model.InternalMessage = _model.ExternalMessage;
        }

        /// <summary>
        /// Sequence numbers are fixed literals that rise in source order, which Blazor's diffing
        /// relies on to match elements between renders. A new element needs its own literal, never
        /// one computed at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditMailbox<TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeUi>>(0);
            builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(2, "PackageId", PackageId);
            builder.AddComponentParameter(3, "MailboxId", MailboxId);
            builder.AddComponentParameter(4, "CurrentTab", EditTabs.OutOfOffice);
            builder.AddComponentParameter(5, "Model", _model);
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitData));
            // The form component gets PopulateModel as a callback because no input writes State
            // itself. Without this step, a save would send the State value that was fetched.
            builder.AddComponentParameter(7, "OnPopulateModel", EventCallback.Factory.Create(this, PopulateModel));
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
            {
                // While loading, only a spinner renders, and the early return keeps every binding
                // below from reading _model before it is fetched.
                if (IsLoading)
                {
                    content.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(9);
                    content.CloseComponent();
                    return;
                }

                // The For expression points at _model.State, but Value and ValueChanged use the
                // page switch instead. Clicking therefore leaves State untouched until
                // PopulateModel runs.
                content.OpenComponent<CheckBoxFor<TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeState>>(10);
                content.AddComponentParameter(11, "For", (System.Linq.Expressions.Expression<Func<TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeState>>)(() => _model.State));
                content.AddComponentParameter(12, "Value", _outOfOfficeEnabled);
                content.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _outOfOfficeEnabled = value));
                content.CloseComponent();
                content.AddMarkupContent(14, "\r\n        ");

                content.OpenComponent<CheckBoxFor<bool>>(15);
                content.AddComponentParameter(16, "For", (System.Linq.Expressions.Expression<Func<bool>>)(() => _model.TimeRangeEnabled));
                // Turning the master switch off greys this checkbox out but keeps its value.
                // PopulateModel ignores that value while the switch is off, and it comes back into
                // effect if the switch is turned on again.
                content.AddComponentParameter(17, "Disabled", !_outOfOfficeEnabled);
                content.AddComponentParameter(18, "Value", _model.TimeRangeEnabled);
                content.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _model.TimeRangeEnabled = value));
                content.CloseComponent();
                content.AddMarkupContent(20, "\r\n        ");

                content.OpenComponent<EditorWithLabelFor<DateTime?>>(21);
                content.AddComponentParameter(22, "For", (System.Linq.Expressions.Expression<Func<DateTime?>>)(() => _model.StartTime));
                content.AddComponentParameter(23, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.DateInput.DateInput>(24);
                    // The start date is editable only when both the master switch and the
                    // time-range flag are on.
                    editor.AddComponentParameter(25, "Disabled", !_outOfOfficeEnabled || !_model.TimeRangeEnabled);
                    editor.AddComponentParameter(26, "Type", TalleRex.Core.WebPortal.Components.FormControls.DateInput.DateInputType.DateTime);
                    editor.AddComponentParameter(27, "Value", _model.StartTime);
                    editor.AddComponentParameter(28, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => _model.StartTime = value));
                    editor.CloseComponent();
                }));
                content.CloseComponent();
                content.AddMarkupContent(29, "\r\n        ");

                content.OpenComponent<EditorWithLabelFor<DateTime?>>(30);
                content.AddComponentParameter(31, "For", (System.Linq.Expressions.Expression<Func<DateTime?>>)(() => _model.EndTime));
                content.AddComponentParameter(32, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.DateInput.DateInput>(33);
                    // The end date follows the same two-toggle rule as the start date.
                    editor.AddComponentParameter(34, "Disabled", !_outOfOfficeEnabled || !_model.TimeRangeEnabled);
                    editor.AddComponentParameter(35, "Type", TalleRex.Core.WebPortal.Components.FormControls.DateInput.DateInputType.DateTime);
                    editor.AddComponentParameter(36, "Value", _model.EndTime);
                    editor.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => _model.EndTime = value));
                    editor.CloseComponent();
                }));
                content.CloseComponent();
                content.AddMarkupContent(38, "\r\n        ");

                content.OpenComponent<EditorWithLabelFor<string>>(39);
                content.AddComponentParameter(40, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => _model.ExternalMessage));
                content.AddComponentParameter(41, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.CustomizedHtmlEditor>(42);
                    editor.AddComponentParameter(43, "MinHeight", "100px");
                    // The message editors and the copy button depend only on the master switch,
                    // not on the time-range flag.
                    editor.AddComponentParameter(44, "Disabled", !_outOfOfficeEnabled);
                    editor.AddComponentParameter(45, "PackageId", PackageId);
                    editor.AddComponentParameter(46, "OrgItemId", OrgItemId);
                    editor.AddComponentParameter(47, "Value", _model.ExternalMessage);
                    editor.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _model.ExternalMessage = value));
                    editor.CloseComponent();
                }));
                content.CloseComponent();
                content.AddMarkupContent(49, "\r\n        ");

                content.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(50);
                content.AddComponentParameter(51, "Style", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Secondary);
                content.AddComponentParameter(52, "Disabled", !_outOfOfficeEnabled);
                content.AddComponentParameter(53, "IconClass", "fas fa-copy");
                // The click runs CopyExternalToInternal, which writes into the model. The internal
                // editor below reads that value as its Value on the next render.
                content.AddComponentParameter(54, "OnClick", EventCallback.Factory.Create(this, CopyExternalToInternal));
                content.AddComponentParameter(55, "Class", "mb-4");
                content.AddAttribute(56, "ChildContent", (RenderFragment)(label =>
                {
                    label.AddContent(57, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<OutOfOffice>(this, "Button.Copy", null));
                }));
                content.CloseComponent();
                content.AddMarkupContent(58, "\r\n        ");

                content.OpenComponent<EditorWithLabelFor<string>>(59);
                content.AddComponentParameter(60, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => _model.InternalMessage));
                content.AddComponentParameter(61, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.CustomizedHtmlEditor>(62);
                    editor.AddComponentParameter(63, "MinHeight", "100px");
                    editor.AddComponentParameter(64, "Disabled", !_outOfOfficeEnabled);
                    editor.AddComponentParameter(65, "PackageId", PackageId);
                    editor.AddComponentParameter(66, "OrgItemId", OrgItemId);
                    editor.AddComponentParameter(67, "Value", _model.InternalMessage);
                    editor.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _model.InternalMessage = value));
                    editor.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
