/*
 * Edits an ordered list of text values held in Value.MetaDataRows. Rows can be added, renamed
 * through a modal dialog, deleted after a browser confirm, and reordered by dragging. Every change
 * goes through ReloadTable, which refreshes the table, rebuilds Value.Items as the row texts
 * sorted by Order, and raises ValueChanged so the parent receives the new list. CheckValue guards
 * both adding and renaming against empty or duplicate text.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components.AssetTypePropertyMetaData;

public partial class MetaDataTable
{
    private SimpleTable<EditMetaDataRowUi> _table;
    private string                                                _addText;
    private string                                                _editText;

    private EditMetaDataRowUi            _draggedItem;
    private EditMetaDataRowUi            _rowToEdit;
    private ModalDialog _editNameModal;
    [Inject]
    private IJSRuntime JS { get; set; }

    [Parameter]
    public bool                        Disabled { get; set; }

    [Parameter]
    public MetaDataTableUi         Value        { get; set; }
    [Parameter]
    public EventCallback<MetaDataTableUi>  ValueChanged { get; set; }
    protected override void OnInitialized()
    {
        // A null parameter is replaced so later handlers can dereference Value; the parent is not
        // told about the new instance until ReloadTable runs.
        Value ??= new MetaDataTableUi();

        base.OnInitialized();
    }

    private async Task OnEditClick(EditMetaDataRowUi item)
    {
        // The row is kept by reference, so ChangeMetaDataValue writes into the same object that
        // sits in MetaDataRows; the dialog starts from that row's current text.
        _rowToEdit = item;
        _editText = _rowToEdit.CurrentValue ?? string.Empty;
        await _editNameModal.OpenDialog();
    }

    private async Task OnCancelClick()
    {
        _editText = string.Empty;
        await _editNameModal.Close();
    }

    private async Task ChangeMetaDataValue()
    {
        // Passing the edited row as the exception lets a row keep its own text without counting as
        // a duplicate of itself.
        if (CheckValue(_editText, _rowToEdit))
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<MetaDataTable>(this, "AlreadyExist"));
            return;
        }

        _rowToEdit.CurrentValue = _editText;
        await _editNameModal.Close();
        await ReloadTable();
    }

    private async Task OnDeleteClick(EditMetaDataRowUi item)
    {
        if (await JsHelper.Confirm(JS, string.Format(LocalizationHelper.Localize<MetaDataTable>(this, "ConfirmDelete"), item)))
        {
            Value?.MetaDataRows.Remove(item);
            await ReloadTable();
        }
    }

    /// <summary>
    /// Returns true to reject a value: it is empty, there is no Value, or it exactly matches an
    /// existing row other than <paramref name="except"/> (case-sensitive ordinal comparison).
    /// </summary>
    private bool CheckValue(string value, EditMetaDataRowUi? except = null)
    {
        return string.IsNullOrEmpty(value) || Value == null || Value.MetaDataRows.Any(x => !ReferenceEquals(x, except) && string.Equals(x.CurrentValue, value));
    }


    private async Task OnAddClick()
    {
        // No row is excepted here, so any existing row with the same text rejects the new one.
        if (CheckValue(_addText))
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<MetaDataTable>(this, "AlreadyExist"));
            return;
        }

        // The new row goes to the end, with an Order one above the current maximum: orders 0, 1
        // and 4 give 5, and an empty list starts at 0.
        Value.MetaDataRows.Add(new EditMetaDataRowUi
        {
            CurrentValue = _addText,
            Order = Value.MetaDataRows.Any() ? Value.MetaDataRows.Max(x => x.Order) + 1 : 0
        });
        _addText = string.Empty;

        await ReloadTable();
    }


    private async Task ReloadTable()
    {
        await _table.Reload(true);
        // Items is rebuilt from Order rather than from list position, so a drag that only changes
        // Order values still reorders the output; null texts become empty strings.
        Value.Items = Value.MetaDataRows.OrderBy(x => x.Order).Select(x => x.CurrentValue ?? string.Empty).ToArray();
        await ValueChanged.InvokeAsync(Value);
        StateHasChanged();
    }

    private void RowRender(RowRenderEventArgs<EditMetaDataRowUi> args)
    {
        args.Attributes.Add("title", LocalizationHelper.Localize<MetaDataTable>(this, "Drag row to reorder"));
        args.Attributes.Add("style",     "cursor:grab");
        args.Attributes.Add("draggable", "true");

        // Cancelling dragover is what lets the browser fire drop on this row.
        args.Attributes.Add("ondragover", "event.preventDefault()");
        // The dragged row is remembered on the component, because the drop handler of the target
        // row has no other way to know which row was dragged.
        args.Attributes.Add("ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, () => { _draggedItem = args.Item; }));
        args.Attributes.Add("ondrop", EventCallback.Factory.Create<DragEventArgs>(this, async () =>
        {
            if (args.Data != null && _draggedItem != null && args.Item != null)
            {
                // Dropping a row onto itself leaves every order unchanged and skips the reload.
                if (_draggedItem.Order == args.Item.Order)
                {
                    return;
                }

                // Moving up: rows from the target up to just before the dragged row shift down one
                // place, and the dragged row takes the target's old Order. With orders 0 to 3,
                // dragging 3 onto 1 turns 1 and 2 into 2 and 3, and the dragged row becomes 1.
                if (_draggedItem.Order > args.Item.Order)
                {
                    int removedOrder = args.Item.Order;
                    foreach (EditMetaDataRowUi row in args.Data
                                                          .Where(x => x.Order < _draggedItem.Order && x.Order >= args.Item.Order))
                    {
                        row.Order += 1;
                    }
                    _draggedItem.Order = removedOrder;
                }
                else
                {
                    // Moving down mirrors this: rows after the dragged row, up to and including
                    // the target, move up one place, so the set of orders stays the same.
                    int removedOrder = args.Item.Order;
                    foreach (EditMetaDataRowUi row in args.Data
                                                          .Where(x => x.Order > _draggedItem.Order && x.Order <= args.Item.Order))
                    {
                        row.Order -= 1;
                    }
                    _draggedItem.Order = removedOrder;
                }

                await ReloadTable();
            }
        }));
    }
}
