using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Components.LocationViewer
{
    /// <summary>
    /// Azure Maps location viewer component
    /// </summary>
    public partial class GeoLocationViewer : ComponentBase, IAsyncDisposable
    {
        #region Fields

        /// <summary>
        /// Backoff before each automatic retry, indexed by attempt number: attempt 1 waits 500 ms,
        /// attempt 2 waits 1000 ms, and any later attempt is clamped to the last entry, 2000 ms.
        /// </summary>
        private static readonly int[] RetryDelaysMs = { 500, 1000, 2000 };
        /// <summary>
        /// With the count reaching this on the third failure, automatic retries stop and the error
        /// view with the manual retry button is shown.
        /// </summary>
        private const int MaxInitAttempts = 3;
        private DotNetObjectReference<GeoLocationViewer>? _dotNetObjRef;
        private bool _isDisposed;
        private bool _hasInitError;
        private string? _initErrorMessage;
        private bool _isReady;
        /// <summary>
        /// Guards against a second render starting a parallel init while the script import or JS
        /// init call is still awaiting.
        /// </summary>
        private bool _initInProgress;
        private int _attemptCount;

        #endregion


        #region Dependency Injection

        [Inject]
        private IInnerJS<GeoLocationViewer> GeoLocationViewerJs { [return: NotNull] get; set; } = default!;

        [Inject] private CommonJS CommonJs { get; set; } = default!;

        [Inject] private IMapTokenProvider MapTokenProvider { get; set; } = default!;

        #endregion


        #region Parameters

        [Parameter] public int? Zoom { get; set; } = null;

        [Parameter] public LocationPoint[]? Points { get; set; } = null;

        [Parameter] public bool IsAutoResize { get; set; }

        [Parameter] public EventCallback<string> MapOnClick { get; set; }

        [Parameter] public bool GroupMarkers { get; set; } = false;

        [CascadingParameter] public ViewMode? ViewMode { get; set; }

        #endregion


        #region Properties

        private ElementReference? Element { get; set; }

        /// <summary>
        /// Created lazily once and reused for every JS call, so JS always holds the same reference;
        /// it is released only in DisposeAsync.
        /// </summary>
        private DotNetObjectReference<GeoLocationViewer> DotNetObjRef => _dotNetObjRef ??= DotNetObjectReference.Create(this);

        #endregion

        #region Event Handlers

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            // Renders keep firing while the map loads; init runs only when nothing is running,
            // nothing succeeded and no final error is showing. After RetryAsync clears these
            // flags, the next render starts a fresh init.
            if (_isDisposed || _hasInitError || _initInProgress || _isReady)
            {
                return;
            }

            await InvokeInitAsync();
        }


        /// <summary>
        /// Execute JS side initialization of the map, passing the dark-mode flag along.
        /// </summary>
        private async Task InvokeInitAsync()
        {
            if (_isDisposed) return;

            _initInProgress = true;
            try
            {
                // A missing cascading ViewMode counts as light mode.
                var darkMode = ViewMode?.Skin == ViewModeSkin.Dark;
                await CommonJs.ImportJs("./_content/TalleRex.Core.WebPortal.Components/js/atlas/atlas.min.js", "atlas.Map").ConfigureAwait(true);
                // The zoom falls back to 10 when none is given. JS reports the outcome later
                // through OnMapInitSuccess or OnMapInitError, so returning from this call does not
                // mean the map is ready.
                await GeoLocationViewerJs.InnerInvokeVoidAsync("initAzureAtlas", Element, Points, Zoom ?? 10, IsAutoResize, DotNetObjRef, darkMode, GroupMarkers);
            }
            catch (ObjectDisposedException)
            {
                // Component tore down mid-init — JS may still try callbacks afterwards, suppress.
                _isDisposed = true;
            }
            catch (JSDisconnectedException)
            {
                // Browser disconnected; component is going away too. Suppress.
                _isDisposed = true;
            }
            catch (JSException ex)
            {
                // The guard stays set through the retry path, so renders during the backoff delay
                // do not start a parallel init; it is cleared on success or on a final error.
                await HandleInitError(ex.Message, isFatal: false).ConfigureAwait(true);
            }
            catch (Exception)
            {
                _initInProgress = false;
                throw;
            }
        }


        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            await CommonJs.ImportCss("./_content/TalleRex.Core.WebPortal.Components/css/atlas/atlas.min.css").ConfigureAwait(true);
        }


        /// <summary>
        /// refresh map handle
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public async Task UpdateItems(LocationPoint[]? items)
        {
            if (_isDisposed || _hasInitError || !_isReady) return;

            await GeoLocationViewerJs.InnerInvokeVoidAsync("updateItems", Element, items);
        }

        /// <summary>
        /// Called from JS to request a fresh Azure Maps access token.
        /// Returns the token, or null on fetch failure after flagging a fatal init error.
        /// </summary>
        [JSInvokable]
        public async Task<string?> GetMapToken()
        {
            // Called from JS whenever the map needs a token, including after init; a failure here
            // is always treated as fatal, with no automatic retry.
            var result = await MapTokenProvider.GetTokenAsync().ConfigureAwait(true);
            if (result.IsAvailable)
            {
                return result.Token;
            }

            await HandleInitError(result.Error ?? "Azure Maps did not return an access token.", isFatal: true).ConfigureAwait(true);
            return null;
        }

        /// <summary>
        /// map handle
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [JSInvokable]
        public async Task MapOnClickEvent(string obj)
        {
            if (MapOnClick.HasDelegate)
            {
                await MapOnClick.InvokeAsync(obj);
            }
        }

        /// <summary>
        /// JS-side signal: atlas.Map is fully loaded (`ready` event fired). Flip the view state.
        /// </summary>
        [JSInvokable]
        public Task OnMapInitSuccess()
        {
            // JS may signal ready more than once; only the first signal resets the attempt count
            // and triggers a re-render.
            if (_isDisposed || _isReady) return Task.CompletedTask;

            _isReady = true;
            _initInProgress = false;
            _attemptCount = 0;
            return InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// JS-side signal: map initialization failed. Try a retry; flip to final
        /// error after MaxInitAttempts or when JS flags the error fatal.
        /// </summary>
        [JSInvokable]
        public Task OnMapInitError(string errorMessage, bool isFatal)
        {
            return HandleInitError(errorMessage, isFatal);
        }

        private async Task HandleInitError(string? message, bool isFatal)
        {
            // Ignores late errors once the component is gone, a final error is already shown, or
            // the map has loaded.
            if (_isDisposed || _hasInitError || _isReady) return;

            _attemptCount++;
            _initErrorMessage = message;

            if (isFatal || _attemptCount >= MaxInitAttempts)
            {
                _hasInitError = true;
                _initInProgress = false;
                // The broken map instance is torn down before the error view replaces the map
                // element.
                await SafeDisposeMapAsync().ConfigureAwait(true);
                await InvokeAsync(StateHasChanged).ConfigureAwait(true);
                return;
            }

            // Non-fatal — clean up the broken Map instance and retry after a backoff delay.
            await SafeDisposeMapAsync().ConfigureAwait(true);
            // The attempt count is at least 1 here, so the index is never negative.
            var delay = RetryDelaysMs[Math.Min(_attemptCount - 1, RetryDelaysMs.Length - 1)];
            await Task.Delay(delay).ConfigureAwait(true);

            // The component may have been disposed during the delay.
            if (_isDisposed) return;
            await InvokeInitAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// User-driven retry triggered by the inline "Try again" button after final error.
        /// </summary>
        public async Task RetryAsync()
        {
            if (_isDisposed) return;

            // Clearing the flags and re-rendering brings back the map element, and
            // OnAfterRenderAsync then starts a new init with a full retry budget.
            await SafeDisposeMapAsync().ConfigureAwait(true);
            _hasInitError = false;
            _initErrorMessage = null;
            _isReady = false;
            _initInProgress = false;
            _attemptCount = 0;
            await InvokeAsync(StateHasChanged);
        }

        private async Task SafeDisposeMapAsync()
        {
            try
            {
                await GeoLocationViewerJs.InnerInvokeVoidAsync("disposeMap", Element).ConfigureAwait(true);
            }
            catch (JSDisconnectedException) { }
            catch (ObjectDisposedException) { }
            catch (JSException) { /* JS-side dispose can throw on uninitialized map */ }
        }

        public async ValueTask DisposeAsync()
        {
            // Set first so any pending retry delay or late JS callback bails out instead of
            // touching a torn-down map.
            _isDisposed = true;

            try
            {
                await GeoLocationViewerJs.InnerInvokeVoidAsync("disposeMap", Element);
            }
            catch (JSDisconnectedException)
            {
                // This can happen if the user navigates away from the page, causing the JS object to be disposed.
            }
            catch (ObjectDisposedException)
            {
                // This can happen if multiple components are using the same JS object and one of them is disposed, causing the JS object to be disposed.
            }
            catch (JSException)
            {
                // JS-side dispose can throw on an uninitialized map.
            }

            // Runs even when disposeMap threw one of the caught exceptions, so the JS module and
            // the .NET reference are always released.
            await GeoLocationViewerJs.DisposeAsync();
            _dotNetObjRef?.Dispose();
        }

        #endregion
    }
}
