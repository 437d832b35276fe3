/*
 * Renders an editor form for a mailbox plan as seven collapsible panels, each holding labeled
 * inputs bound to properties of Model. BuildRenderTree only arranges panels and fields, while
 * small helper methods emit the components. The text, text area, quota and number helpers wrap
 * their input in a labeled editor through AddLabeledEditor. Every input reads its current value
 * from Model and writes changes back through a setter lambda wrapped in an EventCallback bound to
 * this component, so Model is the only state the form shares.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxPlans
{
    public class MailboxPlanEditorContent : ComponentBase
    {

        /// <summary>
        /// Must be supplied by the parent component; the default! initializer only silences
        /// nullable warnings, and every binding below dereferences Model on render.
        /// </summary>
        [Parameter, EditorRequired]
        public ExchangeMailboxPlanUi Model { get; set; } = default!;

        /// <summary>
        /// Panels use sequence numbers 0 to 6, and fields inside each panel restart at 0 because
        /// AddPanel and every field helper open their own region. Blazor's diffing expects each
        /// call site to keep a constant sequence number, so a new field should take a new number
        /// rather than reuse one in a different position.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            AddPanel(builder, 0, "MailboxPlan", body =>
            {
                // The first lambda is an expression tree that only identifies the property for the
                // label; the second is invoked when the editor fragment renders to read the
                // current value; the third writes edits back to Model.
                AddTextEditor(body, 0, () => Model.MailboxPlan, () => Model.MailboxPlan, value => Model.MailboxPlan = value);
            });

            AddPanel(builder, 1, "MailboxFeatures", body =>
            {
                AddCheckBox(body, 0, () => Model.EnablePOP, Model.EnablePOP, value => Model.EnablePOP = value);
                AddCheckBox(body, 1, () => Model.EnableIMAP, Model.EnableIMAP, value => Model.EnableIMAP = value);
                AddCheckBox(body, 2, () => Model.EnableOWA, Model.EnableOWA, value => Model.EnableOWA = value);
                AddCheckBox(body, 3, () => Model.EnableMAPI, Model.EnableMAPI, value => Model.EnableMAPI = value);
                AddCheckBox(body, 4, () => Model.EnableArchiving, Model.EnableArchiving, value => Model.EnableArchiving = value);
            });

            AddPanel(builder, 2, "General", body =>
            {
                AddCheckBox(body, 0, () => Model.HideFromAddressBook, Model.HideFromAddressBook, value => Model.HideFromAddressBook = value);
            });

            AddPanel(builder, 3, "Quotas", body =>
            {
                AddQuotaEditor(body, 0, () => Model.MailboxSizeMB, () => Model.MailboxSizeMB, value => Model.MailboxSizeMB = value);
                AddQuotaEditor(body, 1, () => Model.MaxRecipients, () => Model.MaxRecipients, value => Model.MaxRecipients = value);
                AddQuotaEditor(body, 2, () => Model.MaxSendMessageSizeKB, () => Model.MaxSendMessageSizeKB, value => Model.MaxSendMessageSizeKB = value);
                AddQuotaEditor(body, 3, () => Model.MaxReceiveMessageSizeKB, () => Model.MaxReceiveMessageSizeKB, value => Model.MaxReceiveMessageSizeKB = value);
                AddQuotaEditor(body, 4, () => Model.RecoverableItemsSpace, () => Model.RecoverableItemsSpace, value => Model.RecoverableItemsSpace = value);
                // Percentage fields pass a range of 1 to 100 to NumberInput; this code does not
                // clamp the values itself, and an empty input passes null through to the nullable
                // property.
                AddNumberEditor(body, 5, () => Model.RecoverableItemsWarningPct, () => Model.RecoverableItemsWarningPct, value => Model.RecoverableItemsWarningPct = value, "fas fa-percent", 1, 100);
                AddNumberEditor(body, 6, () => Model.IssueWarningPct, () => Model.IssueWarningPct, value => Model.IssueWarningPct = value, "fas fa-percent", 1, 100, "IssueWarningPctHint");
                AddNumberEditor(body, 7, () => Model.ProhibitSendPct, () => Model.ProhibitSendPct, value => Model.ProhibitSendPct = value, "fas fa-percent", 1, 100);
                AddNumberEditor(body, 8, () => Model.ProhibitSendReceivePct, () => Model.ProhibitSendReceivePct, value => Model.ProhibitSendReceivePct = value, "fas fa-percent", 1, 100);
            });

            AddPanel(builder, 4, "DeleteItemRetention", body =>
            {
                // Retention days pass a range of 0 to 10000 and show a calendar icon instead of
                // the percent icon.
                AddNumberEditor(body, 0, () => Model.KeepDeletedItemsDays, () => Model.KeepDeletedItemsDays, value => Model.KeepDeletedItemsDays = value, "far fa-calendar-day", 0, 10000);
            });

            AddPanel(builder, 5, "LitigationHold", body =>
            {
                AddCheckBox(body, 0, () => Model.AllowLitigationHold, Model.AllowLitigationHold, value => Model.AllowLitigationHold = value);
                AddQuotaEditor(body, 1, () => Model.LitigationHoldDuration, () => Model.LitigationHoldDuration, value => Model.LitigationHoldDuration = value);
                AddTextEditor(body, 2, () => Model.LitigationHoldUrl, () => Model.LitigationHoldUrl, value => Model.LitigationHoldUrl = value);
                AddTextAreaEditor(body, 3, () => Model.LitigationHoldMsg, () => Model.LitigationHoldMsg, value => Model.LitigationHoldMsg = value);
            });

            AddPanel(builder, 6, "Archiving", body =>
            {
                AddCheckBox(body, 0, () => Model.EnableArchiving, Model.EnableArchiving, value => Model.EnableArchiving = value);
                AddQuotaEditor(body, 1, () => Model.ArchiveSizeMB, () => Model.ArchiveSizeMB, value => Model.ArchiveSizeMB = value);
                // The archive warning percentage passes a minimum of 0, unlike the other
                // percentage fields, which pass a minimum of 1.
                AddNumberEditor(body, 2, () => Model.ArchiveWarningPct, () => Model.ArchiveWarningPct, value => Model.ArchiveWarningPct = value, "fas fa-percent", 0, 100);
            });
        }

        /// <summary>
        /// Wraps body in a CollapsedPanel that starts expanded because Collapsed is false. The
        /// header text is looked up from headerKey through LocalizationHelper each time the header
        /// fragment renders.
        /// </summary>
        private void AddPanel(RenderTreeBuilder builder, int sequence, string headerKey, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddComponentParameter(1, "Collapsed", false);
            // The cast gives the lambda the RenderFragment delegate type, which it needs because
            // AddAttribute takes the value as a plain object.
            builder.AddAttribute(2, "Header", (RenderFragment)(header =>
                header.AddContent(0, LocalizationHelper.Localize(this, headerKey, null))));
            builder.AddAttribute(3, "Body", body);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Nests editor as the ChildContent of an EditorWithLabelFor typed by the field, and passes
        /// the expression as For so the label component can tell which property it describes.
        /// </summary>
        private void AddLabeledEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment editor)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddComponentParameter(2, "ChildContent", editor);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Unlike the other helpers, this takes the value itself, read when BuildRenderTree runs.
        /// It also skips the label wrapper and hands the expression straight to CheckBoxFor as For.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddComponentParameter(2, "Value", value);
            // Creating the callback with this as receiver makes Blazor re-render this component
            // after setValue runs, so the updated Model value is read back on the next render.
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void AddTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, Func<string> getValue, Action<string> setValue)
        {
            AddLabeledEditor(builder, sequence, field, editor =>
            {
                editor.OpenComponent<TextInput<string>>(0);
                // getValue is called inside the fragment, so the value is read when the labeled
                // editor renders its child content rather than when AddTextEditor is called.
                editor.AddComponentParameter(1, "Value", getValue());
                editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create(this, setValue));
                editor.CloseComponent();
            });
        }

        private void AddTextAreaEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, Func<string> getValue, Action<string> setValue)
        {
            AddLabeledEditor(builder, sequence, field, editor =>
            {
                editor.OpenComponent<TextAreaInput>(0);
                editor.AddComponentParameter(1, "Value", getValue());
                editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create(this, setValue));
                editor.CloseComponent();
            });
        }

        private void AddQuotaEditor(RenderTreeBuilder builder, int sequence, Expression<Func<int>> field, Func<int> getValue, Action<int> setValue)
        {
            AddLabeledEditor(builder, sequence, field, editor =>
            {
                editor.OpenComponent<QuotaEditor>(0);
                // AvailableValue is passed as -1 for every quota field. QuotaValue and
                // QuotaValueChanged form the two-way binding to the int property.
                editor.AddComponentParameter(1, "AvailableValue", -1);
                editor.AddComponentParameter(2, "QuotaValue", getValue());
                editor.AddComponentParameter(3, "QuotaValueChanged", EventCallback.Factory.Create(this, setValue));
                editor.CloseComponent();
            });
        }

        /// <summary>
        /// Nests a NumberInput&lt;int?&gt; inside a TrailingIconWrapper that shows iconClass, and
        /// passes min and max as the input's bounds. When hintKey is given, it adds a localized
        /// hint after the wrapper.
        /// </summary>
        private void AddNumberEditor(RenderTreeBuilder builder, int sequence, Expression<Func<int?>> field, Func<int?> getValue, Action<int?> setValue,
            string iconClass, int min, int max, string? hintKey = null)
        {
            AddLabeledEditor(builder, sequence, field, editor =>
            {
                editor.OpenComponent<TrailingIconWrapper>(0);
                editor.AddComponentParameter(1, "IconClass", iconClass);
                editor.AddAttribute(2, "ChildContent", (RenderFragment)(input =>
                {
                    input.OpenComponent<NumberInput<int?>>(0);
                    input.AddComponentParameter(1, "Min", (int?)min);
                    input.AddComponentParameter(2, "Max", (int?)max);
                    input.AddComponentParameter(3, "Value", getValue());
                    input.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create(this, setValue));
                    input.CloseComponent();
                }));
                editor.CloseComponent();

                // Among the fields above, only IssueWarningPct passes a hint key. The span uses
                // sequence numbers 3 and 4 so that it follows the wrapper, which uses 0 to 2 in
                // the same fragment.
                if (hintKey != null)
                {
                    editor.OpenElement(3, "span");
                    editor.AddContent(4, LocalizationHelper.Localize(this, hintKey, null));
                    editor.CloseElement();
                }
            });
        }
    }
}
