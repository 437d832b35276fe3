/*
 * A Blazor page, built in code rather than markup, that shows a table of people loaded from a URL.
 * Below the table it lists the rows fetched on request and the last deleted item. BuildRenderTree
 * wraps BuildDataTable in a Panel, and BuildDataTable nests BuildActionsPanel and BuildColumns
 * inside the table. The icon cells load their content per row through AddAsyncIcon and the
 * controller-backed Get*Icon callbacks. _personType feeds DataSourceUrl, which the table,
 * ShowSelectedItems and PersonTypeSelected all read. _dataTable is set only by the reference
 * capture during rendering, so the button handlers depend on the table having rendered first.
 */
using TalleRex.Core.WebPortal.Components.DataTable.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Demo;
using TalleRex.Core.WebPortal.Dto.Demo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using TalleRex.Core.WebPortal.Components.DataTable;
using Microsoft.AspNetCore.Authorization;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo
{
    /// <summary>
    /// Only authorized users can reach this route; the page has no markup file, so its whole UI
    /// comes from BuildRenderTree.
    /// </summary>
    [Authorize]
    [Route("/demo/data-table")]
    public class DataTableDemo : ComponentBase
    {
        private const string AppleIconMarkup = "<i class='fas fa-apple-alt fa-1x'></i>";

        private const string SmileIconMarkup = "<i class='fas fa-smile fa-1x'></i>";

        /// <summary>
        /// Builds the page: the people table followed by the selected and the last deleted items.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Panel>(0);
            builder.AddComponentParameter(1, "Title", "Title");
            // The method group is cast to RenderFragment so the Panel renders the table builder as
            // its body.
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildDataTable);
            builder.CloseComponent();

            // The wrapper div is always emitted, and its content is added only when there are
            // items, so the element structure stays stable between renders.
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "mt-5");
            if (_selectedItems.Any())
            {
                builder.AddMarkupContent(5, "<span>Selected Items:</span>");
                // Every iteration reuses sequence numbers 6 and 7 because they identify the
                // position in this code, not the item; the diff then matches paragraphs by
                // position.
                foreach (var item in _selectedItems)
                {
                    builder.OpenElement(6, "p");
                    builder.AddContent(7, item);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "mt-5");
            // _lastDeletedItem is a string, so both null and empty hide this block.
            if (!string.IsNullOrEmpty(_lastDeletedItem))
            {
                builder.AddMarkupContent(10, "<span>Lasd deleted Item:</span>");
                builder.OpenElement(11, "p");
                builder.AddContent(12, _lastDeletedItem);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the Person data table.
        /// </summary>
        private void BuildDataTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CynedexDataTable<Person>>(0);
            builder.AddComponentParameter(1, "DataSourceUrl", DataSourceUrl);
            builder.AddComponentParameter(2, "ServerSide", false);
            builder.AddComponentParameter(3, "ProcessingEnable", true);
            builder.AddComponentParameter(4, "DataSourceMethod", "POST");
            builder.AddComponentParameter(5, "ClassName", "table table-striped w-100 table-bordered");
            builder.AddComponentParameter(6, "IdDataField", "id");
            builder.AddComponentParameter(7, "SelectableRows", true);
            builder.AddComponentParameter(8, "NotSelectField", "position");
            builder.AddComponentParameter(9, "NotSelectValue", "Director");
            builder.AddComponentParameter(10, "HideTools", false);
            builder.AddComponentParameter(11, "ThinToolsPanel", false);
            builder.AddComponentParameter(12, "PageLength", 25);
            builder.AddComponentParameter(13, "AsyncRequestsNumberPerTime", 12);
            // Created with this page as receiver, so finishing the callback re-renders the page.
            builder.AddComponentParameter(14, "OnRowSelected",
                EventCallback.Factory.Create<TableSelectedData>(this, OnRowSelected));
            builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(tableBuilder =>
            {
                tableBuilder.OpenComponent<CynedexTableActionsPanel<Person>>(0);
                tableBuilder.AddComponentParameter(1, "ChildContent", (RenderFragment)BuildActionsPanel);
                tableBuilder.CloseComponent();

                tableBuilder.OpenComponent<CynedexTableColumns<Person>>(2);
                tableBuilder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildColumns);
                tableBuilder.CloseComponent();
            }));
            // The table instance is stored after it renders; RefreshTable, ShowSelectedItems and
            // PersonTypeSelected all call through this field.
            builder.AddComponentReferenceCapture(16, value => _dataTable = (CynedexDataTable<Person>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the tool buttons and the person type dropdown of the table.
        /// </summary>
        private void BuildActionsPanel(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "btn btn-default");
            // An EventCallback bound to this page re-renders it when ShowSelectedItems completes,
            // which is how the fetched items appear below the table.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowSelectedItems));
            builder.AddElementReferenceCapture(4, value => _showSelectedItemsButton = value);
            builder.AddContent(5, "Show selected items");
            builder.CloseElement();

            builder.OpenElement(6, "button");
            builder.AddAttribute(7, "type", "button");
            builder.AddAttribute(8, "class", "btn btn-default ml-1");
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshTable));
            builder.AddElementReferenceCapture(10, value => _refreshButton = value);
            builder.AddContent(11, "Refresh table");
            builder.CloseElement();

            builder.OpenElement(12, "span");
            builder.AddAttribute(13, "class", "ml-1");
            builder.AddElementReferenceCapture(14, value => _personTypeDropdown = value);
            // Two separate callbacks are passed here: SelectedKeyChanged keeps _selectedPersonType
            // in step, so the next render passes the same SelectedKey back, and OnItemSelected
            // changes the data URL.
            builder.OpenComponent<Dropdown<int?>>(15);
            builder.AddComponentParameter(16, "OnItemSelected",
                EventCallback.Factory.Create<DropdownItem<int?>>(this, PersonTypeSelected));
            // The dropdown items are rebuilt from _personTypes on each render of the actions
            // panel.
            builder.AddComponentParameter(17, "Items", _personTypes.ToDropDownItems());
            builder.AddComponentParameter(18, "SelectedKey", _selectedPersonType);
            builder.AddComponentParameter(19, "SelectedKeyChanged",
                EventCallback.Factory.Create<int?>(this, value => _selectedPersonType = value));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the columns of the Person data table.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CynedexColumn<Person>>(0);
            builder.AddComponentParameter(1, "ModelProperty", "name Template");
            builder.AddComponentParameter(2, "Header", "Name");
            builder.AddComponentParameter(3, "Sortable", true);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(templateBuilder =>
            {
                templateBuilder.OpenComponent<CynedexColumnTemplate<Person>>(0);
                templateBuilder.AddComponentParameter(1, "Template",
                    "[[if(model.name)?]]<i class='fas fa-user-circle fa-1x'></i> [[model.name]] (<b> [[model.id]] </b>)[[:]]");
                templateBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<CynedexColumn<Person>>(5);
            builder.AddComponentParameter(6, "ModelProperty", "position");
            builder.AddComponentParameter(7, "Header", "Position");
            builder.AddComponentParameter(8, "Sortable", true);
            builder.CloseComponent();

            builder.OpenComponent<CynedexColumn<Person>>(9);
            builder.AddComponentParameter(10, "ModelProperty", "office");
            builder.AddComponentParameter(11, "Header", "Office");
            builder.AddComponentParameter(12, "Sortable", true);
            builder.CloseComponent();

            builder.OpenComponent<CynedexColumn<Person>>(13);
            builder.AddComponentParameter(14, "ModelProperty", "salary");
            builder.AddComponentParameter(15, "Header", "Salary");
            builder.AddComponentParameter(16, "Sortable", true);
            builder.AddComponentParameter(17, "ClassName", "text-right");
            builder.CloseComponent();

            builder.OpenComponent<CynedexColumn<Person>>(18);
            // This column has an empty ModelProperty and sorting off, and its cells hold only the
            // asynchronously loaded icons.
            builder.AddComponentParameter(19, "ModelProperty", "");
            builder.AddComponentParameter(20, "ClassName", "text-right");
            builder.AddComponentParameter(21, "Sortable", false);
            builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(iconsBuilder =>
            {
                // Each icon gets its own outer sequence number, 0 to 3, so the four regions stay
                // distinct even though three of them use the same Apple callback and template.
                AddAsyncIcon(iconsBuilder, 0, GetAppleIcon, AppleIcon);
                AddAsyncIcon(iconsBuilder, 1, GetSmileIcon, SmileIcon);
                AddAsyncIcon(iconsBuilder, 2, GetAppleIcon, AppleIcon);
                AddAsyncIcon(iconsBuilder, 3, GetAppleIcon, AppleIcon);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds an icon whose content is loaded asynchronously.
        /// </summary>
        private void AddAsyncIcon(
            RenderTreeBuilder builder,
            int sequence,
            Func<GetAsyncContentCallbackArgs<Person, PersonResult>, Task> getAsyncContent,
            RenderFragment<PersonResult> content)
        {
            // The region gives each call its own sequence-number space, so the inner numbers 0 to
            // 3 repeat across calls without clashing in the shared builder.
            builder.OpenRegion(sequence);
            builder.OpenComponent<CynedexAsyncContent<Person, PersonResult>>(0);
            builder.AddComponentParameter(1, "GetAsyncContent",
                EventCallback.Factory.Create<GetAsyncContentCallbackArgs<Person, PersonResult>>(this, getAsyncContent));
            // The Spinner markup string is passed as the placeholder shown until GetAsyncContent
            // sets AsyncContentModel.
            builder.AddComponentParameter(2, "SpinTemplate", Spinner);
            builder.AddComponentParameter(3, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders an Apple icon titled with the result name.
        /// </summary>
        private RenderFragment AppleIcon(PersonResult context) => builder =>
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "title", context.Name);
            builder.AddMarkupContent(2, AppleIconMarkup);
            builder.CloseElement();
            // The trailing non-breaking space separates this icon from the next one in the same
            // cell.
            builder.AddMarkupContent(3, "&nbsp;");
        };

        /// <summary>
        /// Renders a smile icon, hidden for odd ids.
        /// </summary>
        private RenderFragment SmileIcon(PersonResult context) => builder =>
        {
            // A null Id always shows the icon. Otherwise Id must parse as an integer: Id "4" gives
            // 4 % 2 == 0 and the plain icon, while "7" gives the icon inside a transparent span,
            // which hides it but keeps its width so the icons stay aligned.
            if (context.Id != null)
            {
                if (int.Parse(context.Id) % 2 == 0)
                    builder.AddMarkupContent(0, SmileIconMarkup);
                else
                    builder.AddMarkupContent(1, "<span style='color: transparent'>" + SmileIconMarkup + "</span>");
            }
            else
            {
                builder.AddMarkupContent(2, SmileIconMarkup);
            }
            builder.AddMarkupContent(3, "&nbsp;");
        };

        /// <summary>
        /// Gets the url that will be used to retrieve data for the Person data table.
        /// </summary>
        private string DataSourceUrl => 
            $"api/Demo/DataTableDemo/GetPeopleAll?personType={_personType}";

        [Inject]
        private HttpClient HttpClient { get; set; } = null!;

        [Inject]
        private IDataTableDemoController Controller { get; set; } = null!;

        /// <summary>
        /// A row in the data table was selected.
        /// </summary>
        private void OnRowSelected(TableSelectedData selectedData)
        { }

        /// <summary>
        /// Shows the selected items.
        /// </summary>
        private async Task ShowSelectedItems()
        {
            // The table gets a loader that fetches the full Person array from the current
            // DataSourceUrl and a comparison that matches people by Id. The array it returns
            // replaces _selectedItems, and the click callback's re-render shows it.
            _selectedItems = await _dataTable!
                .GetSelectedItemsAsync
                <Person>
                (
                    async () => await HttpClient.GetFromJsonAsync<Person[]>
                    (
                        requestUri: DataSourceUrl
                    ),
                    (p1, p2) => p1.Id == p2.Id
                );
        }

        /// <summary>
        /// Refreshes the table.
        /// </summary>
        private async Task RefreshTable()
        {
            // The null check covers clicks that arrive before the reference capture has assigned
            // the table.
            if (_dataTable != null)
                await _dataTable.RefreshTableAsync();
        }

        /// <summary>
        /// Gets an Apple icon.
        /// </summary>
        /// <param name="args">The args needed to complete this operation.</param>
        /// <returns>Async task.</returns>
        private async Task GetAppleIcon(GetAsyncContentCallbackArgs<Person, PersonResult> args)
        {
            // The row's Person is sent to the controller, and its PersonResult becomes the model
            // for the AppleIcon template.
            var result = await Controller.GetAppleIcon(
                args.Model);
            // The value stored here is what CynedexAsyncContent passes to the ChildContent
            // template in place of the spinner.
            args.AsyncContentModel = result;
        }

        /// <summary>
        /// Gets a smile icon.
        /// </summary>
        /// <param name="args">The args needed to complete this operation.</param>
        /// <returns>Async task.</returns>
        private async Task GetSmileIcon(GetAsyncContentCallbackArgs<Person, PersonResult> args)
        {
            // Same flow as GetAppleIcon, but the result feeds SmileIcon, whose visibility depends
            // on the result's Id.
            var result = await Controller.GetSmileIcon(
                args.Model);
            args.AsyncContentModel = result;
        }

        /// <summary>
        /// Gets an empty content.
        /// </summary>
        /// <param name="args">The args needed to complete this operation.</param>
        /// <returns>Async task.</returns>
        private async Task GetEmptyContent(GetAsyncContentCallbackArgs<Person, PersonResult> args)
        {
            var result = await Controller.GetEmptyIcon(
                args.Model);
            args.AsyncContentModel = result;
        }

        private async Task DeleteItem(string jsonModelObject)
        {
            _lastDeletedItem = jsonModelObject;
            await Task.Delay(1);
        }

        /// <summary>
        /// The leading space keeps the spinner apart from whatever precedes it in the cell.
        /// </summary>
        private const string Spinner = " <i class='fas fa-spinner fa-spin'></i>";

        /// <summary>
        /// Starts empty so the "Selected Items" block stays hidden until ShowSelectedItems returns
        /// at least one person.
        /// </summary>
        private Person[] _selectedItems = Array.Empty<Person>();

        /// <summary>
        /// Key 0 is the prompt entry and also the initial selection, because _selectedPersonType
        /// starts at 0; every key is non-null.
        /// </summary>
        private readonly KeyValuePair<int?, string>[] _personTypes =
        [
            new KeyValuePair<int?, string>(0, "Select Person Type ..."),
            new KeyValuePair<int?, string>(1, "Manager"),
            new KeyValuePair<int?, string>(2, "Any Type")
        ];

        /// <summary>
        /// Holds the dropdown's selected key through SelectedKeyChanged, and only affects what the
        /// dropdown shows.
        /// </summary>
        private int? _selectedPersonType = 0;

        /// <summary>
        /// The value placed in DataSourceUrl; only PersonTypeSelected changes it, so the table URL
        /// follows the dropdown's item event.
        /// </summary>
        private int _personType;

        private async Task PersonTypeSelected(DropdownItem<int?> selectedType)
        {
            // The field must be set before DataSourceUrl is read on the next line, or the table
            // would reload with the old type; choosing the prompt entry sets it back to 0.
            _personType = selectedType.Key!.Value;
            await _dataTable.ChangeUrlAndRefreshAsync(DataSourceUrl);
        }

        private ElementReference _showSelectedItemsButton;

        private ElementReference _refreshButton;

        private ElementReference _personTypeDropdown;

        /// <summary>
        /// When non-empty, this is rendered under its own heading below the selected items.
        /// </summary>
        private string? _lastDeletedItem;

        private CynedexDataTable<Person> _dataTable = null!;
    }
}
