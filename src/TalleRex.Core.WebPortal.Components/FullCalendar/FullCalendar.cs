using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FullCalendar;

namespace TalleRex.Core.WebPortal.Components.FullCalendar;

public partial class FullCalendar : IDisposable, IAsyncDisposable
{
    #region Parameters

    private ElementReference? _container;

    /// <summary>
    /// Function to return all events for displaying between start and end. Events must not be null.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public Func<DateTime, DateTime, Task<FullCalendarEvent[]>> Events { get; set; }

    [Parameter] public DateTime? InitialDate { get; set; }

    #endregion

    #region Privates

    private IJSObjectReference?                _jsObject;
    private DotNetObjectReference<FullCalendar> _dotNetObjRef;
    private bool _disposed;

    [Inject]
    private CommonJS CommonJs { get; set; } = null!;

    [Inject]
    private IInnerJS<FullCalendar> JS { get; set; } = null!;

    #endregion

    #region Overrides

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Uses the non-short-circuit &, but both operands are plain bools, so the result is the
        // same as with &&.
        if (!_disposed & firstRender)
        {
            await CommonJs.ImportJs("./_content/TalleRex.Core.WebPortal.Components/js/fullcalendar-6.1.8/dist/index.global.js", "FullCalendar");

            _dotNetObjRef = DotNetObjectReference.Create(this);
            // The initial date is sent as an invariant yyyy-MM-dd string, for example 2024-03-05,
            // or null, which leaves the choice of start date to the script.
            _jsObject     = await JS.InnerInvokeAsync<IJSObjectReference>("initFullCalendar", _container, _dotNetObjRef, InitialDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }
    }

    #endregion

    /// <summary>
    /// Gets full calendar events
    /// <para>Called by js inner class</para>
    /// </summary>
    /// <param name="start">Start date of time span to fetch events for</param>
    /// <param name="end">End date of time span to fetch events for</param>
    /// <returns>Events that are a subset of passed time span</returns>
    [JSInvokable]
    public async Task<object> GetEvents(DateTime start, DateTime end)
    {
        // Events is awaited unchecked, so a null delegate or a null array throws here.
        var events = await Events(start, end);
        return events.Select(x => new
        {
            x.Start,
            x.End,
            x.Title,
            ClassName = x.ClassName?.Split(' '),
            x.AllDay,
            x.Url,
            x.EventOrder
        }).ToArray();
    }

    public async Task Refresh()
    {
        if (!_disposed && _jsObject != null)
        {
            // A refresh is skipped until initialization has stored the client object.
            await _jsObject.InvokeVoidAsync("refresh");
        }
    }

    public void Dispose()
    {
        _disposed = true;
        _dotNetObjRef?.Dispose();
        _dotNetObjRef = null;
    }

    public async ValueTask DisposeAsync()
    {
        _disposed = true;

        try
        {
            if (_jsObject != null)
            {
                await _jsObject.InvokeVoidAsync("destroy");
                await _jsObject.DisposeAsync();
            }
        }
        catch (JSDisconnectedException)
        {
        }

        // The inner JS helper is disposed before the object reference, and Dispose then finishes
        // the synchronous part.
        try
        {
            await JS.DisposeAsync();
        }
        catch (JSDisconnectedException)
        {
        }
        Dispose();
    }
}
