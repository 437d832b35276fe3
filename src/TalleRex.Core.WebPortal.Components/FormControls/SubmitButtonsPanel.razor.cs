using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    /// <summary>
    /// Row of cancel, save-and-exit, save and delete buttons. All of them are disabled while any
    /// save or delete is in progress, and each button can be gated by an access level.
    /// </summary>
    public class SubmitButtonsPanel : ComponentBase
    {
        #region Parameters

        [Parameter]
        public bool ClearContainerStyle { get; set; }

        [Parameter]
        public bool IsDeleteProcessing { get; set; }

        [Parameter]
        public bool IsSaveAndExitLoading { get; set; }

        [Parameter]
        public bool IsSaveLoading { get; set; }

        [Parameter]
        public bool ShowCancelAndExitButton { get; set; }

        [Parameter]
        public bool ShowDeleteButton { get; set; }

        [Parameter]
        public bool ShowSaveAndExitButton { get; set; }

        [Parameter]
        public bool ShowSaveButton { get; set; } = true;

        [Parameter]
        public bool IsSaveButtonDisabled { get; set; }

        [Parameter]
        public bool ShowValidationSummary { get; set; }

        [Parameter]
        public ButtonType SaveButtonType { get; set; } = ButtonType.Submit;

        [Parameter]
        public EventCallback OnCancelAndExitClick { get; set; }

        [Parameter]
        public EventCallback OnDeleteClick { get; set; }

        [Parameter]
        public EventCallback OnSaveAndExitClick { get; set; }

        [Parameter]
        public EventCallback OnSaveClick { get; set; }

        [Parameter]
        public AuthAccessType? DeleteAccess { get; set; } = AuthAccessType.Delete;

        [Parameter]
        public string DeleteButtonIconClass { get; set; } = "fas fa-trash";

        [Parameter]
        public string DeleteTitle { get; set; } = "Delete";

        /// <summary>
        /// Custom label for the save and exit button. Defaults to "Save and Exit".
        /// Use localized resource key (e.g., @DBlazorMvcL["AddAndExit"]) for localization support.
        /// </summary>
        [Parameter]
        public string SaveAndExitButtonText { get; set; }

        /// <summary>
        /// Abbreviated variant text for SaveAndExitButton shown on narrow viewports (CSS-driven).
        /// When null or empty (default), no compact span is rendered - preserves existing behavior for all other callers.
        /// </summary>
        [Parameter]
        public string CompactSaveAndExitButtonText { get; set; }

        /// <summary>
        /// Custom label for the cancel and exit button. Defaults to "Cancel and Exit".
        /// Use localized resource key (e.g., @DBlazorMvcL["CancelAndBack"]) for localization support.
        /// </summary>
        [Parameter]
        public string CancelAndExitButtonText { get; set; }

        /// <summary>
        /// Icon class for SaveButton. Defaults to "" (no icon).
        /// </summary>
        [Parameter]
        public string SaveButtonIconClass { get; set; }

        /// <summary>
        /// Custom label for the save button. Defaults to "Save Changes".
        /// Use localized resource key (e.g., @DBlazorMvcL["Add"]) for localization support.
        /// </summary>
        [Parameter]
        public string SaveButtonText { get; set; }

        /// <summary>
        /// Abbreviated variant text for SaveButton shown on narrow viewports (CSS-driven).
        /// When null or empty (default), no compact span is rendered - preserves existing behavior for all other callers.
        /// </summary>
        [Parameter]
        public string CompactSaveButtonText { get; set; }

        /// <summary>
        /// Custom style for the save button. Defaults to ButtonStyle.Primary.
        /// </summary>
        [Parameter]
        public ButtonStyle? SaveButtonStyle { get; set; }

        /// <summary>
        /// Access check for save button and save-and-exit button. Default is null (plain button).
        /// </summary>
        [Parameter]
        public AuthAccessType? SaveAccess { get; set; }

        /// <summary>
        /// Access check for cancel and exit button. Default is null (plain button).
        /// Set to e.g. AuthAccessType.Add to restrict cancel to users with that permission.
        /// </summary>
        [Parameter]
        public AuthAccessType? CancelAccess { get; set; }

        /// <summary>
        /// Custom style for the cancel and exit button. Defaults to ButtonStyle.OutlineSecondary.
        /// </summary>
        [Parameter]
        public ButtonStyle? CancelButtonStyle { get; set; }

        #endregion

        /// <summary>
        /// This single busy flag disables every button, so a second action cannot start while one
        /// is still running.
        /// </summary>
        private bool Disabled => IsSaveLoading || IsSaveAndExitLoading || IsDeleteProcessing;

        /// <summary>
        /// ClearContainerStyle removes the card styling, leaving only the padding and marker
        /// classes added in the render.
        /// </summary>
        private string ContainerStyle => ClearContainerStyle ? String.Empty : "card-body mt-2 w-card-body";

        /// <summary>
        /// Indicates if the save and exit button was clicked. If false, then the save button was clicked.
        /// </summary>
        public bool IsSaveAndExitSubmit { get; private set; }

        /// <summary>
        /// Indicates if the save button was clicked. If false, then the save and exit button was clicked.
        /// </summary>
        public bool IsSaveSubmit { get; private set; }

        #region Renders

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", ContainerStyle + " pl-0 submit-button-panel");

            if (ShowValidationSummary)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "w-100");
                builder.OpenComponent<CustomValidationSummary>(4);
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Cancel is always a plain button, not a submit, so it never triggers form validation
            // or submission.
            if (ShowCancelAndExitButton)
            {
                builder.OpenComponent<Button.Button>(5);
                builder.AddComponentParameter(6, "Type", ButtonType.Button);
                builder.AddComponentParameter(7, "Style", CancelButtonStyle ?? ButtonStyle.OutlineSecondary);
                builder.AddComponentParameter(8, "Class", "mr-1");
                builder.AddComponentParameter(9, "Disabled", Disabled);
                builder.AddComponentParameter(10, "Access", CancelAccess);
                builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, OnCancelAndExitClick));
                builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(13, CancelAndExitButtonText ?? L["CancelAndExit"]);
                }));
                builder.CloseComponent();
            }

            if (ShowSaveAndExitButton)
            {
                builder.OpenComponent<Button.Button>(14);
                // Save-and-exit is always a submit button, so the form's submit handler runs in
                // addition to OnSaveAndExitClick.
                builder.AddComponentParameter(15, "Type", ButtonType.Submit);
                builder.AddComponentParameter(16, "Style", ButtonStyle.Primary);
                builder.AddComponentParameter(17, "Class", "mr-1");
                builder.AddComponentParameter(18, "IsLoading", IsSaveAndExitLoading);
                // The save buttons also respect IsSaveButtonDisabled, while cancel and delete
                // depend only on the busy flag.
                builder.AddComponentParameter(19, "Disabled", Disabled || IsSaveButtonDisabled);
                builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, OnSaveAndExitClickPriv));
                // SaveAccess gates both save buttons together; null passes no access requirement
                // to the button.
                builder.AddComponentParameter(21, "Access", SaveAccess);
                builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(23, "span");
                    content.AddAttribute(24, "class", "submit-button-label-default");
                    content.AddContent(25, SaveAndExitButtonText ?? L["SaveAndExit"]);
                    content.CloseElement();
                    // The compact label span is added only for non-blank text; CSS chooses which
                    // span is visible on narrow viewports.
                    if (!string.IsNullOrWhiteSpace(CompactSaveAndExitButtonText))
                    {
                        content.OpenElement(26, "span");
                        content.AddAttribute(27, "class", "submit-button-label-compact");
                        content.AddContent(28, CompactSaveAndExitButtonText);
                        content.CloseElement();
                    }
                }));
                builder.CloseComponent();
            }

            if (ShowSaveButton)
            {
                builder.OpenComponent<Button.Button>(29);
                // SaveButtonType defaults to Submit; set it to Button when the save should run
                // only through OnSaveClick without submitting the form.
                builder.AddComponentParameter(30, "Type", SaveButtonType);
                builder.AddComponentParameter(31, "Style", SaveButtonStyle ?? ButtonStyle.Primary);
                builder.AddComponentParameter(32, "IconClass", string.IsNullOrEmpty(SaveButtonIconClass) ? "" : SaveButtonIconClass);
                builder.AddComponentParameter(33, "Class", "mr-1");
                builder.AddComponentParameter(34, "IsLoading", IsSaveLoading);
                builder.AddComponentParameter(35, "Disabled", Disabled || IsSaveButtonDisabled);
                builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, OnSaveClickPriv));
                builder.AddComponentParameter(37, "Access", SaveAccess);
                builder.AddComponentParameter(38, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(39, "span");
                    content.AddAttribute(40, "class", "submit-button-label-default");
                    content.AddContent(41, SaveButtonText ?? L["SaveChanges"]);
                    content.CloseElement();
                    if (!string.IsNullOrWhiteSpace(CompactSaveButtonText))
                    {
                        content.OpenElement(42, "span");
                        content.AddAttribute(43, "class", "submit-button-label-compact");
                        content.AddContent(44, CompactSaveButtonText);
                        content.CloseElement();
                    }
                }));
                builder.CloseComponent();
            }

            if (ShowDeleteButton)
            {
                builder.OpenComponent<Button.Button>(45);
                builder.AddComponentParameter(46, "Type", ButtonType.Button);
                builder.AddComponentParameter(47, "Style", ButtonStyle.Danger);
                builder.AddComponentParameter(48, "IconClass", DeleteButtonIconClass);
                builder.AddComponentParameter(49, "Class", "mr-1");
                builder.AddComponentParameter(50, "Disabled", Disabled);
                builder.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create(this, OnDeleteClick));
                builder.AddComponentParameter(52, "Access", DeleteAccess);
                builder.AddComponentParameter(53, "ChildContent", (RenderFragment)(content =>
                {
                    // DeleteTitle is used as a localization key. When no resource matches, the
                    // localizer returns the key itself, so plain text still displays.
                    content.AddContent(54, L[DeleteTitle].Value);
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        #endregion

        /// <summary>
        /// The flags are set before invoking the callback, so both the callback and any submit
        /// handler see which button was pressed.
        /// </summary>
        private async Task OnSaveClickPriv()
        {
            IsSaveSubmit = true;
            IsSaveAndExitSubmit = false;

            if (OnSaveClick.HasDelegate)
            {
                await OnSaveClick.InvokeAsync();
            }

            await Task.CompletedTask;
        }

        private async Task OnSaveAndExitClickPriv()
        {
            IsSaveSubmit = false;
            IsSaveAndExitSubmit = true;

            if (OnSaveAndExitClick.HasDelegate)
            {
                await OnSaveAndExitClick.InvokeAsync();
            }

            await Task.CompletedTask;
        }

        [Inject] private IStringLocalizer<SubmitButtonsPanel> L { get; set; }
    }
}
