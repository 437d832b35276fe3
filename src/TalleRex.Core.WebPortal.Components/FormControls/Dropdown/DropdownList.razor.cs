/*
 * Declares the injected services and parameters that DropdownList's lifecycle and render code
 * read. IAsyncDisposable lets the framework call DisposeAsync, which releases the auto-flip JS
 * handle.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
    /// <summary>
    /// A model for: Name: DropdownList.razor  (Components -> FormControls -> DropdownList)
    /// </summary>
    public partial class DropdownList<TItem>: ComponentBase, IAsyncDisposable
{

    #region Fields, Properties and Indexers

    #region Injected Properties


    [Inject]
    protected IRazorInnerJS<DropdownList<TItem>> JS { get; set; } = null!;

    [Inject]
    protected IStringLocalizer<DropdownList<TItem>> Loc { get; set; } = null!;

    /// <summary>
    /// Installs the auto-flip behaviour on the menu element after the first render; the returned
    /// handle is kept until disposal.
    /// </summary>
    [Inject]
    protected CommonJS CommonJs { get; set; } = null!;

    #endregion

    #region Parameters

    [Parameter]
    public string Class { get; set; } = null!;
    [Parameter]
    public string MenuClass { get; set; } = null!;
    [Parameter]
    public bool Disabled { get; set; }
    [Parameter]
    public ButtonStyle ButtonStyle { get; set; }


    /// <summary>
    /// Null shows a spinner in the button and an empty menu; an empty sequence shows the
    /// placeholder with no entries.
    /// </summary>
    [Parameter, EditorRequired]
    public IEnumerable<TItem>? DataSource { get; set; }
    [Parameter]
    public Func<TItem, string> TextField { get; set; } = null!;
    [Parameter]
    public TItem? SelectedItem { get; set; }
    [Parameter]
    public EventCallback<TItem> SelectedItemChanged { get; set; }

    [Parameter]
    public string Placeholder { get; set; } = "";
    #endregion

    #endregion
}
