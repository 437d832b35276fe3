/*
 * Wraps a ModalDialog for choosing a service level for the organization given by OrgItemId. The
 * parent calls OpenSetServiceLevelDialog, which clears the previous list and choice, shows the
 * dialog, then loads that organization's levels and preselects the first one. The dropdown writes
 * user picks back to SelectedServiceLevelKey, which the parent can read once OnOkButtonClick
 * fires. SetInProcess and CloseDialog drive the dialog's busy state and closing. Keys are held as
 * object so the level ids feed Dropdown<object> directly.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class SetServiceLevelDialog : ComponentBase
{
    [Parameter] public EventCallback OnOkButtonClick { get; set; }
    [Parameter, EditorRequired] public int OrgItemId { get; set; }

    [Inject] private IOrganizationSharedController OrganizationSharedProxy { get; set; }

    [Inject] private IStringLocalizer<SetServiceLevelDialog> L { get; set; }

    /// <summary>
    /// Captured during rendering and null before the first render, which is why SetInProcess checks
    /// it.
    /// </summary>
    public ModalDialog SetServiceLevelModelDialog { get; private set; }
    /// <summary>
    /// Pairs of level id and level name. The value is null until a load finishes and an empty array
    /// after a failed load.
    /// </summary>
    public KeyValuePair<object, string>[] ServiceLevels { get; private set; }
    public object SelectedServiceLevelKey { get; private set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "Title", (string)L["ServiceLevel"]);
        builder.AddComponentParameter(2, "Width", "800px");
        builder.AddComponentParameter(3, "ShowMessageBox", true);
        builder.AddComponentParameter(4, "OkButtonCaption", (string)L["SetServiceLevel"]);
        builder.AddComponentParameter(5, "OnOkButtonClick", EventCallback.Factory.Create(this, OnOkButtonClick));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(7, "form");
            content.OpenElement(8, "div");
            content.AddAttribute(9, "class", "form-group");
            content.OpenElement(10, "label");
            content.AddAttribute(11, "class", "form-label");
            content.AddAttribute(12, "for", "serviceLevel");
            content.AddContent(13, (string)L["SelectServiceLevel"]);
            content.CloseElement();
            content.OpenElement(15, "div");
            content.AddAttribute(16, "id", "serviceLevel");
            content.OpenComponent<Dropdown<object>>(17);
            content.AddComponentParameter(18, "Items", ServiceLevels.ToDropDownItems());
            content.AddComponentParameter(19, "SelectedKey", SelectedServiceLevelKey);
            content.AddComponentParameter(20, "SelectedKeyChanged", EventCallback.Factory.Create<object>(this, value => { SelectedServiceLevelKey = value; }));
            content.CloseComponent();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
        }));
        builder.AddComponentReferenceCapture(21, value => { SetServiceLevelModelDialog = (ModalDialog)value; });
        builder.CloseComponent();
    }

    public async Task OpenSetServiceLevelDialog()
    {
        ServiceLevels = null;
        SelectedServiceLevelKey = null;

        // The dialog opens before the request, so it appears first and its dropdown is filled once
        // the levels arrive.
        await SetServiceLevelModelDialog.OpenDialog();

        // Load the service levels from the proxy/API
        try
        {
            // Levels are fetched each time the dialog opens, for the current OrgItemId.
            var levels = await OrganizationSharedProxy.GetOrganizationServiceLevels(OrgItemId);

            if (levels != null)
            {
                // Map to KeyValuePair<object, string> - LevelId to LevelName
                ServiceLevels = levels.Select(l => new KeyValuePair<object, string>(l.LevelId, l.LevelName)).ToArray();

                // Set default selected service level if available
                if (ServiceLevels.Any())
                {
                    // For example, levels (3, Basic) and (7, Premium) preselect key 3, so the
                    // first level stays the choice unless the user changes it.
                    SelectedServiceLevelKey = ServiceLevels.FirstOrDefault().Key;
                }
            }
        }
        catch (Exception ex)
        {
            // A failed request is only written to the console; the dialog stays open with an empty
            // list.
            Console.WriteLine($"Error loading service levels: {ex.Message}");
            ServiceLevels = Array.Empty<KeyValuePair<object, string>>();
        }

        // This method is called by the parent rather than from this component's own event
        // handling, so Blazor does not re-render it after the awaits without this call.
        StateHasChanged();
    }

    public void SetInProcess(bool inProcess)
    {
        if (SetServiceLevelModelDialog != null)
            SetServiceLevelModelDialog.SetInProcess(inProcess);
    }

    public async Task CloseDialog()
    {
        await SetServiceLevelModelDialog.Close();
    }
}
