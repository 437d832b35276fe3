using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Components.GridStack
{
    /// <summary>
    /// Client side Grid Stack
    /// <docs>https://github.com/gridstack/gridstack.js</docs>
    /// </summary>
    public class GridStack : ComponentBase, IAsyncDisposable
    {

        #region Fields

        /// <summary>
        /// Each instance gets a unique element id so several grids on one page never collide when
        /// the script looks up its container. Format "N" drops the hyphens, giving "grid-" plus 32
        /// hex digits.
        /// </summary>
        private readonly string _gridId = $"grid-{Guid.NewGuid():N}";
        private DotNetObjectReference<GridStack>? _dotNetObjRef;
        private IJSObjectReference? _jsObject;
        private bool _disposed;

        #endregion

        #region Properties

        /// <summary>
        /// Handles loading core JavaScript files
        /// </summary>
        [Inject]
        public CommonJS CommonJs { get; set; } = default!;

        /// <summary>
        /// Handles calling JavaScript methods and creating JavaScript objects needed to run the grid stack's JavaScript
        /// <para>DO NOT TOUCH</para>
        /// </summary>
        [Inject]
        IInnerJS<GridStack> InnerJs { get; set; } = default!;

        /// <summary>
        /// True: Data is loaded.
        /// False: (Default)
        /// </summary>
        [Parameter]
        public bool IsDataLoaded { get; set; }

        /// <summary>
        /// JSON representation of the 12 column template.
        /// </summary>
        [Parameter]
        public string? GridTemplate12 { get; set; }

        /// <summary>
        /// JSON representation of the 24 column template.
        /// </summary>
        [Parameter]
        public string? GridTemplate24 { get; set; }

        /// <summary>
        /// JSON representation of the default 12 column template.
        /// <para>Used when the grid needs to reset</para>
        /// </summary>
        [Parameter]
        public string? DefaultGridTemplate12 { get; set; }

        /// <summary>
        /// JSON representation of the default 24 column template.
        /// <para>Used when the grid needs to reset</para>
        /// </summary>
        [Parameter]
        public string? DefaultGridTemplate24 { get; set; }

        /// <summary>
        /// Triggers when the grid stack is saved and returns a JSON represenation of the grid and the column width of the grid.
        /// </summary>
        [Parameter]
        public EventCallback<(string, int)> OnSaveGrid { get; set; }

        /// <summary>
        /// Content inside of a <i>GridStack</i>.
        /// <para>This is a required field</para>
        /// <example>
        /// <code>
        /// &lt;GridStack ...properties&gt;
        ///    &lt;GridStackItem /&gt;
        /// &lt;/GridStack&gt;
        /// </code>
        /// </example>
        /// </summary>
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        #endregion

        #region Rendering

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The wrapper row holds the grid element whose id is passed to createGridstack; the
            // children rendered inside become the grid items.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "grid-stack-row");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "id", _gridId);
            __builder.AddAttribute(4, "class", "grid-stack");
            __builder.AddContent(5, ChildContent);
            __builder.CloseElement();
            __builder.CloseElement();
        }

        #endregion

        #region Initializers
        
        /// <summary>
        /// Initializes the component and imports required CSS styles for rendering the widget grid.
        /// </summary>
        /// <docs>https://learn.microsoft.com/en-us/aspnet/core/blazor/components/lifecycle</docs>
        protected async override Task OnInitializedAsync()
        {
            // Both stylesheets are requested before the first render, so the grid markup is styled
            // by the time the script attaches.
            await CommonJs.ImportCss("_content/TalleRex.Core.WebPortal.Components/css/gridstack/gridstack.min.css");
            await CommonJs.ImportCss("_content/TalleRex.Core.WebPortal.Components/css/gridstack/gridstack-settings.css");
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Triggers after the component has finished rendering.
        /// <para>i.e. All grid stack items are ready</para>
        /// </summary>
        /// <docs>https://learn.microsoft.com/en-us/aspnet/core/blazor/components/lifecycle</docs>
        protected async override Task OnAfterRenderAsync(bool firstRender)
        {
            // The script is only created once, on the first render; later renders leave the
            // existing client grid in place.
            if (firstRender && !_disposed)
            {
                await CommonJs.ImportJs("_content/TalleRex.Core.WebPortal.Components/js/gridstack/gridstack.min.js");
                // Disposal can happen during the import await; checking again here stops a client
                // object from being created for a component that is already gone.
                if (_disposed) return;

                // All four templates go to the script in one call, so it can load the current
                // layout and also reset to the defaults without another call back to .NET.
                var gridTemplates = new { GridTemplate12, GridTemplate24, DefaultGridTemplate12, DefaultGridTemplate24 };
                // The reference lets the script call SaveGrid; it is released in DisposeAsync.
                _dotNetObjRef = DotNetObjectReference.Create(this);

                try
                {
                    var jsObject = await InnerJs.InnerInvokeAsync<IJSObjectReference>("createGridstack", _gridId, gridTemplates, _dotNetObjRef);
                    // If the component was disposed while createGridstack was running, the new
                    // client object has no owner left, so it is torn down right away instead of
                    // being stored.
                    if (_disposed)
                    {
                        await DisposeJsObject(jsObject);
                        return;
                    }
                    _jsObject = jsObject;
                }
                catch (ObjectDisposedException) when (_disposed)
                {
                    return;
                }
                catch (JSDisconnectedException)
                {
                    return;
                }
            }
            await base.OnAfterRenderAsync(firstRender);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Triggers before the grid stack is finished building and allows for settings to be applied.
        /// </summary>
        public async Task BeforeStateUpdate(object displaySettings)
        {
            // Calls made before the first render has finished creating the client object, or made
            // after disposal, are silently skipped.
            if (displaySettings != null && _jsObject is not null && !_disposed)
            {
                await _jsObject.InvokeVoidAsync("beforeStateUpdate", displaySettings);
            }
        }

        /// <summary>
        /// Triggers after the grid stack is built and allows for settings to be applied.
        /// </summary>
        public async Task StateUpdated(object displaySettings)
        {
            if (displaySettings != null && _jsObject is not null && !_disposed)
            {
                await _jsObject.InvokeVoidAsync("stateUpdated", displaySettings);
            }
        }

        #endregion

        #region JSInvokable methods

        /// <summary>
        /// Triggers when the grid stack is saved.
        /// </summary>
        [JSInvokable]
        public async Task SaveGrid(string value, int columns)
        {
            // The tuple is (layout JSON, column count), with the count matching the 12 or 24
            // column template that was saved.
            await OnSaveGrid.InvokeAsync((value, columns));
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The parameters are always updated so that a later first render passes the new values.
        /// The client side is only pushed when the object exists, and a null template leaves that
        /// column count unchanged in the script.
        /// </summary>
        public async Task UpdateJsTemplates(string? template12, string? template24)
        {
            GridTemplate12 = template12;
            GridTemplate24 = template24;

            if (_jsObject is null || _disposed)
            {
                return;
            }

            if (template12 is not null)
            {
                await _jsObject.InvokeVoidAsync("updateCurrentTemplate", 12, template12);
            }
            if (template24 is not null)
            {
                await _jsObject.InvokeVoidAsync("updateCurrentTemplate", 24, template24);
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Cleans up the object.
        /// <para><see cref="IAsyncDisposable"/></para>
        /// <para>https://learn.microsoft.com/en-us/aspnet/core/blazor/javascript-interoperability/?view=aspnetcore-9.0#dispose-javascript-object-references</para>
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            // Set first so that an in-flight OnAfterRenderAsync sees it after its await and
            // disposes what it created.
            _disposed = true;

            var jsObject = _jsObject;
            // Clearing the field before awaiting means a repeated DisposeAsync, or a concurrent
            // public call, never reaches an object that is being torn down.
            _jsObject = null;

            await DisposeJsObject(jsObject);
            _dotNetObjRef?.Dispose();
            _dotNetObjRef = null;
        }

        /// <summary>
        /// The client dispose runs before the reference is released so the script can detach its
        /// own handlers; each step is attempted even if the other one fails.
        /// </summary>
        private static async Task DisposeJsObject(IJSObjectReference? jsObject)
        {
            if (jsObject is null)
            {
                return;
            }

            try
            {
                await jsObject.InvokeVoidAsync("dispose");
            }
            catch
            {
                // Ignore disposal failures during component teardown.
            }

            try
            {
                await jsObject.DisposeAsync();
            }
            catch
            {
                // Ignore disposal failures during component teardown.
            }
        }

        #endregion Dispose

    }

    /// <summary>
    /// The <para><i>Item</i></para> of the grid stack
    /// <para>i.e. each <c>div</c> that has <i>class="grid-stack-item"</i></para>
    /// </summary>
    public class GridStackItem : ComponentBase
    {
        /// <summary>
        /// A name used to associate the item with the displayed content
        /// <para>i.e. The displayed name of the widget</para>
        /// </summary>
        [Parameter]
        public string? Id { get; set; }

        /// <summary>
        /// The width size in columns
        /// <para>Only supports values of 12 and 24 Columns</para>
        /// </summary>
        [Parameter]
        public int Width { get; set; }

        /// <summary>
        /// The height size in rows
        /// <para>Only supports even numbers</para>
        /// </summary>
        [Parameter]
        public int Height { get; set; }

        /// <summary>
        /// A minimum width size in columns
        /// <para>Only supports values of 12 and 24 Columns</para>
        /// </summary>
        [Parameter]
        public int MinWidth { get; set; }

        /// <summary>
        /// A minimum height size in rows
        /// <para>Only supports even numbers</para>
        /// </summary>
        [Parameter]
        public int MinHeight { get; set; }

        /// <summary>
        /// The X coordinate of the item within the grid.
        /// </summary>
        [Parameter]
        public int PositionX { get; set; }

        /// <summary>
        /// The Y coordinate of the item within the grid.
        /// </summary>
        [Parameter]
        public int PositionY { get; set; }

        /// <summary>
        /// Content inside of a <i>GridStackItem</i>.
        /// <para>This is a required field</para>
        /// <example>
        /// <code>
        /// &lt;GridStackItem ...properties&gt;
        ///    &lt;Content /&gt;
        /// &lt;/GridStackItem&gt;
        /// </code>
        /// </example>
        /// </summary>
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            // Items start hidden with d-none; showing them is left to the client script.
            __builder.AddAttribute(1, "class", "grid-stack-item d-none");
            // The id and gs-id use the same lowercased-first-letter form of Id, for example
            // "SalesChart" becomes "salesChart", so saved layouts and elements match by id.
            __builder.AddAttribute(2, "id", LowercaseFirstLetter(Id));
            __builder.AddAttribute(3, "gs-id", LowercaseFirstLetter(Id));
            __builder.AddAttribute(4, "gs-min-w", MinWidth);
            __builder.AddAttribute(5, "gs-min-h", MinHeight);
            __builder.AddAttribute(6, "gs-x", PositionX);
            __builder.AddAttribute(7, "gs-y", PositionY);
            __builder.AddAttribute(8, "gs-h", Height);
            __builder.AddAttribute(9, "gs-w", Width);
            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "grid-stack-item-content");
            __builder.AddContent(12, ChildContent);
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Makes the starting letter lower case
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        static string LowercaseFirstLetter(string input)
        {
            // A null or empty Id is returned unchanged, so the attributes get that value as they
            // are.
            if (!string.IsNullOrEmpty(input))
            {
                return char.ToLower(input[0], CultureInfo.InvariantCulture) + input.Substring(1);
            }
            return input;
        }
    }

}
