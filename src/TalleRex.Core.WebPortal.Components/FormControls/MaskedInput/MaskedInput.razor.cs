/*
 * Attaches a client-side input mask to a string input. After each render it loads the Inputmask
 * script and calls the JS "mask" function with the element, mask, regex flag, alias text and a
 * .NET reference. JS then calls OnChange to push edited text into CurrentValue.
 */
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Components.FormControls.MaskedInput
{
    public partial class MaskedInput : InputComponentBase<string>, IAsyncDisposable, IDisposable
    {
        [Inject]
        private CommonJS CommonJs { get; set; } = null!;

        [Inject]
        private IInnerJS<MaskedInput> Js { get; set; } = null!;

        [Parameter]
        public bool IsRegEx { get; set; } = false;

        [Parameter]
        public string? Mask { get; set; }

        [Parameter]
        public MaskedInputAlias? Alias { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        private ElementReference _maskedInput;
        private DotNetObjectReference<MaskedInput>? _dotNetObjectReference;

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // ??= creates the reference only once, so every later render hands the same object to
            // JS and disposal has a single reference to release.
            _dotNetObjectReference ??= DotNetObjectReference.Create(this);

            await base.OnAfterRenderAsync(firstRender);

            await CommonJs.ImportJs(
                "./_content/TalleRex.Core.WebPortal.Components/js/inputmask/inputmask.bundle.js"
                , "Inputmask");

            // This runs after every render, not only the first, so a changed Mask, IsRegEx or
            // Alias reaches the JS mask on the next render; a null Alias is sent as null.
            await Js.InnerInvokeVoidAsync(
                "mask"
                , _maskedInput
                , Mask
                , IsRegEx
                , Alias.HasValue ? Alias.Value.GetText() : null
                , _dotNetObjectReference);
        }

        /// <summary>
        /// Internal method called by JS when the value changes in the inputmask.js
        /// </summary>
        [JSInvokable]
        public void OnChange(string value)
        {
            this.CurrentValue = value;
        }

        #region Disposal

        /// <summary>
        /// JS module disposal and the .NET reference release both happen in DisposeAsync, since
        /// only the async dispose runs when both interfaces are implemented.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await Js.DisposeAsync();
            _dotNetObjectReference?.Dispose();
        }
        
        public void Dispose()
        {
            _dotNetObjectReference?.Dispose();
        }

        #endregion
    }
}
