/*
 * A modal editor for one board routing rule that writes each input straight into the Rule object
 * it was given. ModalDialog wraps a form with the request and validation inputs, a multi-select
 * for source boards, a single-select for the destination board, a company selector and a
 * SOC-processor checkbox. The selectors bind through private properties that convert between the
 * rule's fields and the int arrays the selectors use. OpenDialog works only after the first render
 * has captured the dialog reference. OK raises OnSave with the rule, then reloads Table when one
 * is set.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TicketBoardRouting;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.TicketBoardRoutingPolicy.Components
{
    public class RuleEditModal : ComponentBase
    {
        /// <summary>
        /// No copy is made, so edits land on the caller's object as they are typed, whichever
        /// button closes the dialog.
        /// </summary>
        [Parameter]
        public RoutingRuleUi? Rule { get; set; }

        [Parameter]
        public ISimpleTable? Table { get; set; }

        /// <summary>
        /// Forwarded to both board selectors as a nullable int.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        /// <summary>
        /// Passed to both selectors. When it is null or empty, each selector fetches the full board
        /// list on its own.
        /// </summary>
        [Parameter]
        public ConnectWiseBoardsUi[]? AllBoards { get; set; }

        [Parameter]
        public EventCallback<RoutingRuleUi> OnSave { get; set; }

        /// <summary>
        /// Presents the single destination id as an array with zero or one element. The setter
        /// keeps the first element, so [7] stores 7 and an empty selection stores 0. When Rule is
        /// null, the getter returns [] and the setter does nothing.
        /// </summary>
        private int[] DestBoards
        {
            get => Rule?.DestinationBoardId is {} id ? [id] : [];
            set
            {
                if (Rule != null)
                    Rule.DestinationBoardId = value.FirstOrDefault();
            }
        }

        private int[] SourceBoards
        {
            // A null SourceBoardIds is shown as no selection. The setter stores the selector's
            // array as given.
            get => Rule?.SourceBoardIds ?? [];
            set
            {
                if (Rule != null)
                    Rule.SourceBoardIds = value;
            }
        }

        private string? SelectedCompany
        {
            get => Rule?.CompanyIdentifier;
            set
            {
                if (Rule != null)
                    Rule.CompanyIdentifier = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Set only by the reference capture in BuildRenderTree, so it stays null until the
        /// component has rendered once.
        /// </summary>
        private ModalDialog? _modalDialog;

        public async Task OpenDialog()
        {
            // Calling this before the first render dereferences a null reference and throws.
            await _modalDialog!.OpenDialog();
        }

        /// <summary>
        /// The save handler is awaited before the table reload, so the table reloads after saving
        /// finishes. With a null Rule, no save is raised but the table still reloads.
        /// </summary>
        private async Task OnOkClick()
        {
            if (Rule != null)
                await OnSave.InvokeAsync(Rule);
            if (Table != null)
                await Table.Reload(true);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalDialog>(0);
            builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize<RuleEditModal>(this, "Edit_Rule"));
            builder.AddComponentParameter(2, "Centered", true);
            builder.AddComponentParameter(3, "ShowCloseButton", false);
            builder.AddComponentParameter(4, "ShowCancelButton", true);
            builder.AddComponentParameter(5, "ShowOkButton", true);
            builder.AddComponentParameter(6, "OkButtonCaption", LocalizationHelper.Localize<RuleEditModal>(this, "Save"));
            builder.AddComponentParameter(7, "OnOkButtonClick", EventCallback.Factory.Create(this, OnOkClick));
            // The form body comes from BuildDialogContent, which runs whenever the dialog renders
            // its child content.
            builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildDialogContent);
            // The capture comes after every parameter, because the builder accepts attributes only
            // before other frames.
            builder.AddComponentReferenceCapture(54, value => _modalDialog = (ModalDialog)value);
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            // A null Rule gives an empty dialog body.
            if (Rule == null)
                return;

            builder.OpenComponent<EditorWithLabelFor<string>>(9);
            // Each text editor gets the property both as a For expression and as the input value.
            // Its change callback writes straight back to Rule.
            builder.AddComponentParameter(10, "For", (Expression<Func<string>>)(() => Rule.Request));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenComponent<TextInput<string>>(12);
                inner.AddComponentParameter(13, "Value", Rule.Request);
                inner.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Rule.Request = value));
                inner.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<string>>(15);
            builder.AddComponentParameter(16, "For", (Expression<Func<string>>)(() => Rule.Validation));
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenComponent<TextInput<string>>(18);
                inner.AddComponentParameter(19, "Value", Rule.Validation);
                inner.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Rule.Validation = value));
                inner.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(21);
            builder.AddComponentParameter(22, "Label", LocalizationHelper.Localize<RuleEditModal>(this, "SourceBoards"));
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(inner =>
            {
                // The source boards use multi-select, with reads and writes going through
                // SourceBoards.
                inner.OpenComponent<BoardsSelector>(24);
                inner.AddComponentParameter(25, "UserId", (int?)UserId);
                inner.AddComponentParameter(26, "Boards", AllBoards);
                inner.AddComponentParameter(27, "Multiple", true);
                inner.AddComponentParameter(28, "SelectedValues", SourceBoards);
                inner.AddComponentParameter(29, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, value => SourceBoards = value));
                inner.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(30);
            builder.AddComponentParameter(31, "Label", LocalizationHelper.Localize<RuleEditModal>(this, "DestinationBoard"));
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenComponent<BoardsSelector>(33);
                inner.AddComponentParameter(34, "UserId", (int?)UserId);
                inner.AddComponentParameter(35, "Boards", AllBoards);
                // Even in single mode the selector exchanges arrays, and DestBoards converts them
                // to and from the single id.
                inner.AddComponentParameter(36, "Multiple", false);
                inner.AddComponentParameter(37, "SelectedValues", DestBoards);
                inner.AddComponentParameter(38, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, value => DestBoards = value));
                inner.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(39);
            builder.AddComponentParameter(40, "Label", LocalizationHelper.Localize<RuleEditModal>(this, "Company"));
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenComponent<CwCompanySelector>(42);
                // Bound through SelectedCompany, so a null value from the selector becomes an
                // empty string.
                inner.AddComponentParameter(43, "Value", SelectedCompany);
                inner.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedCompany = value));
                inner.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<CheckBoxFor<bool>>(45);
            // The checkbox binds directly to the rule's flag, with no conversion.
            builder.AddComponentParameter(46, "For", (Expression<Func<bool>>)(() => Rule.SendToSocProcessor));
            builder.AddComponentParameter(47, "Class", "mb-1");
            builder.AddComponentParameter(48, "Value", Rule.SendToSocProcessor);
            builder.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Rule.SendToSocProcessor = value));
            builder.CloseComponent();

            // Whitespace markup separates the checkbox from the hint text below it.
            builder.AddMarkupContent(50, "\r\n            ");
            builder.OpenElement(51, "small");
            builder.AddAttribute(52, "class", "form-text text-muted mb-3");
            builder.AddContent(53, LocalizationHelper.Localize<RuleEditModal>(this, "SendToSocProcessor_Hint"));
            builder.CloseElement();
        }
    }
}
