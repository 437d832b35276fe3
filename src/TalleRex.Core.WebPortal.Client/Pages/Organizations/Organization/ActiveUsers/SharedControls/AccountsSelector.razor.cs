using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Comparison;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

/// <summary>
/// Компонент селектора аккаунтов Exchange
/// </summary>
public class AccountsSelector : DropdownSelectorBase<string>
{
    /// <summary>
    /// Контроллер управления аккаунтами Exchange
    /// </summary>
    [Inject]
    protected IExchangeAccountController Controller { get; set; } = null!;

    /// <summary>
    /// Флаг, указывающий необходимо ли группировать аккаунты по типу
    /// </summary>
    [Parameter]
    public bool GroupByType { get; set; } = true;

    /// <summary>
    /// Опции для фильтрации аккаунтов
    /// </summary>
    [Parameter]
    public ExchangeAccountOptions Options { get; set; } = null!;

    /// <summary>
    /// Идентификатор организации
    /// </summary>
    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Набор аккаунтов, доступных для выбора в селекторе
    /// </summary>
    private ExchangeAccountUi[] _accounts = [];

    /// <summary>
    /// Набор аккаунтов, помеченных как отключённые (не доступные для выбора)
    /// </summary>
    [Parameter]
    public IEnumerable<ExchangeAccountUi>? DisabledAccounts { get; set; }

    /// <summary>
    /// Получить все загруженные аккаунты
    /// </summary>
    /// <returns>Все аккаунты</returns>
    public IEnumerable<ExchangeAccountUi> GetAllAccounts()
    {
        return _accounts;
    }

    /// <inheritdoc />
    protected override async Task LoadAsync()
    {
        // Загружаем список аккаунтов и преобразуем его в массив
        var accounts = await Controller.GetAccounts(OrgItemId, Options);
        // Materialized into an array so the list is enumerated once and GetAllAccounts returns a
        // stable snapshot.
        _accounts = accounts.ToArray();

        RebuildItems();
    }

    /// <summary>
    /// Полностью обновить список элементов
    /// </summary>
    /// <param name="options">Новые опции фильтрации, null — не изменять</param>
    public async Task Reload(ExchangeAccountOptions? options)
    {
        // Passing null keeps the current filter; only a non-null value replaces Options before the
        // reload.
        Options = options ?? Options;

        var accounts = await Controller.GetAccounts(OrgItemId, Options);
        _accounts = accounts.ToArray();

        RebuildItems();
        // Reload is called from outside the render cycle, so a re-render must be requested
        // explicitly for the new items to show.
        StateHasChanged();
    }

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        // Runs on every parameter change so a toggled GroupByType or new DisabledAccounts takes
        // effect without fetching accounts again.
        RebuildItems();
    }

    /// <summary>
    /// Перестроить внутреннее представление элементов селектора (группы или плоский список)
    /// на основе текущих параметров и данных
    /// </summary>
    private void RebuildItems()
    {
        var groups = BuildGroups();

        if (GroupByType)
        {
            Groups = groups;
            // Only one of Groups and Items is filled at a time, so the dropdown shows either
            // grouped or flat entries, never both.
            Items = [];
        }
        else
        {
            Groups = [];
            // Flattening keeps group order and the sorted order inside each group.
            Items = groups.SelectMany(g => g.Items) // склеиваем элементы всех групп в единый плоский список
                .ToArray();
        }
    }

    /// <summary>
    /// Построить группы элементов селектора по типу аккаунта
    /// </summary>
    /// <returns>Массив групп с отсортированными элементами</returns>
    private DropdownSelectorGroup<string>[] BuildGroups()
    {
        // A null DisabledAccounts is treated as empty, so every account is selectable; matching
        // uses the same comparer as sorting.
        var disabled = DisabledAccounts?.ToList() ?? []; // список недоступных аккаунтов (помечаются как disabled)
        var comparer = new ExchangeAccountUiComparer();

        return _accounts
            .GroupBy(x => x.AccountType.ToDisplayAccountType())
            .Select(group =>
            {
                var accounts = group.ToArray();
                Array.Sort(accounts, comparer);

                return new DropdownSelectorGroup<string>
                {
                    Text = LocalizationHelper.Localize(this, group.Key.ToString()!),
                    Items = accounts.Select(account => new DropdownSelectorItem<string>(account.AccountName,
                        account.DisplayName + " " + (string.IsNullOrEmpty(account.UserPrincipalName) ? string.Empty : $"({account.UserPrincipalName})"), disabled.Contains(account, comparer))).ToArray()
                };
            }).OrderBy(x => x.Text)
            .ToArray();
    }
}
