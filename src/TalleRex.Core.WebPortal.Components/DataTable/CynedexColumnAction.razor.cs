using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.DataTable.Models;

namespace TalleRex.Core.WebPortal.Components.DataTable
{
    /// <summary>
    /// Column Action of <see cref="CynedexDataTable{TInput}"/> table.
    /// </summary>
    [InnerJsVersion("1.0")]
    public partial class CynedexColumnAction<TInput> : ComponentBase, IAsyncDisposable, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Set once InitJsComponent has run; stays null if the table never initialised this action,
        /// so disposal skips it.
        /// </summary>
        private IJSObjectReference? _columnActionJsComponent;

        /// <summary>
        /// Handle through which the script calls OnActionInvoke; released in Dispose and in
        /// DisposeAsync.
        /// </summary>
        private DotNetObjectReference<CynedexColumnAction<TInput>>? _netObjectReference;

        #endregion

        #region Parameters

        /// <summary>
        /// Cascading Parameter of <see cref="CynedexColumn{TInput}"/>
        /// </summary>
        [CascadingParameter]
        public CynedexColumn<TInput>? CynedexColumn { get; set; }

        /// <summary>
        /// HTML template that used as a content of the column action;
        /// </summary>
        [Parameter]
        public string? Template { get; set; }

        /// <summary>
        /// Event callback with model in JSON
        /// </summary>
        [Parameter]
        public EventCallback<string> OnAction { get; set; }

        #endregion
        #region Services

        [Inject] private IInnerJS<CynedexColumnAction<TInput>> _js { get; set; } = default!;

        #endregion Services
        #region Methods

        /// <inheritdoc />
        protected override void OnInitialized() => CynedexColumn?.AddColumnAction(this);


        /// <summary>
        /// Initialize the JavaScript component
        /// </summary>
        public async Task<IJSObjectReference> InitJsComponent()
        {
            // Each call creates a new reference without releasing a previous one, so this is
            // expected to run once per instance.
            _netObjectReference = DotNetObjectReference.Create(this);

            var parameters = new ColumnActionParameters
            {
                Template = Template
            };

            // The returned object reference is what the table receives for this action among its
            // column components.
            var newR = await _js.InnerInvokeAsync<IJSObjectReference>("init", parameters, _netObjectReference);

            _columnActionJsComponent = newR;

            return _columnActionJsComponent;
        }

        /// <summary>
        /// Invoked when Action Button is clicked
        /// </summary>
        /// <param name="model">Model in JSON format</param>
        [JSInvokable]
        public async Task OnActionInvoke(object model)
        {
            // Without a handler the click is ignored and the model is never serialized.
            if (OnAction.HasDelegate)
            {
                // The model arrives as an untyped object and is re-serialized with default
                // options, so property names and casing follow what the script sent.
                var modelJson = System.Text.Json.JsonSerializer.Serialize(model, (System.Text.Json.JsonSerializerOptions?)null);

                await OnAction.InvokeAsync(modelJson);
            }
        }

        /// <inheritdoc />
        async ValueTask IAsyncDisposable.DisposeAsync()
        {
            // The .NET reference is released here as well, since Blazor calls only DisposeAsync
            // when both interfaces are implemented.
            _netObjectReference?.Dispose();

            if (_columnActionJsComponent is not null)
            {
                await _columnActionJsComponent.DisposeAsync();
            }

            await _js.DisposeAsync();
        }

        /// <inheritdoc />
        public void Dispose() => _netObjectReference?.Dispose();

        #endregion
    }
}
