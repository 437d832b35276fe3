/*
 * Hosts a Google reCAPTCHA widget and exposes its response token as a two-way bound Value. After
 * the first render, it fetches the public key, initializes the widget through JS interop with a
 * .NET reference for callbacks, and loads the reCAPTCHA script in the current UI language. The
 * script's callbacks set Value on success and clear it on expiry. Clearing Value from either side
 * resets the widget, and a disposal flag stops interop once the component is gone.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers;

namespace TalleRex.Core.WebPortal.Client.Pages.Auth
{
    public class Recaptcha : ComponentBase, IAsyncDisposable, IDisposable
    {
        [Inject] private IAuthController Auth { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        [Inject] private IInnerJS<Recaptcha> JS { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // This id must match the container name passed to recaptchaInit.
            __builder.AddMarkupContent(0, "<div id=\"recaptchaContainer\"></div>");
        }

        #region Javascript

        private DotNetObjectReference<Recaptcha> _dotNetObjRef;

        /// <summary>
        /// The reference is created once on first use and reused, so JS holds a single handle until
        /// Dispose releases it.
        /// </summary>
        private DotNetObjectReference<Recaptcha> DotNetObjRef =>
            _dotNetObjRef ?? (_dotNetObjRef = DotNetObjectReference.Create(this));

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!_disposed & firstRender)
            {
                string key = await Auth.GetRecaptchaPublicKey();
                // The component can be disposed while the key is being fetched, so it stops before
                // touching JS.
                if (_disposed) return;
                // render=explicit in the script URL below means the widget is set up here instead
                // of automatically by the script.
                await JS.InnerInvokeVoidAsync("recaptchaInit", DotNetObjRef, "recaptchaContainer", key);

                // A German UI culture, for example, gives "de", so the script loads with hl=de.
                string culture = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                string protocol = Navigation.Uri.StartsWith("http:") ? "http://" : "https://";
                await JS.InnerInvokeVoidAsync("loadScript",
                    $"{protocol}www.google.com/recaptcha/api.js?hl={culture}&render=explicit&onload=recaptchaOnloadCallback", true, true);
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        #endregion

        #region Params

        private string _value;

        [Parameter]
        public string Value
        {
            get => _value;
            set
            {
                // Returning early on an unchanged value keeps a re-render that passes the same
                // token from raising ValueChanged again.
                if (_value == value) return;

                _value = value;
                // The setter cannot await, so the change notification is started without waiting
                // for it.
                ValueChanged.InvokeAsync(value);

                // Only an empty or null value resets the widget, such as when a parent clears the
                // token after a submit.
                if (!_disposed && string.IsNullOrEmpty(value) && JS.IsInitialized)
                    JS.InnerInvokeVoidAsync("recaptchaReset");
            }
        }

        [Parameter] public EventCallback<string> ValueChanged { get; set; }

        #endregion

        #region Callbacks

        /// <summary>
        /// Callback on success.
        /// </summary>
        /// <param name="response">The response.</param>
        [JSInvokable]
        public async Task CallbackOnSuccess(string response)
        {
            // Assigning through the setter raises ValueChanged for the bound parent.
            Value = response;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Callback on expired.
        /// </summary>
        [JSInvokable]
        public async Task CallbackOnExpired()
        {
            // Setting null clears the token, and the setter then resets the widget.
            Value = null;
            await Task.CompletedTask;
        }

        #endregion

        #region Dispose

        private bool _disposed = false;

        public async ValueTask DisposeAsync()
        {
            // The flag is set before the asynchronous JS disposal, so pending render and setter
            // code skips interop.
            _disposed = true;
            Dispose();
            await JS.DisposeAsync();
        }

        public void Dispose()
        {
            _disposed = true;
            // DisposeAsync also calls this method, so the null-conditional call and the reset to
            // null keep a second call from disposing again.
            _dotNetObjRef?.Dispose();
            _dotNetObjRef = null;
        }

        #endregion
    }
}
