/*
 * Exposes journaling-rule operations for one organization item by forwarding each request to the
 * ExchangeServer proxy. Rule identity is the `ruleId`, which the settings read also passes as the
 * account id. The list view pages accounts filtered by a fixed argument. Creation and deletion
 * call the journaling-contact endpoints and turn error result codes into API exceptions. Settings
 * combine an account's display name with its send connector, and the update writes only the send
 * connector back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.Journaling;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

public class ExchangeJournalingRulesService : IScopedService
{
    /// <summary>
    /// Injected proxy; every method reaches Exchange through its ExchangeServer member and keeps no
    /// other state.
    /// </summary>
    private readonly IProxyProvider _proxyProvider;

    public ExchangeJournalingRulesService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    public async Task<TablePagedDataUi<ExchangeAccountUi>> GetJournalingRulesPaged(int orgItemId, TableSearchPagedFilter filter)
    {
        // Only a non-empty value gets wildcards on both sides, for example "ann" becomes "%ann%";
        // null or empty stays as is, and the caller's filter object is modified in place.
        if (!string.IsNullOrEmpty(filter.FilterValue))
        {
            filter.FilterValue = $"%{filter.FilterValue}%";
        }
        // The row offset is `PageIndex * PageSize`, so page 2 with size 20 skips 40 rows; a null
        // OrderBy passes through as null.
        var result = await _proxyProvider.ExchangeServer.GetAccountsPagedAsync(orgItemId, 12.ToString(CultureInfo.InvariantCulture), filter.FilterColumn, filter.FilterValue, filter.OrderBy?.ToUpper(CultureInfo.InvariantCulture), filter.PageIndex * filter.PageSize, filter.PageSize, false, -1, false);

        return new TablePagedDataUi<ExchangeAccountUi>
        {
            Total = result.RecordsCount,
            Data = result.PageItems.ToArray(WebMapper.ToExchangeAccountUi)
        };
    }

    public async Task DeleteJournaligRule(int orgItemId, int ruleId)
    {
        var result = await _proxyProvider.ExchangeServer.DeleteJournalingContactAsync(orgItemId, ruleId);

        // An error result code becomes a thrown API exception; a success returns nothing.
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    public async Task<int> CreateJournaligRule(int orgItemId, string displayName)
    {
        var result = await _proxyProvider.ExchangeServer.CreateJournalingContactAsync(orgItemId, displayName);

        ApiExceptionHelper.ThrowApiExceptionIfError(result);

        // The value checked for errors is returned unchanged, so callers only ever receive a
        // non-error result.
        return result;
    }

    public async Task<ExchangeJournalingRuleUi> GetJournaligRuleSettings(int orgItemId, int ruleId)
    {
        var result = new ExchangeJournalingRuleUi();

        // The two proxy calls run one after the other, both keyed by `ruleId`.
        var account = await _proxyProvider.ExchangeServer.GetAccountAsync(orgItemId, ruleId);
        result.DisplayName = account.DisplayName;

        var sendConnectorSettings = await _proxyProvider.ExchangeServer.GetSendConnectorAsync(orgItemId, ruleId);
        result.SendConnector = WebMapper.ToExchangeSendConnectorUi(sendConnectorSettings);

        return result;
    }

    public async Task UpdateJournalingRuleSettings(int orgItemId, int ruleId, ExchangeJournalingRuleUi model)
    {
        // A null SendConnector sends an empty smart-host list and a max message size of 0.
        await _proxyProvider.ExchangeServer.SetSendConnectorAsync(orgItemId, ruleId, model.SendConnector?.SmartHosts ?? [], model.SendConnector?.MaxMessageSize ?? 0);
    }
}
