/*
 * A grouped select of ConnectWise boards. Initialization sets a localized placeholder that depends
 * on Multiple, fetches every board from the controller when no boards were passed in, and then
 * calls Reload. Reload rebuilds the grouped items from Boards and DisabledBoards. Nothing else in
 * this class calls it, so a parent that changes those inputs later must call Reload itself.
 */
using System.Text;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.TicketBoardRoutingPolicy.Components;

public class BoardsSelector : Select2Base<Select2Group, int>
{
    [Inject]
    private IConnectWiseController ConnectWiseController { get; set; } = null!;

    [Parameter]
    public int? UserId { get; set; }

    [Parameter]
    public ConnectWiseBoardsUi[] Boards { get; set; } = [];

    [Parameter]
    public IEnumerable<ConnectWiseBoardsUi>? DisabledBoards { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Parameters, including Multiple, are already set when initialization runs, so the
        // placeholder matches the selection mode.
        InnerPlaceHolder = LocalizationHelper.Localize<BoardsSelector>(this, Multiple ? "PlaceHolder.Multiple" : "PlaceHolder.One");

        // A null or empty array both trigger the fetch. A parent that passes [] therefore gets
        // every board, not an empty list.
        if (Boards == null || Boards.Length == 0)
        {
            Boards = await GetAllBoards();
        }

        Reload();
    }

    public void Reload()
    {
        // A null DisabledBoards means no board is disabled.
        var disabled = DisabledBoards ?? [];

        // Boards are split by IsProjectBoard, and groups are ordered by their text. For example,
        // two service boards and one project board give "Project Boards" first, then "Service
        // Boards". Item values are Identifier as a string, and an item is disabled when its
        // Identifier matches any disabled board.
        InnerItems = Boards.ToList()
            .GroupBy(board => board.IsProjectBoard)
            .Select(group => new Select2Group
            {
                Text = group.Key ? "Project Boards" : "Service Boards",
                Items = group.Select(board => new Select2Item
                {
                    Text = board.Name,
                    Value = board.Identifier.ToString(),
                    Disabled = disabled.Any(d => d.Identifier == board.Identifier)
                }).ToArray()
            })
            .OrderBy(item => item.Text)
            .ToArray();
    }

    private async Task<ConnectWiseBoardsUi[]> GetAllBoards()
    {
        var res = await ConnectWiseController.GetBoards();
        return res.ToArray();
    }

    public string FormatText(ConnectWiseBoardsUi item)
    {
        // A null Name yields an empty string, because StringBuilder treats a null start value as
        // empty.
        return new StringBuilder(item.Name).ToString();
    }
}
