/*
 * Wraps a modal dialog for choosing a manager from an organization's users, grouped by
 * organization item in a searchable dropdown. OpenSetManagerDialog opens the modal, then loads all
 * users for OrgItemId through GetUserGroups, which builds one group per item with a "None" entry
 * of value 0 ahead of the users sorted by name. The chosen user id is kept in ManagerId, the OK
 * button forwards to OnOkClicked, and SetInProcess and CloseDialog go to the captured modal, doing
 * nothing before it has rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class SetManagerDialog : ComponentBase
{
    [Inject]
    private IOrganizationSharedController OrganizationShared { get; set; }
    [Inject]
    private IconsService I { get; set; }

    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }
    [Parameter]
    public EventCallback OnOkClicked { get; set; }

    /// <summary>
    /// 0 stands for the "None" entry; the public setter lets a caller preset the selection, and
    /// opening the dialog does not reset it.
    /// </summary>
    public int ManagerId { get; set; }
    public DropdownSelectorGroup<int>[] Users { get; private set; }

    private ModalDialog _setManagerModalDialog;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sl-dialog");

        builder.OpenComponent<ModalDialog>(2);
        builder.AddComponentParameter(3, "Title", this.Localize<SetManagerDialog>("Dialog.Title"));
        builder.AddComponentParameter(4, "Width", "800px");
        builder.AddComponentParameter(5, "ShowMessageBox", true);
        builder.AddComponentParameter(6, "OkButtonCaption", this.Localize<SetManagerDialog>("Button.SetManager"));
        builder.AddComponentParameter(7, "OnOkButtonClick", EventCallback.Factory.Create(this, OnOkClicked));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "form");
            content.OpenElement(1, "div");
            content.AddAttribute(2, "class", "form-group");

            content.OpenElement(3, "label");
            content.AddAttribute(4, "class", "form-label");
            content.AddAttribute(5, "for", "location");
            content.AddContent(6, this.Localize<SetManagerDialog>("SelectManager"));
            content.CloseElement();

            content.OpenElement(7, "div");
            content.AddAttribute(8, "id", "location");

            content.OpenElement(9, "div");
            content.AddAttribute(10, "class", "location-label");
            content.AddContent(11, this.Localize<SetManagerDialog>("Manager"));
            content.CloseElement();

            content.OpenComponent<DropdownSelector<int>>(12);
            content.AddComponentParameter(13, "Groups",
                (IReadOnlyList<DropdownSelectorGroup<int>>)(Users ?? Array.Empty<DropdownSelectorGroup<int>>()));
            content.AddComponentParameter(14, "ShowSearch", true);
            content.AddComponentParameter(15, "Class", "styled-as-input");
            content.AddComponentParameter(16, "SelectedValue", ManagerId);
            content.AddComponentParameter(17, "SelectedValueChanged",
                EventCallback.Factory.Create<int>(this, value => ManagerId = value));
            content.CloseComponent();

            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
        }));
        // Assigned when the modal renders; the methods below check it for null, so calls before
        // the first render are ignored.
        builder.AddComponentReferenceCapture(9, value => _setManagerModalDialog = (ModalDialog)value);
        builder.CloseComponent();

        builder.CloseElement();
    }

    public async Task OpenSetManagerDialog()
    {
        if (_setManagerModalDialog == null)
            return;
        await _setManagerModalDialog.OpenDialog();
        // Users stay from any earlier open until this load finishes; a failed load leaves the
        // exception to the caller.
        Users = await GetUserGroups([OrgItemId]);
        StateHasChanged();
    }

    public void SetInProcess(bool inProcess)
    {
        _setManagerModalDialog?.SetInProcess(inProcess);
    }

    public async Task CloseDialog()
    {
        if (_setManagerModalDialog != null)
            await _setManagerModalDialog.Close();
    }

    /// <summary>
    /// Each group gets its own "None" item of value 0, followed by the entities ordered by display
    /// name case-insensitively in the current culture; e.g. {12: "bob", 5: "Alice"} becomes None
    /// (0), Alice (5), bob (12).
    /// </summary>
    private async Task<DropdownSelectorGroup<int>[]> GetUserGroups(int[] orgItemIds)
    {
        var allOrgUsers = await OrganizationShared.GetAllOrgUsers(orgItemIds);

        var groups = allOrgUsers.Select(item => new DropdownSelectorGroup<int>
        {
            Text = item.OrgItemName,
            Items = new[]
            {
                new DropdownSelectorItem<int>(0, this.Localize<SetManagerDialog>("None")),
            }.Concat(item.Entities
                .OrderBy(ent => ent.Value, StringComparer.CurrentCultureIgnoreCase)
                .Select(ent =>
                    new DropdownSelectorItem<int>(ent.Key, ent.Value))).ToArray()
        }).ToArray();

        return groups;
    }
}
