/*
 * Implements IErrorHandler by showing each exception as a toast notification through ErrorHelper
 * and the JS runtime.
 */
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;

namespace TalleRex.Core.WebPortal.Client.Services;

public class ErrorHandler : IErrorHandler
{
    private readonly IJSRuntime _js;

    public ErrorHandler(IJSRuntime js)
    {
        _js = js;
    }
    
    public async Task Handle(Exception exception)
    {
        await ErrorHelper.ToastError(_js, exception);
    }
}
