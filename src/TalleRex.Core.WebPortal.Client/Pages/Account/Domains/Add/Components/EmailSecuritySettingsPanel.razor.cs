/*
 * A Blazor panel in the add-domain form where the user can turn on email security, pick one of the
 * routes offered for the chosen package, and enter an email, an admin contact and a password. It
 * also has a separate toggle that excludes the domain from DMARC auto-correction. On
 * initialization it loads the package's routes into a dropdown list, drops a saved route choice
 * that is not among them, and turns the feature off when no routes come back; a failed load is
 * passed to ErrorHelper.ToastError. The render tree is built by hand, and every edit writes
 * straight into the AddDomainModel shared with the parent.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Shared.Mail;
using TalleRex.Core.WebPortal.Client.Helpers;

using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;



namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Add.Components;

public class EmailSecuritySettingsPanel : ComponentBase
{
    /// <summary>
    /// Route options keyed by route Id and labelled by Name. The list is cleared and refilled on
    /// each fetch, and this same instance is handed to the dropdown as Items.
    /// </summary>
    private readonly List<DropdownSelectorItem<int?>> _emailSecurityRoutesList = [];
    /// <summary>
    /// Becomes true only when a fetch returns at least one route. It stays false when PackageId is
    /// null or the fetch throws, which keeps the enable checkbox disabled.
    /// </summary>
    private bool _hasEmailSecurityRoutes;

    [Inject]
    protected IStringLocalizer<EmailSecuritySettingsPanel> Loc { get; set; } = null!;

    [Inject]
    protected IEmailSecurityController EmailSecurityController { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Parameter, EditorRequired]
    public AddDomainModel Model { get; set; } = null!;

    [Parameter, EditorRequired]
    public AuthUser User { get; set; } = null!;

    [Parameter, EditorRequired]
    public int? PackageId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // The fetch error is caught so initialization still finishes and the email default below
        // is still applied.
        try
        {
            await FetchEmailSecurityRoutesAsync();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(JS, exception);
        }

        // Replaces any EmailSecurityEmail already in the model with the signed-in user's email.
        // When User is null, the value becomes null.
        Model.EmailSecurityEmail = User?.Email;
    }

    private async Task FetchEmailSecurityRoutesAsync()
    {
        // With no package nothing is fetched, and the list, the flag and the model's route and
        // enable values are left as they were.
        if (PackageId.HasValue == false)
            return;

        var emailSecurityRoutesInfo = await EmailSecurityController.GetEmailSecurityRoutesByPackageId(PackageId.Value);

        _emailSecurityRoutesList.Clear();

        // A null result counts as no routes, and a route with a null Name gets an empty label.
        foreach (var route in emailSecurityRoutesInfo ?? [])
        {
            _emailSecurityRoutesList.Add(new DropdownSelectorItem<int?>(route.Id, route.Name ?? string.Empty));
        }

        // Example: if the model holds route 7 and the fetch returns routes 3 and 5, no key matches
        // and the selection is cleared. With an empty list All returns true, so the selection is
        // cleared too.
        if (_emailSecurityRoutesList.All(i => i.Key != Model.EmailSecurityRouteId))
            Model.EmailSecurityRouteId = null;

        _hasEmailSecurityRoutes = _emailSecurityRoutesList.Count > 0;

        // Turning the feature off here matches the disabled checkbox and keeps the route fields,
        // which render only while it is on, hidden.
        if (_hasEmailSecurityRoutes == false)
        {
            Model.EnableEmailSecurity = false;
        }
    }

    /// <summary>
    /// Sequence numbers are hard-coded so each source position keeps the same number on every
    /// render, which lets the diff match frames. Any new call needs its own number, and gaps in the
    /// numbering are allowed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", false);
        builder.AddComponentParameter(2, "BodyClass", "da-section-body");
        builder.AddAttribute(3, "Header", (RenderFragment)(header =>
        {
            header.AddContent(4, Loc["EmailSecuritySection"].Value);
        }));
        builder.AddAttribute(5, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(6, "div");
            body.AddAttribute(7, "class", "da-panel-body");

            body.OpenElement(9, "div");
            body.AddAttribute(10, "class", "da-option");
            body.OpenComponent<CheckBoxFor<bool>>(12);
            body.AddComponentParameter(13, "For", (Expression<Func<bool>>)(() => Model.EnableEmailSecurity));
            body.AddComponentParameter(14, "Disabled", !_hasEmailSecurityRoutes);
            // When there are no routes, the hint switches to the no-routes message, which explains
            // why the checkbox is disabled.
            body.AddComponentParameter(15, "Hint", _hasEmailSecurityRoutes
                ? Loc["EmailSecurityCheckboxDesc"].Value
                : Loc["EmailSecurityNoRoutes"].Value);
            body.AddComponentParameter(16, "Value", Model.EnableEmailSecurity);
            // The callback is created with this component as receiver, so after the model is
            // updated the panel re-renders. That re-render shows or hides the route fields block
            // below.
            body.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) =>
            {
                Model.EnableEmailSecurity = value;
            }));
            body.CloseComponent();
            body.CloseElement();

            // The block is only left out of the render, so values already typed into these fields
            // stay in Model while the feature is off.
            if (Model.EnableEmailSecurity)
            {
                body.OpenElement(18, "div");
                body.AddAttribute(19, "class", "da-fields-grid");

                body.OpenComponent<EditorWithLabel>(21);
                body.AddComponentParameter(22, "Label", Loc["EmailRouteDropdownLabel"].Value);
                body.AddAttribute(23, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<DropdownSelector<int?>>(24);
                    editor.AddComponentParameter(25, "Class", "styled-as-input da-selector");
                    // The cast is a reference conversion, not a copy, so the dropdown reads
                    // whatever the list holds at render time.
                    editor.AddComponentParameter(26, "Items", (IReadOnlyList<DropdownSelectorItem<int?>>)_emailSecurityRoutesList);
                    editor.AddComponentParameter(27, "DefaultLabel", Loc["SelectEmailSecurityRoute"].Value);
                    editor.AddComponentParameter(28, "HideCheckmarks", false);
                    // With clearing disabled, the user cannot set the route back to null once one
                    // is chosen; only the check after a fetch resets it.
                    editor.AddComponentParameter(29, "AllowClear", false);
                    editor.AddComponentParameter(30, "SelectedValue", Model.EmailSecurityRouteId);
                    editor.AddComponentParameter(31, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) =>
                    {
                        Model.EmailSecurityRouteId = value;
                    }));
                    editor.CloseComponent();
                }));
                body.CloseComponent();

                body.OpenComponent<EditorWithLabelFor<string>>(33);
                // The For expression ties this labelled editor to the model property, while the
                // TextInput inside it is bound separately through Value and ValueChanged.
                body.AddComponentParameter(34, "For", (Expression<Func<string>>)(() => Model.EmailSecurityEmail));
                body.AddAttribute(35, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TrailingIconWrapper>(36);
                    editor.AddComponentParameter(37, "IconClass", "brilalin-mailbox");
                    editor.AddAttribute(38, "ChildContent", (RenderFragment)(wrapper =>
                    {
                        wrapper.OpenComponent<TextInput<string>>(39);
                        wrapper.AddComponentParameter(40, "Value", Model.EmailSecurityEmail);
                        wrapper.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) =>
                        {
                            Model.EmailSecurityEmail = value;
                        }));
                        wrapper.CloseComponent();
                    }));
                    editor.CloseComponent();
                }));
                body.CloseComponent();

                body.OpenComponent<EditorWithLabelFor<string>>(43);
                body.AddComponentParameter(44, "For", (Expression<Func<string>>)(() => Model.EmailSecurityAdminContact));
                body.AddAttribute(45, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TrailingIconWrapper>(46);
                    editor.AddComponentParameter(47, "IconClass", "brilalin-mailbox");
                    editor.AddAttribute(48, "ChildContent", (RenderFragment)(wrapper =>
                    {
                        wrapper.OpenComponent<TextInput<string>>(49);
                        // Autocomplete is turned off for the admin contact and the password, but
                        // not for the email field above.
                        wrapper.AddComponentParameter(50, "Autocomplete", Autocomplete.Off);
                        wrapper.AddComponentParameter(51, "Value", Model.EmailSecurityAdminContact);
                        wrapper.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) =>
                        {
                            Model.EmailSecurityAdminContact = value;
                        }));
                        wrapper.CloseComponent();
                    }));
                    editor.CloseComponent();
                }));
                body.CloseComponent();

                body.OpenComponent<EditorWithLabelFor<string>>(54);
                body.AddComponentParameter(55, "For", (Expression<Func<string>>)(() => Model.EmailSecurityPassword));
                body.AddAttribute(56, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<PasswordBlock>(57);
                    editor.AddComponentParameter(58, "Autocomplete", Autocomplete.Off);
                    editor.AddComponentParameter(59, "Value", Model.EmailSecurityPassword);
                    editor.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) =>
                    {
                        Model.EmailSecurityPassword = value;
                    }));
                    editor.CloseComponent();
                }));
                body.CloseComponent();

                body.CloseElement();
            }

            // This option sits outside the EnableEmailSecurity condition, so it always renders and
            // is editable whether or not routes exist.
            body.OpenElement(61, "div");
            body.AddAttribute(62, "class", "da-option");
            body.OpenComponent<CheckBoxFor<bool>>(64);
            body.AddComponentParameter(65, "For", (Expression<Func<bool>>)(() => Model.ExcludeDomainFromDmarcAutoCorrection));
            body.AddComponentParameter(66, "Hint", Loc["ExcludeFromDmarcAutoCorrectionDesc"].Value);
            body.AddComponentParameter(67, "Value", Model.ExcludeDomainFromDmarcAutoCorrection);
            body.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) =>
            {
                Model.ExcludeDomainFromDmarcAutoCorrection = value;
            }));
            body.CloseComponent();
            body.CloseElement();

            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
