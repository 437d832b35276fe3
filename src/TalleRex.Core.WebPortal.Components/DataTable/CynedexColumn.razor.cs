/*
 * Describes one data-table column. On initialization it registers with the cascading
 * CynedexDataTable, and it collects action, async-content and template children, which register
 * themselves through the Add methods. InitJsComponent first initializes each child's JS
 * counterpart, in the order actions, async contents, templates. It then builds ColumnParameters
 * and passes them with the three child lists to the JS "init" function. The returned JS column
 * object is disposed together with the component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.DataTable.Models;

namespace TalleRex.Core.WebPortal.Components.DataTable;

[InnerJsVersion("1.0")]
[CascadingTypeParameter(nameof(TInput))]
public partial class CynedexColumn<TInput> : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// These lists are filled only through the Add methods and nothing removes entries, so every
    /// registered child is initialized again on each InitJsComponent call.
    /// </summary>
    private readonly List<CynedexColumnTemplate<TInput>> _columnTemplates = new();
    private readonly List<CynedexColumnAction<TInput>> _columnActions = new();
    private readonly List<CynedexAsyncContentBase<TInput>> _columnAsyncContents = new();
    private IJSObjectReference _columnJsComponent;
    [Inject] private IInnerJS<CynedexColumn<TInput>> _js { get; set; }
    [CascadingParameter] public CynedexDataTable<TInput> CynedexDataTable { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter] public string Header { get; set; }
    [Parameter] public string ModelProperty { get; set; }
    [Parameter] public bool Searchable { get; set; } = true;
    [Parameter] public bool Sortable { get; set; }
    [Parameter] public string ClassName { get; set; }
    [Parameter] public ColumnType Type { get; set; }
    [Parameter] public ColumnFilterType FilterType { get; set; }
    [Parameter] public string FilterValue { get; set; }
    [Parameter] public ColumnSortType SortType { get; set; }
    [Parameter] public Type ColumnEnumType { get; set; }
    [Parameter] public IDictionary<string,FormEnum> FormEnums { get; set; }
    [Parameter] public string? HoverMsg { get; set; }
    [Parameter] public string Pattern { get; set; }
    [Parameter] public string Msg { get; set; }
    [Parameter] public int MaxLength { get; set; }
    [Parameter] public string[] Options { get; set; }
    [Parameter] public bool Unique { get; set; }
    [Parameter] public string UniqueMsg { get; set; }
    [Parameter] public string DefaultValue { get; set; }
    [Parameter] public string Width { get; set; }
    [Parameter] public bool AsyncContentOnBegin { get; set; }

    protected override void OnInitialized()
    {
        // Without a cascading table the column is not registered with any table.
        CynedexDataTable?.AddColumn(this);
    }

    public async Task<IJSObjectReference> InitJsComponent()
    {
        var actionComponents = new List<IJSObjectReference>();
        // Children are awaited one at a time, so each JS list keeps the registration order.
        foreach (var action in _columnActions)
        {
            var jsAction = await action.InitJsComponent();
            actionComponents.Add(jsAction);
        }

        var asyncContentComponents = new List<IJSObjectReference>();
        foreach (var asyncContent in _columnAsyncContents)
        {
            var jsAsyncContent = await asyncContent.InitJsComponent();
            asyncContentComponents.Add(jsAsyncContent);
        }

        var templateComponents = new List<IJSObjectReference>();
        foreach (var template in _columnTemplates)
        {
            var jsTemplate = await template.InitJsComponent();
            templateComponents.Add(jsTemplate);
        }

        // An enum-sorted column sends the enum type's name only when ColumnEnumType and FormEnums
        // are both set; e.g. an enum named Status gives "Status". Otherwise the ColumnType member
        // name is lowercased, so a member named Date would give "date".
        var columnType = SortType == ColumnSortType.Enum && ColumnEnumType != null && FormEnums != null
            ? ColumnEnumType.Name
            : Type.ToString().ToLower();
        var columnParameters = new ColumnParameters
        {
            Header = Header,
            Msg = Msg,
            Options = Options,
            Pattern = Pattern,
            Sortable = Sortable,
            Searchable = Searchable,
            Type = columnType,
            FilterType = FilterType.ToString().ToLower(),
            FilterValue = FilterValue,
            SortType = SortType.ToString().ToLower(),
            ColumnEnumValues = FormEnums,
            Unique = Unique,
            ClassName = ClassName,
            DefaultValue = DefaultValue,
            HoverMsg = HoverMsg,
            MaxLength = MaxLength,
            //uncapitalize the first character to maintain compatibility with input model names
            ModelProperty = ModelProperty?.FirstCharacterToLower(),
            UniqueMsg = UniqueMsg,
            Width = Width,
            AsyncContentOnBegin = AsyncContentOnBegin
        };
        // Empty child lists are sent as null instead of empty lists, so the JS side sees null for
        // a kind of child the column does not have.
        var jsComponent = await _js.InnerInvokeAsync<IJSObjectReference>("init", columnParameters, actionComponents.Any() ? actionComponents : null,
            asyncContentComponents.Any() ? asyncContentComponents : null, templateComponents.Any() ? templateComponents : null);
        _columnJsComponent = jsComponent;
        return _columnJsComponent;
    }

    public void AddColumnAction(CynedexColumnAction<TInput> action)
    {
        _columnActions.Add(action);
    }

    public void AddAsyncContent(CynedexAsyncContentBase<TInput> asyncContent)
    {
        _columnAsyncContents.Add(asyncContent);
    }

    public void AddColumnTemplate(CynedexColumnTemplate<TInput> template)
    {
        _columnTemplates.Add(template);
    }

    /// <summary>
    /// Only the column's own JS object and module are released here; the child JS objects returned
    /// by their InitJsComponent calls are not disposed by the column.
    /// </summary>
    async ValueTask IAsyncDisposable.DisposeAsync()
    {
        if (_columnJsComponent != null)
        {
            await _columnJsComponent.DisposeAsync();
        }
        await _js.DisposeAsync();
    }
}
