/*
 * Wraps a row's child content in a CascadingValue of the row itself, so cells inside it can reach
 * the row, its data and its actions. On initialization the row registers with the cascading table
 * and turns the table's AsyncRows into one loader per result type. GetAsyncData starts each loader
 * once and caches its task. Async areas are kept in registration order so they can be found by
 * index, and Reset drops the cached tasks and resets every area.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Components.SimpleTable
{
    public class SimpleRow<TData> : ComponentBase, IDisposable, ISimpleRow
    {
        private RowDataActions<TData> _rowActions;
        private Dictionary<Type, Func<CancellationToken, Task>> _asyncDataFunc;
        private ConcurrentDictionary<Type, Task> _asyncDataTask;
        private List<ISimpleAsyncArea> _asyncAreas;

        [Parameter]
        public TData Data { get; set; } = default!;
        [Parameter]
        public RenderFragment<TData>? ChildContent { get; set; }

        [CascadingParameter] public SimpleTable<TData>? Table { get; set; }
        [CascadingParameter] public ISimpleRow? Parent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SimpleRow<TData>>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(3, ChildContent?.Invoke(Data));
            }));
            builder.CloseComponent();
        }

        public void Dispose()
        {
            Table?.RemoveRow(this);
            Table = null;
        }

        /// <summary>
        /// Built on the first call and reused afterwards; each table action is wrapped in a
        /// parameterless delegate that passes this row's Data when invoked.
        /// </summary>
        internal RowDataActions<TData> GetDataActions()
        {
            return _rowActions ??= new RowDataActions<TData>()
            {
                Data = this.Data,
                Act = Table.RowActions?.ToDictionary(item => item.Key, item => new Action(() => item.Value(Data))),
                ActAsync = Table.RowActionsAsync?.ToDictionary(item => item.Key, item => new Func<Task>(() => item.Value(Data))),
            };
        }

        protected override void OnInitialized()
        {
            Table?.AddRow(this);

            // Keys each loader by its ResultType, so two AsyncRows with the same ResultType make
            // ToDictionary throw.
            _asyncDataFunc = Table.AsyncRows?.ToDictionary(item => item.ResultType, item => new Func<CancellationToken, Task>((token) => item.Invoke(Data, token)));

            if (_asyncDataFunc != null)
                _asyncDataTask = new ConcurrentDictionary<Type, Task>();

            base.OnInitialized();
        }
        public Task<T> GetAsyncData<T>(CancellationToken cancellationToken)
        {
            // GetOrAdd stores the first task for T, so later calls share it and their cancellation
            // tokens are not used; the cast succeeds only if that task is a Task<T>.
            if (_asyncDataFunc?.ContainsKey(typeof(T)) == true)
                return (Task<T>)_asyncDataTask!.GetOrAdd(typeof(T), (_) => _asyncDataFunc[typeof(T)](cancellationToken));

            // Also reached when the table has no AsyncRows, since _asyncDataFunc is then null.
            throw new Exception("Can't find delegate for " + typeof(T).FullName);
        }

        /// <summary>
        /// Duplicates are ignored, so an area's index stays its first registration position.
        /// </summary>
        void ISimpleRow.AddAsyncArea(ISimpleAsyncArea cell)
        {
            _asyncAreas ??= new List<ISimpleAsyncArea>();

            if (!_asyncAreas.Contains(cell))
                _asyncAreas.Add(cell);
        }

        void ISimpleRow.RemoveAsyncArea(ISimpleAsyncArea cell)
        {
            if (_asyncAreas?.Contains(cell) == true)
                _asyncAreas.Remove(cell);
        }

        /// <summary>
        /// Returns null when no area was ever added; an index outside the list throws.
        /// </summary>
        ISimpleAsyncArea? ISimpleRow.GetAsyncArea(int index)
        {
            return _asyncAreas?[index];
        }

        /// <summary>
        /// Null when no area was ever added, and -1 when this cell is not in the list.
        /// </summary>
        int? ISimpleRow.GetAsyncAreaIndex(ISimpleAsyncArea cell)
        {
            return _asyncAreas?.IndexOf(cell);
        }

        /// <summary>
        /// A fresh task cache makes the next GetAsyncData call start its loader again, and each
        /// area is reset afterwards.
        /// </summary>
        internal void Reset()
        {
            if (_asyncDataTask != null)
                _asyncDataTask = new ConcurrentDictionary<Type, Task>();

            if (_asyncAreas != null)
                foreach (var item in _asyncAreas)
                {
                    item.Reset();
                }
        }
    }
}
