/*
 * Edits a group task in a modal dialog. On initialization it loads the company list from the
 * ConnectWise controller into select items. It also builds the priority checkbox items from the
 * ticket priority enum. Confirming with OK reloads the supplied table.
 */
using System.Net;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components;

public partial class TaskEditModal : ComponentBase
{
    private ModalDialog? _modalDialog;
    
    [Parameter] public GroupTaskUi? GroupTask { get; set; }
    [Parameter] public ISimpleTable? Table { get; set; }
    [Parameter] public int? UserId { get; set; }

    /// <summary>
    /// Stays null until OnInitializedAsync has awaited the company load, so renders before then see
    /// no company list.
    /// </summary>
    private Select2Item[]? _companies = null;

    // Injected services
    [Inject] public IConnectWiseController ConnectWiseController { get; set; } = default!;
    
    /// <summary>
    /// Enum.GetValues builds a new array on each access.
    /// </summary>
    private TicketPriority[] TicketPriorities => Enum.GetValues<TicketPriority>();

    protected override async Task OnInitializedAsync()
    {
        _companies = await GetCompanies();
    }
    
    private CheckBoxListItem<TicketPriority>[] GetPrioritiesCheckboxList()
    {
        return TicketPriorities.Select(p => new CheckBoxListItem<TicketPriority>
        {
            Value = p,
            Label = LocalizationHelper.Localize(typeof(TicketPriority), p.ToString())
        }).ToArray();
    }
    
    public async Task OpenDialog()
    {
        await _modalDialog?.OpenDialog();
    }
    
    private async Task OnOkClick()
    {
        // Without a table, OK refreshes nothing.
        if (Table is not null)
            await Table.Reload(true);
    }

    private async Task<Select2Item[]> GetCompanies()
    {
        IConnectWiseController cwController = ConnectWiseController;
        
        List<Select2Item>? items = (await cwController.GetCompanies()).Select(x => new Select2Item
        {
            Value = x.Identifier,
            Text = WebUtility.HtmlDecode($"{x.Name} ({x.Identifier})")
        }).ToList();

        // An empty item at index 0 gives a blank choice ahead of the companies.
        items.Insert(0, new Select2Item(string.Empty, string.Empty));

        return items.ToArray();
    }
}
