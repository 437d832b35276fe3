/*
 * Builds the option list for a Select2-based board picker. On initialization it sets a localized
 * placeholder that depends on Multiple, fetches every board from the ConnectWise controller when
 * no Boards were passed in, and then calls Reload. Reload groups the boards by IsProjectBoard into
 * labelled groups and marks as disabled any board listed in DisabledBoards. Reload reads Boards
 * and DisabledBoards afresh on each call, so it can be called again after those parameters change.
 */
using System.Collections.Generic;
using System.Text;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components;

public class RestrictedBoardsSelector : Select2Base<Select2Group, int>
{
    [Parameter] public ConnectWiseBoardsUi[] Boards { get; set; } = [];

    [Inject] private IConnectWiseController ConnectWiseController { get; set; } = null!;
    [Parameter] public int? UserId { get; set; }
    [Parameter] public IEnumerable<ConnectWiseBoardsUi>? DisabledBoards { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        InnerPlaceHolder = this.Localize(
            Multiple ? "PlaceHolder.Multiple" : "PlaceHolder.One"
        );

        // Boards defaults to an empty array, so an empty parameter also triggers the fetch, while
        // a caller-supplied non-empty list is used as given.
        if (Boards == null || Boards.Length == 0)
        {
            Boards = await GetAllBoards();
        }

        Reload();
    }

    public void Reload()
    {
        // A null DisabledBoards disables nothing, and boards are matched only by Identifier.
        var disabled = DisabledBoards ?? [];

        // Grouping on a boolean yields at most two groups, and sorting by label puts "Project
        // Boards" before "Service Boards". A kind with no boards produces no group. Each option's
        // value is the board Identifier as a string.
        InnerItems = Boards
            .ToList()
            .GroupBy(
                board => board.IsProjectBoard
            )
            .Select(group => new Select2Group
            {
                Text = group.Key ? "Project Boards" : "Service Boards",
                Items = group
                    .Select(
                        board => new Select2Item
                        {
                            Text = board.Name,
                            Value = board.Identifier.ToString(),
                            Disabled = disabled.Any(d => d.Identifier == board.Identifier),
                        }
                    )
                    .ToArray()
            })
            .OrderBy(item => item.Text)
            .ToArray();
    }

    private async Task<ConnectWiseBoardsUi[]> GetAllBoards()
    {
        return (await ConnectWiseController.GetBoards()).ToArray();
    }

    public string FormatText(ConnectWiseBoardsUi item)
    {
        var text = new StringBuilder(item.Name);

        return text.ToString();
    }
}
