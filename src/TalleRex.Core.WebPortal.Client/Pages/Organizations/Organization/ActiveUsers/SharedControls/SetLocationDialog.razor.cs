/*
 * Wraps a modal dialog in which the user picks one of an organization's locations from a
 * searchable dropdown. A caller holding a reference calls OpenSetLocationDialog, which opens the
 * modal, loads the locations for OrgItemId and preselects the first one. The OK button forwards to
 * OnOkButtonClick, after which the caller reads SelectedLocationKey and drives SetInProcess and
 * CloseDialog. The modal reference is captured during rendering, so these methods need the
 * component to have rendered once.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class SetLocationDialog : ComponentBase
{
    [Inject]
    private IOrganizationSharedController OrganizationSharedProxy { get; set; }
    [Parameter]
    public EventCallback OnOkButtonClick { get; set; }
    [Inject]
    private IStringLocalizer<SetLocationDialog> L { get; set; }
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    public ModalDialog SetLocationModalDialog { get; private set; }

    public DropdownSelectorItem<string>[] Locations { get; private set; }
    /// <summary>
    /// Location Id as a string, set by preselection or by the dropdown; null after a failed load.
    /// </summary>
    public string SelectedLocationKey { get; private set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sl-dialog");

        builder.OpenComponent<ModalDialog>(2);
        builder.AddComponentParameter(3, "Title", L["SetLocation"].Value);
        builder.AddComponentParameter(4, "ShowMessageBox", true);
        builder.AddComponentParameter(5, "OkButtonCaption", L["SetLocation"].Value);
        builder.AddComponentParameter(6, "OnOkButtonClick", EventCallback.Factory.Create(this, OnOkButtonClick));
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "form");
            content.OpenElement(1, "div");
            content.AddAttribute(2, "class", "form-group");

            content.OpenElement(3, "label");
            content.AddAttribute(4, "class", "form-label");
            content.AddAttribute(5, "for", "location");
            content.AddContent(6, L["SelectLocation"].Value);
            content.CloseElement();

            content.OpenElement(7, "div");
            content.AddAttribute(8, "id", "location");

            content.OpenElement(9, "div");
            content.AddAttribute(10, "class", "location-label");
            content.AddContent(11, L["Location"].Value);
            content.CloseElement();

            content.OpenComponent<DropdownSelector<string>>(12);
            content.AddComponentParameter(13, "Items",
                (IReadOnlyList<DropdownSelectorItem<string>>)(Locations ?? Array.Empty<DropdownSelectorItem<string>>()));
            content.AddComponentParameter(14, "ShowSearch", true);
            content.AddComponentParameter(15, "Class", "styled-as-input");
            content.AddComponentParameter(16, "SelectedValue", SelectedLocationKey);
            // The change callback writes the choice back, giving two-way binding without a bind
            // directive.
            content.AddComponentParameter(17, "SelectedValueChanged",
                EventCallback.Factory.Create<string>(this, value => SelectedLocationKey = value));
            content.CloseComponent();

            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
        }));
        // Assigned when the modal renders; OpenSetLocationDialog and CloseDialog use it without a
        // null check, so they must not be called before the first render.
        builder.AddComponentReferenceCapture(8, value => SetLocationModalDialog = (ModalDialog)value);
        builder.CloseComponent();

        builder.CloseElement();
    }

    public async Task OpenSetLocationDialog()
    {
        // Cleared so the list from an earlier open is not kept once this load starts.
        Locations = null;
        await SetLocationModalDialog.OpenDialog();

        try
        {
            var locations = await OrganizationSharedProxy.GetOrganizationLocationsFromDb(OrgItemId);
            if (locations != null)
            {
                // Locations with a null or empty name are dropped and keyed by Id; e.g. {4, "HQ"}
                // and {7, ""} yield one entry keyed "4".
                Locations = locations
                    .Where(l => !string.IsNullOrEmpty(l.LocationName))
                    .Select(l => new DropdownSelectorItem<string>(l.Id.ToString(), l.LocationName))
                    .ToArray();

                if (Locations.Any())
                {
                    // When the list is empty or null, SelectedLocationKey keeps whatever value it
                    // had from a previous open.
                    SelectedLocationKey = Locations.First().Key;
                }
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Error loading locations: " + e.Message);
            // On failure the dropdown shows no entries and the selection is cleared.
            Locations = Array.Empty<DropdownSelectorItem<string>>();
            SelectedLocationKey = null;
        }

        // Called from outside a component event handler, so the new list needs an explicit
        // re-render.
        StateHasChanged();
    }

    public void SetInProcess(bool inProcess)
    {
        SetLocationModalDialog?.SetInProcess(inProcess);
    }
    public async Task CloseDialog()
    {
        await SetLocationModalDialog.Close();
    }
}
