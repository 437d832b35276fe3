/*
 * Backs a page that lists the log records of one asset, taken from the "id" query value. On start
 * it asks whether the user has documentation access to that asset and clears the loading flag
 * whether or not the check succeeds. The table calls GetLogsAsync for each page, and every request
 * is limited to this asset's id. Reload only reaches the table once access is granted and _table
 * is set.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets
{
	public partial class Logs
	{
		[Parameter]
		[SupplyParameterFromQuery(Name = "id")]
		public int Id { get; set; }

		[Parameter]
		[SupplyParameterFromQuery(Name = "userId")]
		public int UserId { get; set; }

		[Inject]
		IconsService Icons { get; set; } = null!;

		[Inject]
		IJSRuntime Js { get; set; } = null!;

		[Inject]
		IDocAccessController DocAccess { get; set; } = null!;

		[Inject]
		IAssetsLogController AssetsLogController { get; set; } = null!;

		bool _isLoading = true;

		bool _hasAccess;
		bool _loadFailed;
		ISimpleTable? _table;

		/// <inheritdoc />
		protected override async Task OnInitializedAsync()
		{
			try
			{
				// If this call throws, _hasAccess stays false, so the page treats the user as
				// having no access.
				_hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Asset, Id);
			}
			catch (Exception ex)
			{
				await ErrorHelper.ToastError(Js, ex);
			}
			finally
			{
				_isLoading = false;
			}
		}

		/// <summary>
		/// Returns a page of log records for this asset only.
		/// </summary>
		async Task<SimpleTablePagedData<AssetsLogRow>> GetLogsAsync(SimpleTablePagedFilter filter)
		{
			try
			{
				// This flag is cleared on each request, so a later successful page hides an
				// earlier failure.
				_loadFailed = false;
				return await TableDataHelper.ForSimpleTable(AssetsLogController.GetLogs(TableDataHelper.ToDto<AssetsLogFilter>(filter, new AssetsLogFilter { AssetId = Id })));
			}
			catch (Exception ex)
			{
				_loadFailed = true;
				await ErrorHelper.ToastError(Js, ex);
				// An empty array rather than null lets the table render zero rows.
				return new SimpleTablePagedData<AssetsLogRow> { Data = Array.Empty<AssetsLogRow>() };
			}
		}

		/// <summary>
		/// Reloads the logs table. No-op until the user has access and the table exists.
		/// </summary>
		Task Reload() => _hasAccess && _table != null ? _table.Reload() : Task.CompletedTask;

		/// <summary>
		/// Null, empty or whitespace-only text shows as a dash, so "  " becomes "—".
		/// </summary>
		static string DisplayValue(string? value) => string.IsNullOrWhiteSpace(value) ? "—" : value;

		/// <summary>
		/// The "d" pattern gives the current culture's short date, shown after conversion to local
		/// time.
		/// </summary>
		static string FormatDate(DateTime value) => value.ToLocalTime().ToString("d", CultureInfo.CurrentCulture);

		static string FormatTime(DateTime value) => value.ToLocalTime().ToString("T", CultureInfo.CurrentCulture);
	}
}
