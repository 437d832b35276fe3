/*
 * A month and year picker. It builds a year list running from the current year down to 2016 and a
 * month list covering the last twelve months. It then pushes the initial SelectedMonth and
 * SelectedYear through the selection handlers, so the parent callbacks fire once at startup. After
 * the first render it attaches a click-outside handler to the button through CommonJS, and
 * disposal releases that handler. The _isDisposed flag covers disposal that happens while the
 * setup call is still pending.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Components.DatePickers;

public partial class MonthYearPicker : ComponentBase, IAsyncDisposable
{
    [Inject] private CommonJS CommonJs { get; set; }
    [Parameter] public string Title { get; set; }
    /// <summary>
    /// Both defaults are read from local time when the component instance is created, before any
    /// parameters are applied.
    /// </summary>
    [Parameter] public int SelectedMonth { get; set; } = DateTime.Now.Month;
    [Parameter] public int SelectedYear { get; set; } = DateTime.Now.Year;
    [Parameter] public EventCallback<int> OnMonthSelected { get; set; }
    [Parameter] public EventCallback<int> OnYearSelected { get; set; }
    
    private MonthYearPickerTab _activeTab;
    private List<KeyValuePair<int, string>> _dropdownYearOptions = new();
    private List<KeyValuePair<int, string>> _dropdownMonthOptions = new();
    private bool _isDisposed;
    private ElementReference _btn;
    private IJSObjectReference _menuClickOutside;

    protected override async Task OnInitializedAsync()
    {
        GetDropdownYearOptions();
        GetDropdownMonthOptions();
        // Routing the initial values through the handlers fires OnMonthSelected and OnYearSelected
        // before the first render.
        await HandleMonthSelect(SelectedMonth);
        await HandleYearSelect(SelectedYear);
        await base.OnInitializedAsync();
    }
    
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        try
        {
            if (_isDisposed)
            {
                return;
            }
            if(firstRender)
            {
                _menuClickOutside = await CommonJs.InitMenuClickOutside(_btn, true);
                // Disposal may have run while the setup call was pending; release the handler now.
                if (_isDisposed)
                {
                    await DisposeAsync();
                    return;
                }
            }
        }
        catch(ObjectDisposedException)
        {
            // An ObjectDisposedException from the JS call is treated as disposal and is not
            // rethrown.
            _isDisposed = true;
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task HandleMonthSelect(int month)
    {
        SelectedMonth = month;
        await OnMonthSelected.InvokeAsync(month);
    }
    
    private async Task HandleYearSelect(int year)
    {
        SelectedYear = year;
        await OnYearSelected.InvokeAsync(year);
    }
    
    private void GetDropdownMonthOptions()
    {
        var now = DateTime.Now.ToUniversalTime(); // Get the current date in UTC
        // Twelve consecutive steps back give each calendar month exactly once, starting with the
        // current UTC month; e.g. in March the keys run 3, 2, 1, 12, 11 down to 4. Names follow
        // the current culture.
        for (var i = 0; i < 12; i++)
        {
            var monthDate = now.AddMonths(-i); // Subtract the number of months
            var key = monthDate.Month; // Create a numeric key for the month
            var value = monthDate.ToString("MMMM"); // Get the full month name
            _dropdownMonthOptions.Add(new KeyValuePair<int, string>(key, value));
        }
    }

    private void GetDropdownYearOptions()
    {
        // The loop stops before 2015, so 2016 is the earliest year offered.
        for (var year = DateTime.Now.Year; year > 2015; year--)
        {
            _dropdownYearOptions.Add(new KeyValuePair<int, string>(year, year.ToString()));
        }
    }

    private void SwitchTab(MonthYearPickerTab tab)
    {
        _activeTab = tab;
    }
    
    private string GetSelectedMonth()
    {
        // Keys cover all twelve months, so only an out-of-range value such as 0 or 13 misses;
        // FirstOrDefault then yields a default pair whose Value is null.
        return _dropdownMonthOptions.FirstOrDefault(x => x.Key == SelectedMonth).Value;
    }
    
    private string GetSelectedYear()
    {
        // A year outside 2016 to the current year yields a null Value in the same way.
        return _dropdownYearOptions.FirstOrDefault(x => x.Key == SelectedYear).Value;
    }

    /// <summary>
    /// The JS "dispose" runs before the reference is released, and nulling the field makes a second
    /// call skip this block; _isDisposed is set afterwards.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (_menuClickOutside != null)
        {
            await _menuClickOutside.InvokeVoidAsync("dispose");
            await _menuClickOutside.DisposeAsync();
            _menuClickOutside = null;
        }
        _isDisposed = true;
    }

}
