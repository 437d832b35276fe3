/*
 * Base for async-content components. On initialization it registers with the enclosing
 * CynedexColumn. The column later calls InitJsComponent, which creates the JS-side counterpart
 * from the spinner template, load sequence and empty-content setting, together with a .NET
 * reference for callbacks. The returned JS object is stored so the derived component can dispose
 * it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.DataTable.Models;

namespace TalleRex.Core.WebPortal.Components.DataTable;

[InnerJsVersion("1.1.0")]
public partial class CynedexAsyncContentBase<TInput> : ComponentBase
{
    protected IJSObjectReference AsyncContentJsComponent;
    protected DotNetObjectReference<CynedexAsyncContentBase<TInput>> NetObjectReference;
    [Inject] protected IInnerJS<CynedexAsyncContentBase<TInput>> Js { get; set; }
    [CascadingParameter] public CynedexColumn<TInput> CynedexColumn { get; set; }
    [Parameter] public string SpinTemplate { get; set; }
    [Parameter] public int LoadSequence { get; set; }
    [Parameter] public bool RemoveEmptyContent { get; set; } = true; 

    protected override void OnInitialized()
    {
        // Outside a column cascade the component is not registered, so no column will call
        // InitJsComponent for it.
        CynedexColumn?.AddAsyncContent(this);
    }

    public async Task<IJSObjectReference> InitJsComponent()
    {
        // The reference is passed to the JS component so that it can call this component's
        // [JSInvokable] methods.
        NetObjectReference = DotNetObjectReference.Create(this);
        var jsComponent = await Js.InnerInvokeAsync<IJSObjectReference>("init", new AsyncContentParameters
        {
            SpinTemplate = SpinTemplate,
            LoadSequence = LoadSequence,
            RemoveEmptyContent = RemoveEmptyContent
        }, NetObjectReference);
        AsyncContentJsComponent = jsComponent;
        return AsyncContentJsComponent;
    }
}
