/*
 * Shows an asset type's properties in a table and edits the in-memory SourceModel.Properties list:
 * adding, editing, deleting and drag-reordering rows, or, when IsModal is true, selecting rows and
 * copying them into CopyDestinationModel. Add and Edit fill a working object in _property and open
 * one shared dialog. The dialog's OK button runs SaveProperty, which validates through the editor
 * and writes the result back, and closing the dialog clears that state. References to the table,
 * dialog, editor and usage modal are captured during rendering, so the handlers that use them need
 * a completed render first. IsModal switches the whole component between editing mode and
 * read-only selection mode.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components
{
    public class AssetTypeProperties : ComponentBase
    {
        /// <summary>
        /// One dialog serves add, edit and view; it is assigned by the reference capture in
        /// BuildRenderTree.
        /// </summary>
        private ModalDialog? _propertyModal;
        private AssetUsageModal? _usageModal;
        private AssetTypePropertyEditor? _propertyEditor;

        /// <summary>
        /// Working object bound to the editor; changes land here and reach the list only on a valid
        /// save, so cancelling leaves the original row untouched. The editor is rendered only while
        /// this is non-null.
        /// </summary>
        private AssetManagerAssetTypePropertyUi? _property;
        /// <summary>
        /// The row being edited, or null when the dialog is adding a new property; it also selects
        /// the dialog title.
        /// </summary>
        private AssetManagerAssetTypePropertyUi? _editingProperty;

        /// <summary>
        /// Its Properties list is changed in place, and the table re-reads it through the Data
        /// function on each reload.
        /// </summary>
        [Parameter, EditorRequired]
        public AssetManagerAssetTypeUi? SourceModel { get; set; }

        /// <summary>
        /// True turns on read-only selection mode: no drag, add or delete, but paging, row
        /// selection and a copy button.
        /// </summary>
        [Parameter]
        public bool IsModal { get; set; } = false;

        /// <summary>
        /// Target list for CopyProperties; it is dereferenced with !, so it must be set whenever
        /// copying can run.
        /// </summary>
        [Parameter]
        public AssetManagerAssetTypeUi? CopyDestinationModel { get; set; }

        /// <summary>
        /// Raised by the copy button in editing mode; the parent decides what the click does.
        /// </summary>
        [Parameter]
        public EventCallback CopyPropertiesClick { get; set; }

        /// <summary>
        /// Invoked once after the copy loop, even when every row was skipped or nothing was
        /// selected.
        /// </summary>
        [Parameter]
        public EventCallback AfterCopy { get; set; }

        [Inject]
        IAssetManagerAssetsController AssetManagerAssetsController { get; set; } = null!;

        [Inject]
        private IJSRuntime JS { get; set; } = null!;

        private SimpleTable<AssetManagerAssetTypePropertyUi>? _tableProperties = null;
        /// <summary>
        /// Row remembered on dragstart and read on drop; it is not cleared after a drop.
        /// </summary>
        private AssetManagerAssetTypePropertyUi? _draggedItem = null!;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }


        /// <summary>
        /// A new property is appended after the current highest Order, e.g. existing orders 0, 2, 5
        /// give 6; an empty list gives 0.
        /// </summary>
        private async Task AddPropertyClick()
        {
            // Null marks the dialog as add mode for SaveProperty and for the title.
            _editingProperty = null;
            _property = new AssetManagerAssetTypePropertyUi
            {
                Order = SourceModel!.Properties.Count == 0 ? 0 : SourceModel.Properties.Max(x => x.Order) + 1
            };

            await _propertyModal!.OpenDialog();
        }

        /// <summary>
        /// Fields are copied into a separate object so the row only changes on a successful save.
        /// Order is not copied, and SaveProperty does not write it back either, so the row keeps
        /// its position.
        /// </summary>
        private async Task EditPropertyClick(AssetManagerAssetTypePropertyUi prop)
        {
            _editingProperty = prop;
            _property = new AssetManagerAssetTypePropertyUi
            {
                Name = prop.Name,
                Type = prop.Type,
                IsRequired = prop.IsRequired,
                Tooltip = prop.Tooltip,
                Id = prop.Id,
                DropDownMetaData = prop.DropDownMetaData,
                MultiSelectListMetaData = prop.MultiSelectListMetaData
            };

            await _propertyModal!.OpenDialog();
        }

        /// <summary>
        /// In modal mode the editor is disabled, so OK only closes the dialog without validating or
        /// saving.
        /// </summary>
        private async Task SaveProperty()
        {
            if (IsModal)
            {
                await _propertyModal!.Close();
                return;
            }

            try
            {
                // Marks the dialog busy; the finally block clears this whether validation fails,
                // saving succeeds or a call throws.
                _propertyModal!.SetInProcess(true);

                // On invalid input nothing changes and the dialog stays open, because CloseOnOk is
                // false.
                if (_propertyEditor!.Validate())
                {
                    if (_editingProperty == null)
                    {
                        // The working object itself becomes the new row, with the Order computed
                        // in AddPropertyClick.
                        SourceModel!.Properties.Add(_property!);
                    }
                    else
                    {
                        // Writing back field by field keeps the original row's Order, Id and
                        // UsageCount unchanged.
                        _editingProperty.Name = _property!.Name;
                        _editingProperty.Type = _property.Type;
                        _editingProperty.IsRequired = _property.IsRequired;
                        _editingProperty.Tooltip = _property.Tooltip;
                        _editingProperty.DropDownMetaData = _property.DropDownMetaData;
                        _editingProperty.MultiSelectListMetaData = _property.MultiSelectListMetaData;
                    }

                    // Clearing here and in OnModalClosed makes the next open start from a clean
                    // state.
                    _property = null;
                    _editingProperty = null;

                    await _propertyModal.Close();
                    
                    // Reloads from the changed list and jumps to the first page.
                    await _tableProperties!.Reload(gotoFirstPage: true);
                } 
                
            }
            finally
            {
                _propertyModal!.SetInProcess(false);                
            }
        }

        /// <summary>
        /// Each row is made draggable with HTML5 drag attributes, in editing mode only.
        /// </summary>
        private void RowRender(RowRenderEventArgs<AssetManagerAssetTypePropertyUi> args)
        {
            if (IsModal)
            {
                return;
            }

            args.Attributes.Add("title", LocalizationHelper.Localize<AssetTypeProperties>(this, "Drag row to reorder"));
            args.Attributes.Add("style", "cursor:grab");
            args.Attributes.Add("draggable", "true");
            // Without preventDefault on dragover the browser refuses the drop, so ondrop would
            // never fire.
            args.Attributes.Add("ondragover", "event.preventDefault()");
            args.Attributes.Add("ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, () => _draggedItem = args.Item));
            args.Attributes.Add("ondrop", EventCallback.Factory.Create<DragEventArgs>(this, async () =>
            {
                // Drops without data, without a recorded drag, or onto an empty row are ignored.
                if (args.Data != null && _draggedItem != null && args.Item != null)
                {
                    if (_draggedItem.Order == args.Item.Order)
                    {
                        return;
                    }
                    // Moving up. Example: order 4 dropped on order 1 shifts orders 1, 2, 3 to 2,
                    // 3, 4, and the dragged row takes 1; rows outside that range keep their
                    // values, so unique orders stay unique.
                    if (_draggedItem.Order > args.Item.Order)
                    {
                        // The target order is saved first because the loop below also increments
                        // the target row itself.
                        var itemOrder = args.Item.Order;
                        foreach (var item in args.Data.Where(x => x.Order < _draggedItem.Order && x.Order >= args.Item.Order))
                        {
                            item.Order++;
                        }
                        _draggedItem.Order = itemOrder;
                    }
                    else
                    {
                        // Moving down. Example: order 1 dropped on order 4 shifts orders 2, 3, 4
                        // to 1, 2, 3, and the dragged row takes 4.
                        var itemOrder = args.Item.Order;
                        foreach (var item in args.Data.Where(x => x.Order > _draggedItem.Order && x.Order <= args.Item.Order))
                        {
                            item.Order--;
                        }
                        _draggedItem.Order = itemOrder;
                    }
                    // The refresh re-sorts rows by their new Order values, since the table's
                    // default order is Order ascending.
                    await _tableProperties?.Refresh(true)!;
                }
            }));
        }

        /// <summary>
        /// A property still used by assets cannot be deleted; the delete button is also disabled
        /// for such rows.
        /// </summary>
        private async Task OnPropertyDeleteClick(AssetManagerAssetTypePropertyUi row)
        {
            if (row.UsageCount > 0)
            {
                await JsHelper.ToastError(JS, LocalizationHelper.Localize<AssetTypeProperties>(this, "DeleteError"));
                return;
            }

            // The localized confirmation text is a format string that receives the property name.
            if (await JsHelper.Confirm(JS, String.Format(LocalizationHelper.Localize<AssetTypeProperties>(this, "ConfirmDelete"), row.Name)))
            {
                // Removes the row from the in-memory list only; no controller call happens here.
                SourceModel!.Properties.Remove(row);
                await _tableProperties!.Reload(true);
            }
        }

        /// <summary>
        /// Runs whenever the dialog closes, so a cancelled edit leaves no working object and the
        /// editor is not rendered.
        /// </summary>
        private void OnModalClosed()
        {
            _property = null;
            _editingProperty = null;
        }

        /// <summary>
        /// For each selected row, a name already present in the destination prompts the user to
        /// copy it under a generated name; answering No skips that row. Copies get Id 0 and keep
        /// the source's AssetTypeId and Order.
        /// </summary>
        public async Task CopyProperties()
        {
            // Without a table or selection the loop runs over an empty collection.
            foreach (var selectedProperty in _tableProperties?.Selected ?? [])
            {
                var copyName = selectedProperty.Name;
                // The comparison is ordinal and case-sensitive, so "Color" and "color" do not
                // count as duplicates.
                if (CopyDestinationModel!.Properties.Any(x => string.Equals(x.Name, selectedProperty.Name)))
                {
                    var newPropertyName = GetNewDuplicatedPropertyName(selectedProperty.Name!);
                    if (!await JsHelper.ConfirmYesNo(JS, String.Format(LocalizationHelper.Localize<AssetTypeProperties>(this, "PropertyAlreadyExists"), selectedProperty.Name, newPropertyName)))
                    {
                        continue;
                    }
                    // The rename applies only to the copy; the selected source row keeps its name.
                    copyName = newPropertyName;
                }
                CopyDestinationModel!.Properties.Add(new AssetManagerAssetTypePropertyUi
                {
                    AssetTypeId = selectedProperty.AssetTypeId,
                    DropDownMetaData = selectedProperty.DropDownMetaData,
                    Id = 0,
                    IsRequired = selectedProperty.IsRequired,
                    MultiSelectListMetaData = selectedProperty.MultiSelectListMetaData,
                    Name = copyName,
                    Order = selectedProperty.Order,
                    Tooltip = selectedProperty.Tooltip,
                    Type = selectedProperty.Type
                });
            }
            // The success toast appears even if no row was copied.
            await AfterCopy.InvokeAsync();
            await JsHelper.ToastSuccess(JS);
        }

        /// <summary>
        /// Tries suffixes from 1 upward until a name is free in the destination, e.g. "Size" with
        /// "Size" and "Size (1)" present gives "Size (2)". Copies from the same run are already in
        /// the list, so they are checked too.
        /// </summary>
        private string GetNewDuplicatedPropertyName(string propertyName)
        {
            var index = 0;
            string newPropertyName = string.Empty;

            do
            {
                index += 1;
                newPropertyName = GetPropertyNameWithIndex(propertyName, index);
            } while (CopyDestinationModel!.Properties.Any(x => string.Equals(x.Name, newPropertyName)));

            return newPropertyName;
        }

        private string GetPropertyNameWithIndex(string propertyName, int index)
        {
            return $"{propertyName} ({index})";
        }

        /// <summary>
        /// The usage query is passed as a deferred function over the property Id, so the modal
        /// decides when to fetch it.
        /// </summary>
        private async Task ShowUsageModal(AssetManagerAssetTypePropertyUi property)
        {
            await _usageModal!.Show(LocalizationHelper.Localize<AssetTypeProperties>(this, "ModalTitle"),
                LocalizationHelper.LocalizeFormat<AssetTypeProperties>(this, "AssetExcelCaption", property.Name!),
                LocalizationHelper.Localize<AssetTypeProperties>(this, "FileName"),
                () => AssetManagerAssetsController.GetAssetUsageByProperty(property.Id));
        }

        /// <summary>
        /// Public so the parent can reload after it changes SourceModel; it jumps to the first
        /// page.
        /// </summary>
        public async Task ReloadTable()
        {
            await _tableProperties!.Reload(true);
        }

        /// <summary>
        /// Starts disabled and is recomputed whenever the table refreshes or its selection changes.
        /// </summary>
        bool _copyButtonDisabled = true;
        void HandleCopyButtonDisabling()
        {
            // Comparing with true treats a null table or selection the same as an empty selection.
            _copyButtonDisabled = _tableProperties?.Selected?.Any() != true;
        }

        /// <summary>
        /// The sequence numbers are fixed literals that the renderer uses to match frames between
        /// renders, so each call site must keep a unique, unchanging number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleTable<AssetManagerAssetTypePropertyUi>>(0);
            // The function reads SourceModel.Properties each time the table loads, which is how
            // in-place list changes appear after Reload or Refresh.
            builder.AddComponentParameter(1, "Data", new Func<Task<AssetManagerAssetTypePropertyUi[]>>(() => SimpleTableDataHelper.ForSimpleTable<AssetManagerAssetTypePropertyUi>(SourceModel!.Properties)));
            // Panel, pager, page size and column visibility controls appear only in modal mode.
            builder.AddComponentParameter(2, "ShowInPanel", IsModal);
            builder.AddComponentParameter(3, "ShowPager", IsModal);
            builder.AddComponentParameter(4, "ShowPageSize", IsModal);
            builder.AddComponentParameter(5, "ShowColumnVisibility", IsModal);
            builder.AddComponentParameter(6, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size100);
            // Ascending Order is the sort that drag-reordering relies on to show the new
            // positions.
            builder.AddComponentParameter(7, "DefaultOrderByAsc", (Expression<Func<AssetManagerAssetTypePropertyUi, object>>)(x => x.Order));
            builder.AddComponentParameter(8, "RowRender", new Action<RowRenderEventArgs<AssetManagerAssetTypePropertyUi>>(RowRender));
            builder.AddComponentParameter(9, "OnRefreshed", EventCallback.Factory.Create(this, HandleCopyButtonDisabling));
            builder.AddComponentParameter(10, "OnSelectedChanged", EventCallback.Factory.Create<AssetManagerAssetTypePropertyUi[]>(this, HandleCopyButtonDisabling));
            builder.AddComponentParameter(11, "Selectable", IsModal);
            builder.AddAttribute(12, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<SimpleColumn<AssetManagerAssetTypePropertyUi>>(13);
                columns.AddComponentParameter(14, "Title", "");
                columns.AddComponentParameter(15, "Width", (int?)10);
                columns.AddComponentParameter(16, "WidthUnit", SizeUnit.Pixel);
                columns.AddComponentParameter(17, "Align", (ColumnAlign?)ColumnAlign.Center);
                columns.AddComponentParameter(18, "Visible", !IsModal);
                // Grip icon for dragging; stopping click propagation keeps a click on it from
                // reaching the row's handlers.
                columns.AddAttribute(19, "Template", (RenderFragment<AssetManagerAssetTypePropertyUi>)(row => cell =>
                {
                    cell.OpenElement(20, "i");
                    cell.AddAttribute(21, "class", "fas fa-grip-vertical");
                    cell.AddEventStopPropagationAttribute(22, "onclick", true);
                    cell.CloseElement();
                }));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<AssetManagerAssetTypePropertyUi>>(24);
                columns.AddComponentParameter(25, "Field", (Expression<Func<AssetManagerAssetTypePropertyUi, object>>)(x => x.Name!));
                columns.AddComponentParameter(26, "Sortable", false);
                // The name opens the edit dialog, and a trailing asterisk marks required
                // properties.
                columns.AddAttribute(27, "Template", (RenderFragment<AssetManagerAssetTypePropertyUi>)(row => cell =>
                {
                    cell.OpenComponent<LinkButton>(28);
                    cell.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, () => EditPropertyClick(row)));
                    cell.AddAttribute(30, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(31, row.Name);
                        content.AddContent(32, row.IsRequired ? "*" : "");
                    }));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<AssetManagerAssetTypePropertyUi>>(34);
                columns.AddComponentParameter(35, "Field", (Expression<Func<AssetManagerAssetTypePropertyUi, object>>)(x => x.Type));
                columns.AddComponentParameter(36, "Sortable", false);
                columns.AddAttribute(37, "Template", (RenderFragment<AssetManagerAssetTypePropertyUi>)(row => cell =>
                {
                    // The type enum is shown through its localized text.
                    cell.AddContent(38, LocalizationHelper.Localize<AssetManagerDataTypeUi>(row.Type));
                }));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<AssetManagerAssetTypePropertyUi>>(40);
                columns.AddComponentParameter(41, "Field", (Expression<Func<AssetManagerAssetTypePropertyUi, object>>)(x => x.UsageCount));
                columns.AddComponentParameter(42, "Sortable", true);
                // The usage count is sortable and opens the usage modal for that property.
                columns.AddAttribute(43, "Template", (RenderFragment<AssetManagerAssetTypePropertyUi>)(context => cell =>
                {
                    cell.OpenComponent<LinkButton>(44);
                    cell.AddComponentParameter(45, "OnClick", EventCallback.Factory.Create(this, () => ShowUsageModal(context)));
                    cell.AddAttribute(46, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(47, context.UsageCount);
                    }));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<AssetManagerAssetTypePropertyUi>>(49);
                columns.AddComponentParameter(50, "Visible", !IsModal);
                columns.AddAttribute(51, "Template", (RenderFragment<AssetManagerAssetTypePropertyUi>)(row => cell =>
                {
                    cell.OpenComponent<LinkButton>(52);
                    cell.AddComponentParameter(53, "IconClass", "far fa-trash-alt fa-lg");
                    cell.AddComponentParameter(54, "Title", LocalizationHelper.Localize<AssetTypeProperties>(this, "Delete"));
                    cell.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create(this, () => OnPropertyDeleteClick(row)));
                    // Mirrors the UsageCount check in OnPropertyDeleteClick so used properties
                    // cannot be deleted from the UI.
                    cell.AddComponentParameter(56, "Disabled", row.UsageCount > 0);
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            // In modal mode the actions bar is empty.
            builder.AddAttribute(57, "ActionsBar", (RenderFragment)(actions =>
            {
                if (!IsModal)
                {
                    actions.OpenComponent<Button>(58);
                    actions.AddComponentParameter(59, "IconClass", "far fa-plus");
                    actions.AddComponentParameter(60, "Style", ButtonStyle.Primary);
                    actions.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create(this, AddPropertyClick));
                    actions.AddAttribute(62, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(63, LocalizationHelper.Localize<AssetTypeProperties>(this, "CreateProperty"));
                    }));
                    actions.CloseComponent();

                    actions.OpenComponent<Button>(65);
                    actions.AddComponentParameter(66, "Class", "ml-1");
                    actions.AddComponentParameter(67, "IconClass", "far fa-copy");
                    actions.AddComponentParameter(68, "Style", ButtonStyle.Light);
                    // Only raises the parent's callback; the copying itself happens in
                    // CopyProperties on another instance running in modal mode.
                    actions.AddComponentParameter(69, "OnClick", EventCallback.Factory.Create(this, CopyPropertiesClick));
                    actions.AddAttribute(70, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(71, LocalizationHelper.Localize<AssetTypeProperties>(this, "CopyProperties"));
                    }));
                    actions.CloseComponent();
                }
            }));
            // The table reference is assigned after render, which is why the handlers use
            // _tableProperties with ! or ?.
            builder.AddComponentReferenceCapture(72, value => _tableProperties = (SimpleTable<AssetManagerAssetTypePropertyUi>)value);
            builder.CloseComponent();

            // In modal mode the copy-selected button sits below the table, disabled until at least
            // one row is selected.
            if (IsModal)
            {
                builder.OpenComponent<Button>(73);
                builder.AddComponentParameter(74, "Disabled", _copyButtonDisabled);
                builder.AddComponentParameter(75, "IconClass", "far fa-plus");
                builder.AddComponentParameter(76, "Style", ButtonStyle.Primary);
                builder.AddComponentParameter(77, "OnClick", EventCallback.Factory.Create(this, CopyProperties));
                builder.AddAttribute(78, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(79, LocalizationHelper.Localize<AssetTypeProperties>(this, "CopySelected"));
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<ModalDialog>(80);
            builder.AddComponentParameter(81, "OnClosed", EventCallback.Factory.Create(this, OnModalClosed));
            builder.AddComponentParameter(82, "ShowCancelButton", !IsModal);
            builder.AddComponentParameter(83, "OnOkButtonClick", EventCallback.Factory.Create(this, SaveProperty));
            // SaveProperty closes the dialog itself, so invalid input keeps it open.
            builder.AddComponentParameter(84, "CloseOnOk", false);
            // The title is ViewProperty in modal mode, otherwise AddProperty or EditProperty
            // depending on _editingProperty.
            builder.AddComponentParameter(85, "Title", LocalizationHelper.Localize<AssetTypeProperties>(this, IsModal ? "ViewProperty" : _editingProperty == null ? "AddProperty" : "EditProperty"));
            builder.AddAttribute(86, "ChildContent", (RenderFragment)(content =>
            {
                // The editor exists only while a working object is set, so each open renders an
                // editor bound to the fresh object.
                if (_property != null)
                {
                    content.OpenComponent<AssetTypePropertyEditor>(87);
                    content.AddComponentParameter(88, "Model", _property);
                    content.AddComponentParameter(89, "Disabled", IsModal);
                    content.AddComponentReferenceCapture(90, value => _propertyEditor = (AssetTypePropertyEditor)value);
                    content.CloseComponent();
                }
            }));
            builder.AddComponentReferenceCapture(91, value => _propertyModal = (ModalDialog)value);
            builder.CloseComponent();

            // A single usage modal, filled in per property by ShowUsageModal.
            builder.OpenComponent<AssetUsageModal>(93);
            builder.AddComponentReferenceCapture(94, value => _usageModal = (AssetUsageModal)value);
            builder.CloseComponent();
        }
    }
}
