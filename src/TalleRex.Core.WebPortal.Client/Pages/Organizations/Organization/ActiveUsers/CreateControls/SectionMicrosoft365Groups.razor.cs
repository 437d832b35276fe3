/*
 * Loads the organization's Microsoft 365 groups once and builds dropdown items sorted by display
 * name, each keyed by mail nickname and labelled by display name, or by the nickname when the name
 * is blank. The initial selection is taken from the nicknames already in Model. GroupsChanged
 * rebuilds Model from the loaded groups whose nicknames are selected and raises ModelChanged.
 * SetSelectedValues drives that same path from code. OnReady is raised after the items exist.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

using Data365Group = TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365GroupUi;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public partial class SectionMicrosoft365Groups : ComponentBase
{
    private Data365Group[] _microsoft365Groups = null!;

    [Parameter]
    public List<Data365Group> Model { get; set; } = null!;

    [Parameter]
    public EventCallback<List<Data365Group>> ModelChanged { get; set; }

    [Parameter]
    public required int OrgItemId { get; set; }
    [Parameter]
    public EventCallback OnReady { get; set; }

    private ExchangeAccountOptions Options { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        Options = new ExchangeAccountOptions()
        {
            Microsoft365Groups = true,
        };

        _microsoft365Groups = await Microsoft365GroupsController.GetMicrosoft365Groups(OrgItemId);
        // Groups without a nickname become an empty string both here and as item values, so
        // several such groups share one value and are selected or dropped together.
        _microsoft365GroupIdentities = [.. Model.Select(g => g.MailNickname ?? "")];
        _microsoft365GroupItems = [.. _microsoft365Groups.OrderBy(g => g.DisplayName).Select(g =>
        {
            var mailNickname = g.MailNickname ?? string.Empty;
            var label = !string.IsNullOrWhiteSpace(g.DisplayName) ? g.DisplayName : (g.MailNickname ?? string.Empty);

            return new DropdownSelectorItem<string>(mailNickname, label);
        })];

        if (OnReady.HasDelegate)
            await OnReady.InvokeAsync();

        await base.OnInitializedAsync();
    }

    private async Task GroupsChanged(IReadOnlyList<string> selectedIdentities)
    {
        _microsoft365GroupIdentities = [.. selectedIdentities];

        // The guard covers a call made before loading finishes: Model then keeps its previous
        // contents, but ModelChanged still fires.
        if (_microsoft365Groups is not null)
            Model = [.. _microsoft365Groups.Where(g => selectedIdentities.Contains(g.MailNickname ?? string.Empty))];

        await ModelChanged.InvokeAsync(Model);
    }

    /// <summary>
    /// Programmatically sets the selected values in the dropdown.
    /// </summary>
    public async Task SetSelectedValues(string[] selectedValues)
    {
        _microsoft365GroupIdentities = selectedValues;
        await GroupsChanged(selectedValues);
        // Needed because a call from a parent is not a component event handler, so Blazor would
        // not re-render on its own.
        StateHasChanged();
    }

    [Inject]
    private IStringLocalizer<SectionMicrosoft365Groups> L { get; set; } = null!;
    [Inject]
    private IMicrosoft365GroupsController Microsoft365GroupsController { get; set; } = null!;

    private string[] _microsoft365GroupIdentities = [];
    private DropdownSelectorItem<string>[] _microsoft365GroupItems = [];
}
