using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Components
{
    /// <summary>
    /// define a JSRuntime that exposes a special InvokeInternalVoidAsync and InvokeInternalAsync method
    /// </summary>
    public interface IInnerJS<T> : IJSRuntime, IAsyncDisposable, IDisposingEvent
    {
        /// <summary>
        /// Internal calls that run alongside the normal IJSRuntime methods.
        /// </summary>
        Task InnerInvokeVoidAsync(string identifier, params object[] args);
        Task<TValue> InnerInvokeAsync<TValue>(string identifier, params object[] args);
        /// <summary>
        /// Reports whether the runtime is ready for internal calls.
        /// </summary>
        bool IsInitialized { get; }
    }

    public interface IDisposingEvent
    {
        /// <summary>
        /// Raised so that holders can drop the runtime before it is disposed.
        /// </summary>
        event EventHandler<EventArgs> Disposing;
    }
}
