/*
 * Provides a routed page that lists the voice extensions linked to one user account and lets the
 * operator unlink them or open a dialog to link another. LoadExtensions fills _extensions from
 * IVoicePbxController using the PackageId and AccountId taken from the query string; it runs once
 * on initialization and again after each successful link or unlink. A null list means a load is in
 * progress and drives both the container spinner and the in-page spinner, while an empty array
 * means no extensions or a failed load. BuildPageContent lays out the tabs, the heading with its
 * link button, the spinner, message or table, and the link modal. The modal's captured reference
 * lets OpenLinkModalAsync open it.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.VoiceComponents;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using ButtonComponent = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;
using ButtonStyle = TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/organization/active-users/edit-tabs/user-voice")]
    public class Voice : ComponentBase
    {
        /// <summary>
        /// Raw markup placed in an optional cell when its value is missing; it is added as markup,
        /// so it is not escaped like normal text.
        /// </summary>
        private const string EmptyCellMarkup = "<span class=\"text-muted\">—</span>";
        /// <summary>
        /// Whitespace inserted between header cells and between body cells, so the output matches
        /// the indentation of the other markup on the page.
        /// </summary>
        private const string HeaderIndent = "\r\n                        ";
        private const string CellIndent = "\r\n                            ";

        [Inject] protected IVoicePbxController VoicePbxController { get; set; }     = default!;
        [Inject] protected IJSRuntime Js { get; set; }                              = default!;

        [Parameter]
        [SupplyParameterFromQuery(Name = "accountId")]
        public int AccountId { set; get; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { set; get; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { set; get; }

        /// <summary>
        /// Null before the first load and during ReloadAsync; an empty array after a failed load or
        /// when the user has no extensions.
        /// </summary>
        private PbxUserExtensionUi[]?                _extensions;
        /// <summary>
        /// Assigned by the reference capture in BuildPageContent, so it stays null until the modal
        /// has rendered once.
        /// </summary>
        private LinkExtensionModalDialog?            _linkModal;
        /// <summary>
        /// True from just before an unlink request until its finally block; every unlink button's
        /// disabled attribute is bound to it.
        /// </summary>
        private bool                                 _isUpdating;

        /// <summary>
        /// Evaluates to false both while loading and when no extension uses Teams authentication,
        /// so a render during a reload passes false to the modal.
        /// </summary>
        private bool HasTeamsExtension => _extensions?.Any(e => e.IsTeamsAuth) == true;

        protected override async Task OnInitializedAsync()
        {
            // When the awaited load yields, Blazor renders once with _extensions still null, which
            // shows the spinners, and renders again when the load completes.
            await LoadExtensions();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// On any exception the list becomes an empty array rather than staying null, so the
        /// spinners stop, the "no extensions" message appears and a localized error toast is shown.
        /// </summary>
        private async Task LoadExtensions()
        {
            try
            {
                _extensions = await VoicePbxController.GetUserExtensions(PackageId, AccountId);
            }
            catch (Exception ex)
            {
                _extensions = [];
                await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<Voice>(this, "Error_LoadFailed"));
            }
        }

        /// <summary>
        /// Does nothing if the modal reference has not been captured yet.
        /// </summary>
        private async Task OpenLinkModalAsync()
        {
            if (_linkModal is not null)
                await _linkModal.OpenDialog();
        }

        /// <summary>
        /// Clearing the list and rendering first shows the spinner for the whole reload; the second
        /// render shows the fresh list. The modal also calls this method through OnLinked.
        /// </summary>
        private async Task ReloadAsync()
        {
            _extensions = null;
            StateHasChanged();
            await LoadExtensions();
            StateHasChanged();
        }

        private async Task UnlinkAsync(PbxUserExtensionUi ext)
        {
            // The localized confirmation text is formatted with the extension number and name; if
            // the operator cancels, the method returns before changing any state.
            bool confirmed = await JsHelper.Confirm(Js,
                LocalizationHelper.LocalizeFormat<Voice>(this, "Confirm_Unlink",
                    ext.ExtensionNumber, ext.ExtensionName));

            if (!confirmed) return;

            // Renders right away so every unlink button is disabled before the awaited request
            // starts.
            _isUpdating = true;
            StateHasChanged();

            try
            {
                // The extension is identified by RenvedorExtensionId, not by its displayed number.
                await VoicePbxController.UnlinkUserExtension(PackageId, AccountId, ext.RenvedorExtensionId);

                await JsHelper.ToastSuccess(Js,
                    LocalizationHelper.LocalizeFormat<Voice>(this, "Success_Unlinked", ext.ExtensionNumber));
                // The reload runs inside the try block, so _isUpdating stays true until the new
                // list has loaded; load errors are handled inside LoadExtensions.
                await ReloadAsync();
            }
            catch (Exception ex)
            {
                // If the unlink request or the success toast throws, the current list is kept and
                // no reload happens.
                await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<Voice>(this, "Error_UnlinkFailed"));
            }
            finally
            {
                // Runs after both success and failure and re-enables the buttons; a cancelled
                // confirmation never reaches this block.
                _isUpdating = false;
                StateHasChanged();
            }
        }

        private string Localize(string key) => LocalizationHelper.Localize<Voice>(this, key);

        /// <summary>
        /// Wraps the page in ActiveUserLayout and PageContainerExt; BuildPageContent is passed in
        /// as a child fragment, and its sequence numbers form a separate sequence from the numbers
        /// 0 to 7 used here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ActiveUserLayout>(0);
            builder.AddComponentParameter(1, "CssClass", "table-view");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(layoutBuilder =>
            {
                layoutBuilder.OpenComponent<PageContainerExt>(3);
                layoutBuilder.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_EditUser);
                // The container shows its spinner for as long as the list is null.
                layoutBuilder.AddComponentParameter(5, "ShowSpinner", _extensions == null);
                layoutBuilder.AddComponentParameter(6, "ContainerClass", "");
                layoutBuilder.AddAttribute(7, "ChildContent", (RenderFragment)BuildPageContent);
                layoutBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The three branches use separate sequence ranges (25 to 26, 27 to 29 and 30 to 83), and
        /// the modal always uses 84 to 90; so the modal keeps the same position whichever branch
        /// renders, which preserves its instance and captured reference across state changes.
        /// </summary>
        private void BuildPageContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<UserTabs>(8);
            builder.AddComponentParameter(9, "AccountId", AccountId);
            builder.AddComponentParameter(10, "PackageId", PackageId);
            builder.AddComponentParameter(11, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(12, "SelectedTabType", UserTabType.Voice);
            builder.CloseComponent();
            builder.AddMarkupContent(13, "\r\n\r\n        ");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "d-flex justify-content-between align-items-center mt-3 mb-2");
            builder.OpenElement(16, "h5");
            builder.AddContent(17, Localize("Title_LinkedExtensions"));
            builder.CloseElement();
            builder.AddMarkupContent(18, "\r\n            ");
            builder.OpenComponent<ButtonComponent>(19);
            builder.AddComponentParameter(20, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(21, "IconClass", "brilalin-plus");
            // Passing this as the receiver makes Blazor re-render this page after the handler
            // finishes.
            builder.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create(this, OpenLinkModalAsync));
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(buttonBuilder =>
                buttonBuilder.AddContent(24, Localize("Button_LinkExisting"))));
            builder.CloseComponent();
            builder.CloseElement();

            // Three states: null shows a spinner, an empty array shows an info alert, and any
            // other array shows the table.
            if (_extensions == null)
            {
                builder.OpenComponent<Spinner>(25);
                builder.AddComponentParameter(26, "DisplayLabel", true);
                builder.CloseComponent();
            }
            else if (_extensions.Length == 0)
            {
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "alert alert-info");
                builder.AddContent(29, Localize("Info_NoExtensions"));
                builder.CloseElement();
            }
            else
            {
                BuildExtensionsTable(builder, _extensions);
            }

            // The modal is rendered in every state, including while loading, so its reference is
            // captured after the first render.
            builder.OpenComponent<LinkExtensionModalDialog>(84);
            builder.AddComponentParameter(85, "PackageId", PackageId);
            builder.AddComponentParameter(86, "AccountId", AccountId);
            builder.AddComponentParameter(87, "OrgItemId", OrgItemId);
            // Recomputed on every render, so a reload that adds or removes a Teams extension
            // updates what the modal is told.
            builder.AddComponentParameter(88, "UserAlreadyHasTeamsExtension", HasTeamsExtension);
            builder.AddComponentParameter(89, "OnLinked", EventCallback.Factory.Create(this, ReloadAsync));
            // The capture callback runs on each render and reassigns the same field.
            builder.AddComponentReferenceCapture(90, value => _linkModal = (LinkExtensionModalDialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Header cells use fixed sequence numbers from 34 to 49, and every row reuses 51 to 83
        /// inside the loop, so rows are matched by position on re-render.
        /// </summary>
        private void BuildExtensionsTable(RenderTreeBuilder builder, PbxUserExtensionUi[] extensions)
        {
            builder.OpenElement(30, "table");
            builder.AddAttribute(31, "class", "table table-sm");

            builder.OpenElement(32, "thead");
            builder.OpenElement(33, "tr");
            AddHeaderCell(builder, 34, "Column_Number");
            builder.AddMarkupContent(36, HeaderIndent);
            AddHeaderCell(builder, 37, "Column_Name");
            builder.AddMarkupContent(39, HeaderIndent);
            AddHeaderCell(builder, 40, "Column_Type");
            builder.AddMarkupContent(42, HeaderIndent);
            AddHeaderCell(builder, 43, "Column_OutboundNumber");
            builder.AddMarkupContent(45, HeaderIndent);
            AddHeaderCell(builder, 46, "Column_ExternalCallerId");
            // The last header is an empty th added as raw markup, above the column that holds the
            // unlink buttons.
            builder.AddMarkupContent(48, HeaderIndent + "<th></th>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(49, "\r\n                ");

            builder.OpenElement(50, "tbody");
            foreach (var ext in extensions)
            {
                builder.OpenElement(51, "tr");

                builder.OpenElement(52, "td");
                builder.OpenElement(53, "strong");
                builder.AddContent(54, ext.ExtensionNumber);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(55, CellIndent);

                builder.OpenElement(56, "td");
                builder.AddContent(57, ext.ExtensionName);
                builder.CloseElement();
                builder.AddMarkupContent(58, CellIndent);

                builder.OpenElement(59, "td");
                // The Teams and SIP branches start at 60 and 63, so each badge uses its own three
                // sequence numbers and switching types never reuses a number.
                if (ext.IsTeamsAuth)
                    AddBadge(builder, 60, "badge bg-info", "Badge_Teams");
                else
                    AddBadge(builder, 63, "badge bg-secondary", "Badge_Sip");
                builder.CloseElement();
                builder.AddMarkupContent(66, CellIndent);

                // Each optional cell uses three numbers: the start for the td, +1 for the text and
                // +2 for the placeholder, so these two calls cover 67 to 69 and 71 to 73.
                AddOptionalTextCell(builder, 67, ext.OutboundNumber);
                builder.AddMarkupContent(70, CellIndent);

                AddOptionalTextCell(builder, 71, ext.ExternalCallerId);
                builder.AddMarkupContent(74, CellIndent);

                builder.OpenElement(75, "td");
                builder.AddAttribute(76, "class", "text-end");
                builder.OpenElement(77, "button");
                builder.AddAttribute(78, "type", "button");
                builder.AddAttribute(79, "class", "btn btn-link text-danger p-0");
                builder.AddAttribute(80, "title", Localize("Action_Unlink"));
                // All buttons share the single _isUpdating flag, so one unlink in progress
                // disables every row.
                builder.AddAttribute(81, "disabled", _isUpdating);
                // The lambda captures the foreach variable, which is a new variable on each
                // iteration in C#, so each button unlinks its own row.
                builder.AddAttribute(82, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UnlinkAsync(ext)));
                builder.AddMarkupContent(83, "<i class=\"brilalin-trash\"></i>");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Uses two sequence numbers, which is why the header calls step by three once the
        /// whitespace between cells is counted.
        /// </summary>
        private void AddHeaderCell(RenderTreeBuilder builder, int sequence, string key)
        {
            builder.OpenElement(sequence, "th");
            builder.AddContent(sequence + 1, Localize(key));
            builder.CloseElement();
        }

        /// <summary>
        /// Uses three sequence numbers from its start: the span, its class and the localized text.
        /// </summary>
        private void AddBadge(RenderTreeBuilder builder, int sequence, string cssClass, string key)
        {
            builder.OpenElement(sequence, "span");
            builder.AddAttribute(sequence + 1, "class", cssClass);
            builder.AddContent(sequence + 2, Localize(key));
            builder.CloseElement();
        }

        /// <summary>
        /// A null and an empty value are treated alike and both show the dash placeholder.
        /// </summary>
        private static void AddOptionalTextCell(RenderTreeBuilder builder, int sequence, string? text)
        {
            builder.OpenElement(sequence, "td");
            if (!string.IsNullOrEmpty(text))
                builder.AddContent(sequence + 1, text);
            else
                builder.AddMarkupContent(sequence + 2, EmptyCellMarkup);
            builder.CloseElement();
        }
    }
}
