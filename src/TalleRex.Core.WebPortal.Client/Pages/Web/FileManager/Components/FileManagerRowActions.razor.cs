/*
 * Turns a list of row action items into dropdown menu entries and per-action button styling, and
 * passes the chosen action to the parent through OnAction. GetMenuItems makes each item a dropdown
 * entry whose value is the action and whose icon class comes from IconsService. OnMenuSelected
 * raises the callback only for a non-null choice. BusyAction marks one action as running, which
 * adds a busy class and a spinning icon. GetAccess gives the access level each action requires.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Common;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components
{
    public sealed record FileRowActionItem(FileRowAction Action, string Label, IconUi Icon, bool IsPrimary = false, bool IsDanger = false);

    public partial class FileManagerRowActions
    {
        [Inject] private IconsService Icons { get; set; } = default!;
        [Parameter, EditorRequired] public IReadOnlyList<FileRowActionItem> Items { get; set; } = Array.Empty<FileRowActionItem>();
        [Parameter] public string? AriaLabel { get; set; }
        [Parameter] public FileRowAction? BusyAction { get; set; }
        [Parameter] public EventCallback<FileRowAction> OnAction { get; set; }

        private FileRowAction? _selected;

        private IReadOnlyList<DropdownSelectorItem<FileRowAction?>> GetMenuItems()
        {
            return Items
                .Select(x => new DropdownSelectorItem<FileRowAction?>(
                    x.Action,
                    x.Label,
                    false,
                    Icons.Class(x.Icon)))
                .ToArray();
        }

        private async Task OnMenuSelected(FileRowAction? action)
        {
            // The stored selection is cleared before the callback runs, and a null choice raises
            // nothing.
            _selected = null;
            if (action.HasValue) await OnAction.InvokeAsync(action.Value);
        }

        private string GetActionClass(FileRowActionItem item)
        {
            var classes = item.IsDanger ? "fm-row-action fm-row-action-danger" : "fm-row-action";
            return IsBusy(item) ? classes + " fm-row-action-busy" : classes;
        }

        private string GetIconClass(FileRowActionItem item)
        {
            var spin = IsBusy(item) ? " fa-spin" : "";
            return Icons.Class(item.Icon) + spin;
        }

        /// <summary>
        /// A null BusyAction matches no item, so nothing is shown as busy.
        /// </summary>
        private bool IsBusy(FileRowActionItem item) => BusyAction == item.Action;

        /// <summary>
        /// Delete needs Update, and Reload and Download need only View.
        /// </summary>
        private static AuthAccessType GetAccess(FileRowAction action)
        {
            switch (action)
            {
                case FileRowAction.Delete:
                    return AuthAccessType.Update;

                case FileRowAction.Reload:
                case FileRowAction.Download:
                    return AuthAccessType.View;

                // Any other action falls back to Edit.
                default:
                    return AuthAccessType.Edit;
            }
        }
    }
}
