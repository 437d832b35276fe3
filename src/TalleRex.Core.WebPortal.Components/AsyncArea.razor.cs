using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components
{
	public partial class AsyncArea<TResult> : ComponentBase
	{
		/// <summary>
		/// Gets or sets the asynchronous data retrieval function.
		/// </summary>
		[Parameter]
		public Func<CancellationToken, Task<TResult>> Data { get; set; }

		/// <summary>
		/// Gets or sets the content to render when data is loaded.
		/// </summary>
		[Parameter]
		public RenderFragment<TResult> ChildContent { get; set; }

		/// <summary>
		/// Specifies the maximum number of concurrent asynchronous operations allowed.
		/// </summary>
		[Parameter]
		public int? MaxConcurrency { get; set; }

		/// <summary>
		/// Optional. Controls when to reload; default is reload when Data delegate changes.
		/// </summary>
		[Parameter]
		public object Track { get; set; }

		private bool _isLoading = true;
		private TResult _data;
		private CancellationTokenSource _cts;
		private Func<CancellationToken, Task<TResult>> _lastDataDelegate;
		private object _lastTrack;

		protected override async Task OnParametersSetAsync()
		{
			await ReloadIfNeededAsync(force: false);
		}

		private async Task ReloadIfNeededAsync(bool force)
		{
			if (Data is null)
			{
				_data = default;
				_isLoading = false;
				StateHasChanged();
				return;
			}

			// Equals rather than reference comparison, so a boxed value or record with equal
			// contents does not trigger a reload.
			bool trackChanged = !Equals(Track, _lastTrack);
			bool delegateChanged = !ReferenceEquals(_lastDataDelegate, Data);

			// Reload when forced; otherwise use Track when it is set, else compare the Data
			// delegate by reference, so a new lambda each render reloads.
			if (!force && !(Track is null ? delegateChanged : trackChanged))
				return;

			_lastDataDelegate = Data;
			_lastTrack = Track;

			// Cancelling the previous load marks its token, and results are only stored while the
			// token is not cancelled, so a stale result cannot overwrite newer data.
			_cts?.Cancel();
			_cts?.Dispose();
			_cts = new CancellationTokenSource();

			_isLoading = true;
			StateHasChanged();

			var token = _cts.Token;
			bool entered = false;
			SemaphoreSlim sem = null;

			try
			{
				// The semaphore is shared by every instance with the same limit, so MaxConcurrency
				// caps loads across instances, not per instance.
				sem = GetSemaphore(MaxConcurrency);
				await sem.WaitAsync(token);
				entered = true;

				var result = await Data(token);
				if (!token.IsCancellationRequested)
					_data = result;
			}
			catch (OperationCanceledException)
			{
				// ignore; superseded by newer call
			}
			catch (Exception)
			{
				// A failing load leaves no data, so the markup renders nothing instead of stale
				// content.
				if (!token.IsCancellationRequested)
					_data = default;
			}
			finally
			{
				// Release only after a successful WaitAsync; a wait cancelled before entry must
				// not add a slot.
				if (entered)
				{
					sem.Release();
				}
				if (!token.IsCancellationRequested)
					_isLoading = false;
				StateHasChanged();
			}
		}

		public void Dispose()
		{
			_cts?.Cancel();
			_cts?.Dispose();
		}

		#region Static context

		private static readonly object _sync = new();
		private static readonly Dictionary<int, SemaphoreSlim> _semaphores = new();
		private const int DefaultMaxConcurrency = 6;

		/// <summary>
		/// Semaphores are created once per distinct limit and kept for the process lifetime.
		/// </summary>
		private static SemaphoreSlim GetSemaphore(int? perInstanceMax)
		{
			int max = perInstanceMax ?? DefaultMaxConcurrency;
			// Zero or negative limits become 1, since SemaphoreSlim rejects a maximum below 1.
			if (max <= 0) max = 1;

			lock (_sync)
			{
				if (_semaphores.TryGetValue(max, out var sem))
					return sem;

				sem = new SemaphoreSlim(max, max);
				_semaphores[max] = sem;
				return sem;
			}
		}
		#endregion
	}
}
