using AngleSharp;
using AngleSharp.Dom;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.DataTable.Models;

namespace TalleRex.Core.WebPortal.Components.DataTable
{
    /// <summary>
    /// Column Template of <see cref="CynedexDataTable{TInput}"/> table.
    /// </summary>
    [InnerJsVersion("1.0.1")]
    public partial class CynedexColumnTemplate<TInput> : ComponentBase, IAsyncDisposable, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Remains null until the parent table initialises its columns after first render.
        /// </summary>
        private IJSObjectReference? _columnTemplateJsComponent;

        private DotNetObjectReference<CynedexColumnTemplate<TInput>>? _netObjectReference;

        #endregion

        #region Parameters

        /// <summary>
        /// Cascading Parameter of <see cref="CynedexColumn{TInput}"/>
        /// </summary>
        [CascadingParameter]
        public CynedexColumn<TInput>? CynedexColumn { get; set; }

        /// <summary>
        /// Blazor Template with HTML that used as a content of the column;
        /// </summary>
        [Parameter]
        public RenderFragment<TInput>? ChildContent { get; set; }

        /// <summary>
        /// Blazor Template with HTML that used as a content of the column;
        /// </summary>
        [Parameter]
        public string Template { get; set; } = default!;

        /// <summary>
        /// Template of a Blazor Component.
        /// </summary>
        [Parameter]
        public Type? TemplateComponentType { get; set; }

        /// <summary>
        /// Template HTML that will be shown during async content loading.
        /// </summary>
        [Parameter]
        public string? SpinTemplate { get; set; }

        /// <summary>
        /// Sequence in which async content will be loaded,
        /// using the specified sequence number.
        /// The smaller the number the earlier the content of the column is loaded.
        /// </summary>
        [Parameter]
        public int LoadSequence { get; set; }

        #endregion
        #region Services

        [Inject] private HttpClient Http { get; set; } = default!;

        [Inject] private IInnerJS<CynedexColumnTemplate<TInput>> Js { get; set; } = default!;

        #endregion Services
        #region Methods

        /// <inheritdoc />
        protected override void OnInitialized() => CynedexColumn?.AddColumnTemplate(this);

        #region Public Methods

        /// <summary>
        /// Initialize the JavaScript component
        /// </summary>
        public async Task<IJSObjectReference> InitJsComponent()
        {
            // Passed to the script so it can call GetAsyncContentInvoke for each cell that needs
            // content.
            _netObjectReference = DotNetObjectReference.Create(this);

            // Single quotes in the template are backslash-escaped before being sent, e.g. "it's"
            // becomes "it\'s"; SpinTemplate is sent unchanged.
            var parameters = new ColumnTemplateParameters
            {
                Template = Template?.Replace("'", "\\'"),
                SpinTemplate = SpinTemplate,
                LoadSequence = LoadSequence
            };

            var newR = await Js.InnerInvokeAsync<IJSObjectReference>("init", parameters, _netObjectReference);

            _columnTemplateJsComponent = newR;

            return _columnTemplateJsComponent;
        }

        /// <summary>
        /// Invoked to get async element content of the current column template.
        /// </summary>
        /// <param name="model">Model in JSON format.</param>
        /// <param name="element">Element Reference with html element ids and index ids.</param>
        [JSInvokable]
        public async Task<AsyncContentResult> GetAsyncContentInvoke(TInput model, AsyncContentElementReference element)
        {
            // Any failure is returned as the cell content instead of being thrown, so one bad row
            // does not break loading of the others.
            try
            {
                var result = new ContentRenderService<TInput>(Http);

                // ChildContent must be set for async content; if it is null the resulting
                // exception message becomes the cell text.
                var renderFragment = ChildContent!.Invoke(model);

                var content = await result.GetAsyncContentResult(model, renderFragment);

                // The element reference is echoed back so the script can place the content into
                // the matching cell.
                return new AsyncContentResult
                {
                    Content = content,
                    Element = element
                };
            }
            catch (Exception ex)
            {
                return new AsyncContentResult
                {
                    Content = ex.Message,
                    Element = element
                };
            }
        }

        /// <inheritdoc />
        async ValueTask IAsyncDisposable.DisposeAsync()
        {
            if (_columnTemplateJsComponent is not null)
            {
                await _columnTemplateJsComponent.DisposeAsync();
            }

            await Js.DisposeAsync();

            _netObjectReference?.Dispose();
        }

        /// <inheritdoc />
        public void Dispose() => _netObjectReference?.Dispose();

        #endregion

        #endregion
    }
}
