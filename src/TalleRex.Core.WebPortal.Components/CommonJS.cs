/*
 * Exposes the browser helpers of one shared JavaScript module to C# callers, each method
 * forwarding its arguments by export name through the inherited InnerInvokeVoidAsync or
 * InnerInvokeAsync. The module is imported on the first call and reused after that, so no setup
 * call is needed first. Once the instance is disposed, every method does nothing, and the methods
 * that return a value yield default.
 */
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Components;

/// <summary>
/// Passing CommonJS as the type argument makes the base build the module path from this class's
/// name and assembly, using its js/_compiled/{0}.js path format.
/// </summary>
public class CommonJS(IJSRuntime js) : InnerJS<CommonJS>(js)
{
    public async Task Focus(string elementId)
    {
        await InnerInvokeVoidAsync("focusElement", elementId);
    }

    /// <summary>
    /// block and inline default to "nearest" and are passed to the script unchanged.
    /// </summary>
    public async Task ScrollIntoView(ElementReference element, string block = "nearest", string inline = "nearest")
    {
        await InnerInvokeVoidAsync("scrollElementIntoView", element, block, inline);
    }

    /// <summary>
    /// A null element is passed on to clickElement as null.
    /// </summary>
    public async Task Click(ElementReference? element)
    {
        await InnerInvokeVoidAsync("clickElement", element);
    }

    public async Task SaveAs(string filename, byte[] data)
    {
        await InnerInvokeVoidAsync("saveAsFile", filename, data);
    }

    public async Task SaveByLink(string filename, string link)
    {
        await InnerInvokeVoidAsync("saveFileByLink", filename, link);
    }

    /// <summary>
    /// Encodes the text as UTF-8 without a byte order mark and hands it to the byte-array overload,
    /// so both overloads reach the same saveAsFile export.
    /// </summary>
    public async Task SaveAs(string filename, string text)
    {
        byte[] data = Encoding.UTF8.GetBytes(text);
        await SaveAs(filename, data);
    }

    /// <summary>
    /// waitFor is optional and is sent as null when it is left out.
    /// </summary>
    public async Task ImportJs(string relativePath, string? waitFor = null)
    {
        await InnerInvokeVoidAsync("importJs", relativePath, waitFor);
    }

    public async Task ImportCss(string relativePath)
    {
        await InnerInvokeVoidAsync("importCss", relativePath);
    }

    /// <summary>
    /// After disposal the base returns default, so this yields null instead of a cookie string.
    /// </summary>
    public async Task<string> GetCookie(string cookieName)
    {
        return await InnerInvokeAsync<string>("getCookie", cookieName);
    }

    public async Task NavigateBack()
    {
        await InnerInvokeVoidAsync("navigateBack");
    }

    public async Task DeleteCookie(string cookieName)
    {
        await InnerInvokeVoidAsync("deleteCookie", cookieName);
    }

    public async Task FixedNavigation(bool isFixed = true)
    {
        await InnerInvokeVoidAsync("fixedNavigation", isFixed);
    }

    /// <summary>
    /// Returns 0 once disposed, which looks the same as a page scrolled to the top.
    /// </summary>
    public async Task<int> GetScrollPosition()
    {
        return await InnerInvokeAsync<int>("getScrollPosition");
    }

    public async Task SetScrollPosition(int top)
    {
        await InnerInvokeVoidAsync("setScrollPosition", top);
    }

    public async Task DomReadyMisc()
    {
        await InnerInvokeVoidAsync("domReadyMisc");
    }

    public async Task ScrollIntoViewFirstValidationError(bool isShowToast)
    {
        await InnerInvokeVoidAsync("scrollIntoViewFirstValidationError", isShowToast);
    }

    /// <summary>
    /// The returned IJSObjectReference is IAsyncDisposable and is held by the caller; after this
    /// object is disposed, null comes back instead.
    /// </summary>
    public async Task<IJSObjectReference> InitMenuClickOutside(ElementReference element, bool isMenuPositionFixed = false, object? dotNetRef = null)
    {
        return await InnerInvokeAsync<IJSObjectReference>("initMenuClickOutside", element, isMenuPositionFixed, dotNetRef);
    }

    public async Task<IJSObjectReference> initMenuHideWhenScroll(ElementReference element)
    {
        return await InnerInvokeAsync<IJSObjectReference>("initMenuHideWhenScroll", element);
    }

    public async Task<string> GetTimezone()
    {
        return await InnerInvokeAsync<string>("getTimezone");
    }
    
    public async Task<string> GetBodyClassName()
    {
        return await InnerInvokeAsync<string>("getBodyClassName");
    }

    public async Task<double> GetSpaceBelow(ElementReference element)
    {
        return await InnerInvokeAsync<double>("getSpaceBelow", element);
    }

    public async Task<double> GetSpaceRight(ElementReference element)
    {
        return await InnerInvokeAsync<double>("getSpaceRight", element);
    }

    public async Task AdjustDropdownPopupPosition(ElementReference element)
    {
        await InnerInvokeVoidAsync("adjustDropdownPopupPosition", element);
    }

    public async Task AdjustDropdownSelectorTags(ElementReference element)
    {
        await InnerInvokeVoidAsync("adjustDropdownSelectorTags", element);
    }

    public async Task<IJSObjectReference> InstallBootstrapDropdownAutoFlip(ElementReference menu)
    {
        return await InnerInvokeAsync<IJSObjectReference>("installBootstrapDropdownAutoFlip", menu);
    }

    public async Task<IJSObjectReference> InstallSelect2AutoFlip(ElementReference selectEl)
    {
        return await InnerInvokeAsync<IJSObjectReference>("installSelect2AutoFlip", selectEl);
    }
}
