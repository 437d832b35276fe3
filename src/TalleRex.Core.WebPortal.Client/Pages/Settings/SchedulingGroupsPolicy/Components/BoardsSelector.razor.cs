/*
 * Provides a grouped Select2 picker of ConnectWise boards. On initialization it sets a localized
 * placeholder, loads boards from the controller if the parent supplied none, and then calls
 * Reload. Reload turns the current Boards into two groups, project and service, and greys out any
 * board listed in DisabledBoards.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Text;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components
{
    public partial class BoardsSelector : Select2Base<Select2Group, int>
    {
        [Inject] private IConnectWiseController ConnectWiseController { get; set; } = null!;
        [Parameter] public ConnectWiseBoardsUi[] Boards { get; set; } = [];
        [Parameter] public int? UserId { get; set; }
        /// <summary>
        /// Boards are matched to this list by Identifier, so a board object that differs but has
        /// the same Identifier is still disabled.
        /// </summary>
        [Parameter] public IEnumerable<ConnectWiseBoardsUi>? DisabledBoards { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // The placeholder key depends on Multiple, so Multiple must already be set when
            // initialization runs.
            InnerPlaceHolder = LocalizationHelper.Localize(this, Multiple ? "PlaceHolder.Multiple" : "PlaceHolder.One");
            // Boards are fetched here only when the parent passed none or an empty array.
            if (Boards == null || Boards.Length == 0)
                Boards = await GetAllBoards();

            // Without this call InnerItems stays unset and the picker shows no options.
            Reload();
        }

        /// <summary>
        /// The items are rebuilt from Boards and DisabledBoards on each call. The parent calls this
        /// after the list changes so already chosen boards are greyed out.
        /// </summary>
        public void Reload()
        {
            var disabled = DisabledBoards ?? [];
            // Groups exist only for flags that occur, so an empty Boards yields no groups.
            // Ordering by Text puts "Project Boards" before "Service Boards".
            InnerItems = Boards
                .ToList()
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
            return (await ConnectWiseController.GetBoards()).ToArray();
        }

        public string FormatText(ConnectWiseBoardsUi item)
        {
            // The display text is the board name unchanged.
            var sb = new StringBuilder(item.Name);

            return sb.ToString();
        }
    }
}
