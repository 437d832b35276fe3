/*
 * Dashboard widget that fetches SmileBack satisfaction figures from ConnectWiseController for a
 * date range and renders them. OnInitializedAsync sets a default range and calls LoadDataAsync.
 * The header's filter submit also calls LoadDataAsync, after the user edits the two DateInput
 * fields bound to _dateFrom and _dateTo. LoadDataAsync sets _data, _isLoaded and
 * _isDataBeingSynced, and BuildBody reads only those three fields to choose one state: spinner,
 * warning, metric blocks, sync notice or no-data notice. Settings.SmileBackSettings decides which
 * metric blocks appear.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public class SmileBack : WidgetBase
{
    /// <summary>
    /// False while a request is in flight; BuildBody then renders only the spinner.
    /// </summary>
    private bool _isLoaded;
    private SmileBackDataUi? _data;
    /// <summary>
    /// True only when the last completed request returned null, which BuildBody shows as a sync
    /// notice instead of the no-data notice.
    /// </summary>
    private bool _isDataBeingSynced = false;

    /// <summary>
    /// Inclusive bounds of the reporting range, sent with every load and overwritten by the date
    /// inputs.
    /// </summary>
    private DateTime _dateFrom;
    private DateTime _dateTo;

    [Parameter]
    public bool IsAdminLevel { get; set; }

    [Parameter]
    public string ConnectWiseCompanyId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        FillFilters(null);
        // If the current UTC date is day D, the default range is D minus 30 days through D, with
        // both values at midnight.
        _dateTo = DateTimeOffset.UtcNow.Date;
        _dateFrom = _dateTo.AddDays(-30);  // 30 days back from now

        await LoadDataAsync();

        await base.OnInitializedAsync();
    }

    private async Task LoadDataAsync()
    {
        // Both flags are reset first so a reload shows the spinner and a stale sync notice does
        // not survive a successful response.
        _isLoaded = false;
        _isDataBeingSynced = false;

        try
        {
            // At admin level the company id argument is null rather than ConnectWiseCompanyId.
            if (IsAdminLevel)
            {
                _data = await ConnectWiseController.GetSmileBackData(UserId, _dateFrom, _dateTo, null);
            }
            else
            {
                _data = await ConnectWiseController.GetSmileBackData(UserId, _dateFrom, _dateTo, ConnectWiseCompanyId);
            }

            // A null result is read as data still being synchronised, not as an empty report.
            if (_data == null)
            {
                _isDataBeingSynced = true;
            }
        }
        catch (Exception e)
        {
            // On failure _data keeps its previous value, so earlier results stay visible; if there
            // were none and the sync flag is false, BuildBody falls through to the no-data notice.
            await ErrorHelper.ToastError(Js, e);
        }

        // Runs after both success and failure, so the spinner never stays up after an exception.
        _isLoaded = true;
        StateHasChanged();
    }

    private string Localize(string key) => LocalizationHelper.Localize<SmileBack>(this, key, null);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The widget layout gets localized title text and two render fragments, so header and body
        // are rebuilt on each render from the current fields.
        builder.OpenComponent<WidgetLayout>(0);
        builder.AddComponentParameter(1, "Title", Localize("Title"));
        builder.AddComponentParameter(2, "Class", "widget--table");
        builder.AddAttribute(3, "HeaderContent", (RenderFragment)BuildHeader);
        builder.AddAttribute(4, "BodyContent", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Filters>(0);
        builder.AddComponentParameter(1, "SubmitTitle", Localize("GenerateReport"));
        // Submitting the filters reloads with whatever _dateFrom and _dateTo hold at that moment.
        builder.AddComponentParameter(2, "OnSubmit", EventCallback.Factory.Create(this, LoadDataAsync));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildDateFilters);
        builder.CloseComponent();

        builder.OpenComponent<Options>(4);
        builder.AddComponentParameter(5, "Data", Filters);
        builder.AddComponentParameter(6, "OnClear", EventCallback.Factory.Create(this, Clear));
        // The literal passed to Remove identifies this widget to WidgetBase.
        builder.AddComponentParameter(7, "OnRemove", EventCallback.Factory.Create(this, () => Remove("SmileBack")));
        builder.AddComponentParameter(8, "OnChanged", EventCallback.Factory.Create<IDictionary<string, bool>>(this, OnFiltersChanged));
        builder.CloseComponent();
    }

    private void BuildDateFilters(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", Localize("DateFrom"));
        // A null date from the input, such as a cleared field, leaves the previous bound
        // unchanged.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(inner =>
            BuildDateInput(inner, _dateFrom, date => _dateFrom = date ?? _dateFrom)));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(3);
        builder.AddComponentParameter(4, "Label", Localize("DateTo"));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(inner =>
            BuildDateInput(inner, _dateTo, date => _dateTo = date ?? _dateTo)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps a non-nullable DateTime for the nullable DateInput; onChanged decides how a null from
    /// the input is handled.
    /// </summary>
    private void BuildDateInput(RenderTreeBuilder builder, DateTime value, Action<DateTime?> onChanged)
    {
        builder.OpenComponent<DateInput>(0);
        builder.AddComponentParameter(1, "Value", (DateTime?)value);
        builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, onChanged));
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        if (!_isLoaded)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "smile-back");
            builder.OpenComponent<Spinner>(2);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (_data != null)
        {
            // A non-empty error message from the server replaces every metric block.
            if (!string.IsNullOrEmpty(_data.ErrorMessage))
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "alert alert-warning m-4");
                builder.AddMarkupContent(5, "<i class=\"fa fa-exclamation-triangle\"></i>");
                builder.AddContent(6, _data.ErrorMessage);
                builder.CloseElement();
                return;
            }

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "smile-back");

            // Each block is shown only when its setting is true; a missing SmileBackSettings hides
            // all three, leaving an empty container.
            if (Settings.SmileBackSettings?.ShowNetScore ?? false)
            {
                // In en-US a Score of 87.25 renders as "87.3%" because N1 rounds to one decimal,
                // followed by the score period as two formatted dates.
                BuildBlock(builder, 9,
                    Localize("NetCSATScore"),
                    _data.Score.ToString("N1", CultureInfo.CurrentCulture) + "%",
                    _data.ScoreStartDate.ToString("dd MMM yyyy", CultureInfo.CurrentCulture) + " - " +
                    _data.ScoreEndDate.ToString("dd MMM yyyy", CultureInfo.CurrentCulture));
            }

            if (Settings.SmileBackSettings?.ShowReviews ?? false)
            {
                BuildBlock(builder, 10,
                    Localize("Reviews"),
                    _data.RatedReviewsCount.ToString(),
                    "Total");
            }

            if (Settings.SmileBackSettings?.ShowResponseRate ?? false)
            {
                // With 12 rated and 40 total reviews the description reads 12, the localized "out
                // of", 40 and the lower-cased localized "responded".
                BuildBlock(builder, 11,
                    Localize("SurveyResponseRate"),
                    _data.ResponseRate.ToString("N1", CultureInfo.CurrentCulture) + "%",
                    $"{_data.RatedReviewsCount} {Localize("OutOf")} {_data.TotalReviewsCount} {Localize("Responded").ToLower()}");
            }

            builder.CloseElement();
            return;
        }

        // Reached only when _data is null, so the sync notice never appears alongside results.
        if (_isDataBeingSynced)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "alert alert-info m-4");
            builder.AddMarkupContent(14, "<i class=\"fa fa-sync fa-spin\"></i>");
            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "class", "ms-2");
            builder.AddContent(17, Localize("DataSynchronizing"));
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        // Reached when _data is null and the last load did not return null, which in practice
        // means the request threw before any data was held.
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "alert alert-info m-4");
        builder.AddMarkupContent(20, "<i class=\"fa fa-info-circle\"></i>");
        builder.AddContent(21, Localize("NoDataFound"));
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives each block its own sequence numbering, so the inner 0 to 10 values can
    /// repeat across blocks while the caller's distinct sequence values (9, 10, 11) keep the diff
    /// stable.
    /// </summary>
    private static void BuildBlock(RenderTreeBuilder builder, int sequence, string title, string value, string description)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sb-block");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "sb-block__title");
        builder.AddContent(4, title);
        builder.CloseElement();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "sb-block__value");
        builder.AddContent(7, value);
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "sb-block__description");
        builder.AddContent(10, description);
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseRegion();
    }
}
