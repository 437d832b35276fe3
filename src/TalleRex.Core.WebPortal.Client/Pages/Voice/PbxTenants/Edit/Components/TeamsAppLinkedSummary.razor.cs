/*
 * Renders a card that summarizes a linked Teams app: display name, client ID, Azure tenant ID,
 * secret expiry and compliance, plus any missing permissions. It renders nothing when Model is
 * null. The rotate and unlink buttons do no work themselves; each forwards its click to the
 * parent's OnRotate or OnUnlink callback. The Disabled parameter turns off both buttons together.
 * The compliance badge maps four known status strings to colored, localized labels and shows any
 * other value as is.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Components;

public class TeamsAppLinkedSummary : ComponentBase
{
    [Parameter]
    public PbxTeamsAppUi Model { get; set; } = null!;

    [Parameter]
    public EventCallback OnUnlink { get; set; }

    [Parameter]
    public EventCallback OnRotate { get; set; }

    /// <summary>
    /// Applies to both action buttons; it has no effect on the displayed details.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Used only to build the icon classes for the two buttons.
    /// </summary>
    [Inject]
    private IconsService Icons { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no model, the component outputs nothing at all, not even the buttons.
        if (Model == null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mt-2");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-body");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "row");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "col-md-6");
        builder.OpenElement(8, "dl");
        builder.AddAttribute(9, "class", "row mb-0");

        builder.OpenElement(10, "dt");
        builder.AddAttribute(11, "class", "col-sm-5");
        builder.AddContent(12, LocalizationHelper.Localize(this, "Label_DisplayName"));
        builder.CloseElement();
        builder.OpenElement(13, "dd");
        builder.AddAttribute(14, "class", "col-sm-7");
        // A null or empty display name is shown as a dash.
        builder.AddContent(15, string.IsNullOrEmpty(Model.DisplayName) ? "—" : Model.DisplayName);
        builder.CloseElement();

        builder.OpenElement(16, "dt");
        builder.AddAttribute(17, "class", "col-sm-5");
        builder.AddContent(18, LocalizationHelper.Localize(this, "Label_ApplicationClientId"));
        builder.CloseElement();
        builder.OpenElement(19, "dd");
        builder.AddAttribute(20, "class", "col-sm-7");
        builder.OpenElement(21, "code");
        builder.AddContent(22, Model.ApplicationClientId);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(23, "dt");
        builder.AddAttribute(24, "class", "col-sm-5");
        builder.AddContent(25, LocalizationHelper.Localize(this, "Label_AzureTenantId"));
        builder.CloseElement();
        builder.OpenElement(26, "dd");
        builder.AddAttribute(27, "class", "col-sm-7");
        builder.OpenElement(28, "code");
        // The cast selects the object overload of AddContent, which renders the value through its
        // string form.
        builder.AddContent(29, (object)Model.AzureTenantId);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(30, "dt");
        builder.AddAttribute(31, "class", "col-sm-5");
        builder.AddContent(32, LocalizationHelper.Localize(this, "Label_SecretExpirationUtc"));
        builder.CloseElement();
        builder.OpenElement(33, "dd");
        builder.AddAttribute(34, "class", "col-sm-7");
        // A missing expiry shows a dash. Otherwise "d" gives the short date pattern of the current
        // culture.
        builder.AddContent(35, Model.SecretExpirationUtc?.ToString("d") ?? "—");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "col-md-6");
        builder.OpenElement(38, "div");

        // The match is exact and case-sensitive. For example, "compliant" in lowercase, or a null
        // status, falls to the default branch and gets the grey badge with the raw text. Each
        // branch passes its own sequence number so the diff can tell the badges apart.
        switch (Model.ComplianceStatus)
        {
            case "Compliant":
                AddBadge(builder, 39, "badge badge-success", LocalizationHelper.Localize(this, "Status_Compliant"));
                break;
            case "PartialConsent":
                AddBadge(builder, 40, "badge badge-warning", LocalizationHelper.Localize(this, "Status_PartialConsent"));
                break;
            case "MissingPermissions":
                AddBadge(builder, 41, "badge badge-danger", LocalizationHelper.Localize(this, "Status_MissingPermissions"));
                break;
            case "Unreachable":
                AddBadge(builder, 42, "badge badge-secondary", LocalizationHelper.Localize(this, "Status_Unreachable"));
                break;
            default:
                AddBadge(builder, 43, "badge badge-secondary", Model.ComplianceStatus);
                break;
        }

        // The permission list appears only when there is at least one entry. A null or empty list
        // adds nothing.
        if (Model.MissingPermissions != null && Model.MissingPermissions.Count > 0)
        {
            builder.OpenElement(44, "ul");
            builder.AddAttribute(45, "class", "text-danger small mt-2 mb-0");
            foreach (string permission in Model.MissingPermissions)
            {
                builder.OpenElement(46, "li");
                builder.AddContent(47, permission);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        // The action buttons sit outside the details row, so they stay below both columns.
        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "mt-3 d-flex gap-2");

        builder.OpenComponent<Button>(50);
        builder.AddComponentParameter(51, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(52, "IconClass", Icons.Class(IconUi.Refresh, IconSize.Small));
        builder.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create(this, OnRotateClick));
        builder.AddComponentParameter(54, "Disabled", Disabled);
        builder.AddAttribute(55, "ChildContent",
            (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(this, "Button_RotateSecret"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(56);
        builder.AddComponentParameter(57, "Style", ButtonStyle.Danger);
        builder.AddComponentParameter(58, "IconClass", Icons.Class(IconUi.Unlink, IconSize.Small));
        builder.AddComponentParameter(59, "OnClick", EventCallback.Factory.Create(this, OnUnlinkClick));
        builder.AddComponentParameter(60, "Disabled", Disabled);
        builder.AddAttribute(61, "ChildContent",
            (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(this, "Button_Unlink"))));
        builder.CloseComponent();

        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The attribute and content use the element's sequence number plus 100 and 200. For example,
    /// 40 gives 40, 140 and 240. With inputs 39 to 43, these stay clear of every other number in
    /// BuildRenderTree, which go up to 61.
    /// </summary>
    private static void AddBadge(RenderTreeBuilder builder, int sequence, string cssClass, string? text)
    {
        builder.OpenElement(sequence, "span");
        builder.AddAttribute(sequence + 100, "class", cssClass);
        builder.AddContent(sequence + 200, text);
        builder.CloseElement();
    }

    /// <summary>
    /// Asks for no confirmation here; the click is forwarded only when a parent has bound OnUnlink.
    /// </summary>
    private async Task OnUnlinkClick()
    {
        if (OnUnlink.HasDelegate)
        {
            await OnUnlink.InvokeAsync();
        }
    }

    /// <summary>
    /// Forwards the click only when a parent has bound OnRotate; the rotation itself happens in the
    /// parent.
    /// </summary>
    private async Task OnRotateClick()
    {
        if (OnRotate.HasDelegate)
        {
            await OnRotate.InvokeAsync();
        }
    }
}
