using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

/// <summary>
/// Виджет со ссылками раздела control.php?m=account
/// </summary>
public partial class Account : WidgetBase
{
    #region fields

    /// <summary>
    /// Дождались окончания загрузки данных
    /// </summary>
    private bool _isLoaded;

    /// <summary>
    /// Количество всех задач
    /// </summary>
    private int _totalTasksCount;

    /// <summary>
    /// Количество проваленных задач
    /// </summary>
    private int _failedTasksCount;

    /// <summary>
    /// Количество запущенных задач
    /// </summary>
    private int _runningTasksCount;

    /// <summary>
    /// Количество завершённых задач (без ошибок)
    /// </summary>
    private int _completedTasksCount;

    /// <summary>
    /// Количество завершённых задач за последнюю неделю
    /// </summary>
    private IDictionary<DayOfWeek, int> _ticketsCountForLastWeek;

    #endregion

    #region inject properties

    /// <summary>
    /// Контроллер для работы с настройками виртубота
    /// </summary>
    [Inject]
    protected Controllers.Account.ITelrivanSettingsController TelrivanSettingsController { get; set; }

    /// <summary>
    /// Контроллер для работы с запланированными задачами
    /// </summary>
    [Inject]
    protected Controllers.Account.IScheduledTasksController ScheduledTasksController { get; set; }

    /// <summary>
    /// Контроллер для работы с товарами каталога (услуги)
    /// </summary>
    [Inject]
    protected Controllers.Ecommerce.IEcommerceController EcommerceController { get; set; }

    [Inject]
    protected Controllers.Account.IUsersController UsersController { get; set; }
    /// <summary>
    /// Контроллер для работы с политиками веб-клиента
    /// </summary>
    [Inject]
    protected Controllers.Settings.Policies.IWebPoliciesController WebPoliciesController { get; set; }

    /// <summary>
    /// Поставщик состояния аутентификации
    /// </summary>
    [Inject]
    protected Client.Services.AuthStateProvider AuthStateProvider { get; set; }

    #endregion

    #region Overrides of OwningComponentBase

    /// <summary>
    /// Loads the task counters once, when the widget is first shown. The markup shows a spinner
    /// until _isLoaded is set, so every exit path has to reach the finally block.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Without a package, or without the scheduled tasks item in the user's menu, no
            // request is made. The counters then stay at zero and the chart dictionary stays null,
            // so the chart is not drawn.
            if (PackageId.HasValue && IsMenuControlContains(Control.ScheduledTasks_Index))
            {
                // A failed count request is only written to the console, so the widget still
                // renders with zero counters. The outer catch, which shows a toast, is reached
                // only by errors thrown outside this block.
                try
                {
                    var scheduledTasksCount = await ScheduledTasksController.GetScheduledTasksCount(UserId, PackageId.Value);
                    _totalTasksCount = scheduledTasksCount.Total;
                    _failedTasksCount = scheduledTasksCount.Failed;
                    _runningTasksCount = scheduledTasksCount.Running;
                    _completedTasksCount = scheduledTasksCount.Completed;
                    // A null or empty dictionary hides the week chart rather than drawing an empty
                    // one.
                    _ticketsCountForLastWeek = scheduledTasksCount.CompletedForLastWeek;
                }
                catch (Exception e)
                {
                    Console.WriteLine($"Failed to get scheduled tasks count for user {UserId}, package {PackageId}: {e.Message}");
                }
            }
        }
        catch (Exception ex)
        {
            await Client.Helpers.ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // StateHasChanged is needed to replace the spinner right after loading, even when the
            // request failed.
            _isLoaded = true;
            StateHasChanged();
        }

        await base.OnInitializedAsync();
    }

    #endregion
}
