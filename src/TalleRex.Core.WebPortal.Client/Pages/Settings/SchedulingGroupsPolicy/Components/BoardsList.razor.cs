/*
 * Keeps a two-way bound array of board identifiers and shows the matching boards in a table. All
 * boards are fetched once at initialisation. Ids picked in the selector are merged in, and rows
 * picked in the table are taken out. After each change the parent is notified through the changed
 * callback, and then the table and selector are reloaded.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components
{
    public partial class BoardsList : ComponentBase
    {
        [Inject] private IConnectWiseController ConnectWiseController { get; set; } = null!;
        [Parameter] public required int UserId { get; set; }
        [Parameter] public int[] ConnectWiseBoardsIds { get; set; } = [];
        [Parameter] public EventCallback<int[]> ConnectWiseBoardsIdsChanged { get; set; }
        [Parameter] public bool HideIfGridEmpty { get; set; }
        [Inject] private IconsService I { get; set; } = null!;

        private BoardsSelector? _selector;

        private ISimpleTable? _table;

        private Dto.ConnectWise.ConnectWiseBoardsUi[]? AllBoards { get; set; }

        protected override async Task OnInitializedAsync()
        {
            AllBoards = (await ConnectWiseController.GetBoards()).ToArray();
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Stays null until AllBoards has loaded, and is empty when no ids are bound.
        /// </summary>
        private IEnumerable<Dto.ConnectWise.ConnectWiseBoardsUi>? Boards => AllBoards?.Where(p => ConnectWiseBoardsIds?.Contains(p.Identifier) ?? false);

        /// <summary>
        /// The add and remove handlers call this so that both children show the new id list.
        /// </summary>
        public void Reload()
        {
            _table?.Reload(true);
            _selector?.Reload();
        }

        private int[] _toBeAdded = [];
        private Dto.ConnectWise.ConnectWiseBoardsUi[] _toBeRemoved = [];

        private async Task AddSelection()
        {
            var allBoards = _selector?.Boards ?? [];
            // Keeps only picked ids that the selector's own Boards contain, in picked order. If
            // the selector is not yet set, nothing is added.
            var toBeAdded = _toBeAdded
                .Select(x => allBoards.FirstOrDefault(a => a.Identifier == x))
                .Where(x => x is not null)
                .Select(x => x!.Identifier)
                .ToArray();
            // Union drops duplicates, so bound ids [1,2] plus picked [2,3] become [1,2,3].
            ConnectWiseBoardsIds = (ConnectWiseBoardsIds ?? []).Union(toBeAdded ?? []).ToArray();
            if (ConnectWiseBoardsIdsChanged.HasDelegate)
                await ConnectWiseBoardsIdsChanged.InvokeAsync(ConnectWiseBoardsIds);
            // Cleared only after the parent has been told, so the same picks are not merged again.
            _toBeAdded = [];
            Reload();
        }

        /// <summary>
        /// Each table selection event replaces the whole pending removal set.
        /// </summary>
        private void OnTableSelectionChanged(Dto.ConnectWise.ConnectWiseBoardsUi[] selectedItems) =>
            _toBeRemoved = selectedItems;

        private async Task RemoveSelection()
        {
            // Keeps each id that matches no selected row, so ids [1,2,3] with row 2 selected
            // become [1,3].
            ConnectWiseBoardsIds = ConnectWiseBoardsIds.Where(x => _toBeRemoved.All(p => p.Identifier != x)).ToArray();
            if (ConnectWiseBoardsIdsChanged.HasDelegate)
                await ConnectWiseBoardsIdsChanged.InvokeAsync(ConnectWiseBoardsIds);
            _toBeRemoved = [];
            Reload();
        }
    }
}
