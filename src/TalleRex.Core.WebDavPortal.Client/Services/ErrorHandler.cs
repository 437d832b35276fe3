/*
 * Implements IErrorHandler by showing each exception it receives as a toast through ErrorHelper
 * and the injected JS runtime.
 */
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;

namespace TalleRex.Core.WebDavPortal.Client.Services
{
    public class ErrorHandler : IErrorHandler
    {
        private readonly IJSRuntime _js;

        public ErrorHandler(IJSRuntime js)
        {
            this._js = js;
        }

        public async Task Handle(Exception exception)
        {
            await ErrorHelper.ToastError(_js, exception);
        }
    }
}
