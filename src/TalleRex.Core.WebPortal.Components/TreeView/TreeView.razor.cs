/*
 * Adapts the object-based Radzen tree to a typed item T, casting between object and T at each
 * boundary. The caller supplies the items, typed predicates, typed callbacks and two member
 * expressions. Rendering nests a div, a RadzenCard, a RadzenTree and one RadzenTreeLevel, whose
 * text and children member names come from those expressions. Tree events arrive as Radzen event
 * args or object sequences and are raised again on the matching typed callbacks. The Expanded,
 * Selected and HasChildren delegates are asked about each item through object-typed wrappers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using Radzen;
using Radzen.Blazor;

namespace TalleRex.Core.WebPortal.Components.TreeView;

public class TreeView<T> : RadzenBase
{
    [Parameter]
    public IEnumerable<T> Data { get; set; }

    [Parameter]
    public EventCallback<T> Expand { get; set; }

    [Parameter]
    public EventCallback<T> Collapse { get; set; }

    [Parameter]
    public EventCallback<T> Change { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// By default no item starts expanded or selected, and every item is reported as having
    /// children.
    /// </summary>
    [Parameter]
    public Func<T, bool> Expanded { get; set; } = _ => false;

    [Parameter]
    public Func<T, bool> Selected { get; set; } = _ => false;

    [Parameter]
    public Func<T, bool> HasChildren { get; set; } = _ => true;

    [Parameter]
    public RenderFragment<T> TreeContext { get; set; }

    [Parameter, EditorRequired]
    public System.Linq.Expressions.Expression<System.Func<T, string>> TextProperty { get; set; }

    [Parameter, EditorRequired]
    public System.Linq.Expressions.Expression<System.Func<T, IEnumerable<T>>> ChildrenProperty { get; set; }

    [Parameter]
    public bool AllowCheckBoxes { get; set; }

    [Parameter]
    public bool AllowCheckParents { get; set; }

    [Parameter]
    public bool AllowCheckChildren { get; set; }

    [Parameter]
    public EventCallback<IEnumerable<T>> CheckedValuesChanged { get; set; }

    /// <summary>
    /// Value is cast to T, so a value of any other type throws InvalidCastException here.
    /// </summary>
    private async Task OnChanged(TreeEventArgs args)
    {
        await Change.InvokeAsync((T)args.Value);
    }

    private async Task OnExpand(TreeExpandEventArgs args)
    {
        await Expand.InvokeAsync((T)args.Value);
    }

    private async Task OnCollapse(TreeEventArgs arg)
    {
        await Collapse.InvokeAsync((T)arg.Value);
    }

    /// <summary>
    /// RadzenTreeLevel takes Func&lt;object, bool&gt;, so each wrapper casts the item and forwards
    /// it to the caller's typed delegate.
    /// </summary>
    private bool IsExpanded(object data) =>
        Expanded((T)data);

    private bool IsSelected(object data) =>
        Selected((T)data);

    private bool IsHasChildren(object data) =>
        HasChildren((T)data);

    private async Task OnSelectionChanged(IEnumerable<object> selection)
    {
        // Select is lazy, so each element is cast to T only when the receiver enumerates the
        // sequence.
        await CheckedValuesChanged.InvokeAsync(selection.Select(s => (T)s));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Disabled only adds the edit class here; it is not passed to the tree itself.
        builder.AddAttribute(1, "class", Disabled ? "tree-view edit" : "tree-view");

        builder.OpenComponent<RadzenCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder =>
        {
            cardBuilder.OpenComponent<RadzenTree>(4);
            cardBuilder.AddAttribute(5, "Data", (System.Collections.IEnumerable)Data);
            cardBuilder.AddAttribute(6, "AllowCheckBoxes", AllowCheckBoxes);
            cardBuilder.AddAttribute(7, "AllowCheckChildren", AllowCheckChildren);
            cardBuilder.AddAttribute(8, "AllowCheckParents", AllowCheckParents);
            cardBuilder.AddAttribute(9, "CheckedValuesChanged", EventCallback.Factory.Create<IEnumerable<object>>(this, OnSelectionChanged));
            cardBuilder.AddAttribute(10, "Expand", EventCallback.Factory.Create<TreeExpandEventArgs>(this, OnExpand));
            cardBuilder.AddAttribute(11, "Collapse", EventCallback.Factory.Create<TreeEventArgs>(this, OnCollapse));
            cardBuilder.AddAttribute(12, "Change", EventCallback.Factory.Create<TreeEventArgs>(this, OnChanged));
            cardBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(treeBuilder =>
            {
                treeBuilder.OpenComponent<RadzenTreeLevel>(14);
                // The tree receives the member name returned by ExpressionHelper.GetMemberName,
                // not the expression.
                treeBuilder.AddAttribute(15, "TextProperty", ExpressionHelper.GetMemberName(TextProperty));
                // A null ChildrenProperty passes null without calling the helper; TextProperty
                // gets no such check.
                treeBuilder.AddAttribute(16, "ChildrenProperty", ChildrenProperty == null ? null : ExpressionHelper.GetMemberName(ChildrenProperty));
                treeBuilder.AddAttribute(17, "Expanded", new Func<object, bool>(IsExpanded));
                treeBuilder.AddAttribute(18, "Selected", new Func<object, bool>(IsSelected));
                treeBuilder.AddAttribute(19, "HasChildren", new Func<object, bool>(IsHasChildren));
                // Each item renders its text, unless a TreeContext template is given; the template
                // then receives the item's Value cast to T.
                treeBuilder.AddAttribute(20, "Template", (RenderFragment<RadzenTreeItem>)(treeItem => itemBuilder =>
                {
                    if (TreeContext == null)
                    {
                        itemBuilder.AddContent(21, treeItem.Text);
                    }
                    else
                    {
                        itemBuilder.AddContent(22, TreeContext((T)treeItem.Value));
                    }
                }));
                treeBuilder.CloseComponent();
            }));
            cardBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
