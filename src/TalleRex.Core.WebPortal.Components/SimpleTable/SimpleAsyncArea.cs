/*
 * Renders a spinner until an asynchronous result arrives, then renders ChildContent with that
 * result, or renders nothing once hidden. OnInitialized registers the area with the cascaded row,
 * and OnInitializedAsync calls Reset, which cancels any earlier load, clears state and starts
 * Init. Init first tries to await the task already started by the area at the same index in the
 * row's Parent; otherwise it waits on a shared semaphore and calls Data or the row's GetAsyncData.
 * After a load, HideEmptyAreas can hide this area and every area at the same index across the
 * table's rows. The token source is replaced on every Reset, so results from a superseded load are
 * discarded.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace TalleRex.Core.WebPortal.Components.SimpleTable
{

    public class SimpleAsyncArea<TResult> : ComponentBase, IDisposable, ISimpleAsyncArea
    {
        /// <summary>
        /// Last loaded result; it is only rendered once _initialized is true.
        /// </summary>
        private TResult _data;
        private bool _initialized;
        /// <summary>
        /// Static in a generic class, so one semaphore is shared by all instances of the same
        /// closed SimpleAsyncArea&lt;TResult&gt;; it allows six loads at a time when
        /// LimitConcurrency is set.
        /// </summary>
        private static SemaphoreSlim _semaphore = new SemaphoreSlim(6, 6);
        /// <summary>
        /// Kept so that areas in child rows at the same index can await this load through GetTask
        /// instead of starting their own.
        /// </summary>
        private Task<TResult> _task;
        private bool _isHidden = false;
        /// <summary>
        /// Replaced by each Reset; loads compare their captured token against it to learn that they
        /// were superseded or disposed.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // A hidden area renders nothing, not even the spinner.
            if (!_isHidden)
            {
                if (!_initialized)
                {
                    __builder.OpenComponent<Spinner>(0);
                    __builder.AddComponentParameter(1, "Class", SpinnerClass);
                    __builder.CloseComponent();
                }
                else
                {
                    __builder.AddContent(2, ChildContent?.Invoke(_data));
                }
            }
        }

        [CascadingParameter]
        internal ISimpleTable Table { get; set; }

        [CascadingParameter]
        internal ISimpleRow Row { get; set; }

        [Parameter]
        public RenderFragment<TResult> ChildContent { get; set; }

        [Parameter]
        public Func<CancellationToken, Task<TResult>> Data { get; set; }

        /// <summary>
        /// Predicate on a non-null loaded result; true makes the area eligible for hiding.
        /// </summary>
        [Parameter]
        public Func<TResult, bool> HideWhenAll { get; set; }

        [Parameter]
        public string SpinnerClass { get; set; } = null;

        /// <summary>
        /// When false, the semaphore is skipped on both wait and release.
        /// </summary>
        [Parameter]
        public bool LimitConcurrency { get; set; } = true;

#pragma warning disable S1006

        /// <summary>
        /// Runs fire-and-forget: exceptions are written to standard error and swallowed, and
        /// cancellation ends the method quietly.
        /// </summary>
        private async void Init()
        {
            if (Row?.Parent != null)
            {
                int? index = Row.GetAsyncAreaIndex(this);
                if (index != null)
                {
                    // The as cast yields null when the parent area has not started a load or its
                    // result type differs, and control then falls through to a fresh load.
                    var task = Row.Parent.GetAsyncArea(index.Value)?.GetTask<TResult>();
                    if (task != null)
                    {
                        // Captured before the await, so a Reset or Dispose during the await
                        // cancels this captured token even though the parent's task itself is not
                        // tied to it.
                        var reuseToken = _cancellationTokenSource.Token;
                        TResult result;
                        try
                        {
                            result = await task;
                        }
                        catch (OperationCanceledException)
                        {
                            return;
                        }
                        catch (Exception ex)
                        {
                            Console.Error.WriteLine(ex);
                            return;
                        }
                        if (reuseToken.IsCancellationRequested)
                        {
                            return;
                        }
                        _data = result;
                        _initialized = true;
                        // This reuse path hides only this area and does no column-wide check, and
                        // it never touches the semaphore because no new load is started.
                        if (HideWhenAll != null)
                        {
                            if (_data != null)
                            {
                                var hide = HideWhenAll(_data);
                                if (hide)
                                {
                                    if (Row?.Parent != null)
                                    {
                                        _isHidden = true;
                                    }
                                }
                            }
                        }
                        StateHasChanged();
                        return;
                    }
                }
            }
            // Captured once so that the wait, the load and the later checks all refer to this
            // attempt only.
            var cancellationToken = _cancellationTokenSource.Token;
            if (LimitConcurrency)
            {
                try
                {
                    // A cancelled wait returns before the try/finally below, so no slot is
                    // released that was never taken.
                    await _semaphore.WaitAsync(cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    return;
                }
            }
            try
            {
                // Data takes precedence over Row.GetAsyncData; if neither is available, task stays
                // null and the area becomes initialized with the default value.
                Task<TResult> task = null;
                if (Data != null)
                {
                    task = Data(cancellationToken);
                }
                else if (Row != null)
                {
                    task = Row.GetAsyncData<TResult>(cancellationToken);
                }
                if (task != null)
                {
#pragma warning disable S4462
                    // Stored before awaiting, so child areas can share the task while it is still
                    // running.
                    _task = task;
                    var result = await task;
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        _data = result;
                    }
#pragma warning restore S4462
                }
                // A superseded load leaves _initialized as Reset set it and triggers no render.
                if (!cancellationToken.IsCancellationRequested)
                {
                    _initialized = true;
#pragma warning disable S4462
                    HideEmptyAreas();
#pragma warning restore S4462
                    StateHasChanged();
                }


            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
            finally
            {
                if (LimitConcurrency)
                {
                    _semaphore.Release();
                }
            }
        }
#pragma warning restore S1006

        /// <summary>
        /// Example: with three rows and this area at index 2, the column is hidden only if all
        /// three row areas at index 2 have loaded non-null data that HideWhenAll accepts; if one is
        /// still loading, nothing is hidden by this call, and that area repeats the check when its
        /// own load finishes.
        /// </summary>
        private void HideEmptyAreas()
        {
            if (HideWhenAll != null)
            {
                if (_data != null)
                {
                    var hide = HideWhenAll(_data);
                    if (hide)
                    {
                        if (Row?.Parent != null)
                        {
                            _isHidden = true;
                            StateHasChanged();
                        }

                        // Null when there is no row or this area is not registered with it.
                        var index = Row?.GetAsyncAreaIndex(this);
                        if (index != null)
                        {
                            var rowAreas = new List<SimpleAsyncArea<TResult>>();
                            var hideRow = true;
                            // With no table the sequence is empty, hideRow stays true but rowAreas
                            // is empty, so nothing is hidden.
                            foreach (var row in Table?.Rows ?? Enumerable.Empty<ISimpleRow>())
                            {
                                // An area with a different TResult casts to null and keeps the
                                // column visible.
                                var rowArea = row.GetAsyncArea(index.Value) as SimpleAsyncArea<TResult>;
                                if (rowArea == null
                                    || !rowArea._initialized
                                    || rowArea._data == null
                                    || !HideWhenAll(rowArea._data))
                                {
                                    hideRow = false;
                                    break;
                                }
                                else
                                {
                                    rowAreas.Add(rowArea);
                                }
                            }
                            if (hideRow)
                            {
                                foreach (var rowArea in rowAreas)
                                {
                                    rowArea._isHidden = true;
                                    rowArea.StateHasChanged();
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// OnInitialized runs before this, so the area is already registered with its row when the
        /// load starts.
        /// </summary>
        protected override Task OnInitializedAsync()
        {
            (this as ISimpleAsyncArea).Reset();
            return base.OnInitializedAsync();
        }

        protected override void OnInitialized()
        {
            Row?.AddAsyncArea(this);
        }

        /// <summary>
        /// Cancelling lets any pending Init see the cancellation and skip its state update and
        /// render.
        /// </summary>
        public void Dispose()
        {
            IsDisposed = true;
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
            Row?.RemoveAsyncArea(this);
            Row = null;
            Table = null;
        }

        /// <summary>
        /// The new source is installed before the old one is cancelled, so the Init started below
        /// captures a live token while the earlier load sees cancellation.
        /// </summary>
        void ISimpleAsyncArea.Reset()
        {
            var prev = _cancellationTokenSource;
            _cancellationTokenSource = new CancellationTokenSource();
            prev.Cancel();
            prev.Dispose();
            _isHidden = false;
            _data = default;
            _initialized = false;
            // Renders the spinner again while the new load runs.
            StateHasChanged();
            Init();
        }

        Task<T> ISimpleAsyncArea.GetTask<T>()
        {
            return _task as Task<T>;
        }

        public bool IsDisposed { get; private set; }

    }

}
