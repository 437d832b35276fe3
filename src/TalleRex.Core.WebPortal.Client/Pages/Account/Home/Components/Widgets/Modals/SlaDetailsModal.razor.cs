/*
 * Code-behind for a modal that shows a paged table of SLA ticket details, exports them to Excel
 * and lets the user change the date range. OpenDialog stores the incoming model, and the title,
 * loading, export and filter logic all read it afterward. LoadData is called by the table. When
 * the model carries ticket ids, it pages through them on the client; otherwise it asks the
 * controller for a server page bounded by the model's dates. Changing the date filter updates the
 * model and publishes an event on the component bus rather than reloading here.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Models;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using BlazorComponentBus;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Modals;

public partial class SlaDetailsModal
{
	private bool _isOpened;
	private bool _isLoading = true;
	private bool _isExportLoading;
	/// <summary>
	/// Null until OpenDialog runs; while null, loads send no owner, type, dates or ids.
	/// </summary>
	private OnOpenSlaDetails? _model;
	private readonly SlaFilterUi _filter = new SlaFilterUi();
	private ModalDialog? _slaDetailsModalDialog;
	/// <summary>
	/// Starts as an empty page so LoadData has something to return when the requested slice of
	/// ticket ids is empty.
	/// </summary>
	private TablePagedDataUi<SlaModelUi>? _data = new TablePagedDataUi<SlaModelUi>
	{
		Data = Array.Empty<SlaModelUi>(),
		Total = 0
	};
	private SimpleTable<SlaModelUi>? _table;

    [Inject] private IJSRuntime Js { get; set; }
	[Inject] private CommonJS CommonJS { get; set; }
	[Inject] private IConnectWiseController ConnectWiseController { get; set; } = null!;
	[Inject] private ITalleRexPoliciesController PoliciesController { get; set; } = null!;
	[Inject] private ComponentBus Bus { get; set; } = null!;

    [Parameter] public int UserId { get; set; }
    [Parameter] public bool ShowDateFilter { get; set; }
    [Parameter] public ConnectWisePolicyUi? ConnectWisePolicy { get; set; }

    public async Task OpenDialog(OnOpenSlaDetails model)
	{
		_model = model;

		// Renders before opening so markup that depends on _isOpened can exist; if the dialog or
		// table reference is still null, its step is skipped.
		_isOpened = true;
		StateHasChanged();

		if (_slaDetailsModalDialog != null)
		{
			await _slaDetailsModalDialog.OpenDialog();
		}

		if (model.IsReloadNeded && _table != null)
		{
			await _table.Reload(true);
		}
	}

	private string GetTitle()
	{
		var result = LocalizationHelper.Localize(this, "Title");
		if (!string.IsNullOrEmpty(_model?.Owner))
		{
			result += $" / {_model.Owner}";
		}

		if (!string.IsNullOrEmpty(_model?.TicketsType))
		{
			result += $" / {LocalizationHelper.Localize(this, _model.TicketsType)}";
		}

		return result;
	}

	private void Close()
	{
		_isOpened = false;
	}

	private async Task<TablePagedDataUi<SlaModelUi>?> LoadData(SlaFilterUi filter)
	{
		try
		{
			_isLoading = true;

			// The page is cut from the model's ids using _filter. With 25 ids and a page size of
			// 10, PageIndex 2 gives ids 20–24, and PageIndex 3 gives an empty list, which returns
			// the cached _data without a call.
			var ticketIds = _model?.TicketIds?
				.Skip(_filter.PageIndex * _filter.PageSize)
				.Take(_filter.PageSize)
				.ToList();

			if (ticketIds != null && !ticketIds.Any())
			{
				return _data;
			}

			var requestModel = new SlaTicketDetailsRequestModel
				{
					Page = ticketIds == null ? _filter.PageIndex : 0,
					PageSize = _filter.PageSize,
					Owner = _model?.Owner,
					Type = _model?.Type,
					TicketIds = ticketIds
				};

			// The empty-list case has already returned, so dates bound the query only when no ids
			// were given.
			if (ticketIds == null || !ticketIds.Any())
			{
				requestModel.DateFrom = _model?.DateFrom;
				requestModel.DateTo = _model?.DateTo;
			}

			_data = await ConnectWiseController.GetSlaTicketDetails(requestModel);

			_data ??= new TablePagedDataUi<SlaModelUi>
			{
				Data = Array.Empty<SlaModelUi>(),
				Total = 0
			};

			_data.Data ??= Array.Empty<SlaModelUi>();
			// Total counts all the model's ids rather than the slice, so the pager shows 25 rather
			// than 5 in the example above.
			if (_model?.TicketIds != null)
			{
				_data.Total = _model.TicketIds.Count;
			}

			return _data;
		}
		catch (Exception e)
		{
            // Failures show a toast and return an empty page, leaving _data as it was.
            await ErrorHelper.ToastError(Js, e);
            return new TablePagedDataUi<SlaModelUi>
            {
                Data = Array.Empty<SlaModelUi>(),
                Total = 0
            };
        }
		finally
		{
			// Also runs on the early return, so the loading flag is always cleared.
			_isLoading = false;
			StateHasChanged();
		}
	}
	
	private string GetSlaScoreText(double? slaScore)
	{
		if (slaScore == null)
		{
			return LocalizationHelper.Localize(this, "NoSlaScore");
		}

		// A score of 1 or more passes, so 0.95 fails.
		return slaScore >= 1 ? LocalizationHelper.Localize(this, "Passed") : LocalizationHelper.Localize(this, "Failed");
	}
	
	private string GetPriorityClassName(string? priorityName)
	{
		if (string.IsNullOrEmpty(priorityName))
			return string.Empty;

		// Known priority names map to CSS class names; any other name gets no class.
		return priorityName switch
		{
			"Priority 1 - Emergency" => "emergency",
			"Priority 2 - High" => "high",
			"Priority 3 - Medium" => "medium",
			"Priority 4 - Low" => "low",
			"Priority 5 - No SLA" => "no-sla",
			"Do Not Respond" => "do-not-respond",
			"Help" => "help",
			_ => string.Empty
		};
	}
	
	private double GetRoundedValue(double? value)
	{
		if (!value.HasValue)
			return 0;
        
		// Null becomes 0, and 3.456 becomes 3.46.
		return Math.Round(value.Value, 2);
	}
	
	private int GetHoursFromMinutes(int? value)
	{
		if (!value.HasValue)
			return 0;
        
		// Integer division truncates, so 150 minutes gives 2 hours.
		return value.Value / 60;
    }

    private string GetFileName()
    {
        var result = "SLA_Details";
        if (!string.IsNullOrEmpty(_model?.Owner))
        {
            // With an owner, the name becomes SLA_Details_{Owner}.xlsx; without one,
            // SLA_Details.xlsx.
            result += $"_{_model.Owner}";
        }

        result += ".xlsx";
        return result;
    }

    private async Task ExportToExcel()
    {
        try
        {
            _isExportLoading = true;
            
            // The export sends only dates, owner and type, with no ticket ids or paging, so it can
            // cover more rows than the table shows.
            var exportPdfModel = new ExportSlaDetailsModel
            {
                DateFrom = _model?.DateFrom,
                DateTo = _model?.DateTo,
                Owner = _model?.Owner,
                Type = _model?.Type
            };

            var excel = await ConnectWiseController.ExportSLADetailsToExcel(exportPdfModel);
            // An empty result shows a NoDataFound toast instead of saving a file.
            if (excel.Any())
            {
                await CommonJS.SaveAs(GetFileName(), excel);
            }
            else
            {
                await ErrorHelper.ToastError(Js, new Exception(LocalizationHelper.Localize(this, "NoDataFound")));
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isExportLoading = false;
        }
    }

    private DropdownItem<DateRangePeriod>[] GetDateFilterValues()
    {
        return EnumExtensions.GetDropdownItems<DateRangePeriod>();
    }

    private bool IsCustomDateRange()
    {
        if (_model == null)
        {
            return false;
        }

        // Reports true when the stored dates differ by day from those the stored Period produces,
        // for example after custom dates are picked under an unchanged Period.
        var modelDates = _model.Period.GetDatesByDateRangePeriod();
        return _model.DateFrom?.Date != modelDates.dateFrom.Date || _model.DateTo?.Date != modelDates.dateTo.Date;
    }

    private async Task FilterByDateRange(DateRangePeriod value)
    {
        if (_model == null)
        {
            return;
        }

        // Nothing here resets this flag; it stays set until a later LoadData clears it in its
        // finally block.
        _isLoading = true;
        
        _model.Period = value;
        var dates = value.GetDatesByDateRangePeriod();
        _model.DateFrom = dates.dateFrom;
        _model.DateTo = dates.dateTo;

        // An empty id list is published, so whoever handles the event can reload by dates instead
        // of by ids.
        await Bus.Publish(new SlaDetailsDatesChangedEvent
        {
            Owner = _model.Owner,
            TicketIds = new List<int>(),
            TicketsType = _model.TicketsType,
            DateFrom = _model.DateFrom,
            DateTo = _model.DateTo,
            Period = _model.Period
        });
    }

    private async Task FilterByCustomDates(IList<DateTime> dates)
    {
        if (_model == null)
        {
            return;
        }

        // Only a complete two-date selection acts; a single picked date is ignored.
        if (dates.Any() && dates.Count == 2)
        {
            _isLoading = true;
            
            _model.DateFrom = dates.First();
            // One day is added to the end, so a pick from the 1st to the 7th is stored as the 1st
            // to the 8th. Period is left unchanged.
            _model.DateTo = dates.Last().AddDays(1);
		
            await Bus.Publish(new SlaDetailsDatesChangedEvent
            {
                Owner = _model.Owner,
                TicketIds = new List<int>(),
                TicketsType = _model.TicketsType,
                DateFrom = _model.DateFrom,
                DateTo = _model.DateTo,
                Period = _model.Period
            });
        }
    }
}
