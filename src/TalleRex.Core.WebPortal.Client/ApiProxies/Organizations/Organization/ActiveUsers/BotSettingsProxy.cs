/*
 * Client-side implementation of IBotSettingsController that maps each method to the inherited Post
 * helper with a route under Organizations/Organization/ActiveUsers/BotSettings and a body built
 * from its arguments. Two methods share BotHistoryTablePagedFilter: one returns a page of
 * BotConversationItemRow and the other returns the same history as bytes. The item details, bot
 * settings, admin flags and installed version each have their own route. Every operation has a
 * second overload that also forwards a nullable cancellation token and timeout.
 */
using System.Net.Http.Json;
using System.Text.Json;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers;

public class BotSettingsProxy : ProxyBase<IBotSettingsController>, IBotSettingsController
{
    /// <summary>
    /// Holds no fields; the factory and navigation manager are used only by ProxyBase.
    /// </summary>
    public BotSettingsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// The filter object is sent as the body unchanged, and the reply is read as a TablePagedDataUi
    /// of BotConversationItemRow.
    /// </summary>
    public async Task<TablePagedDataUi<BotConversationItemRow>> GetBotHistoryPaged(BotHistoryTablePagedFilter filter)
    {
        return await Post<TablePagedDataUi<BotConversationItemRow>>("Organizations/Organization/ActiveUsers/BotSettings/GetBotHistoryPaged", filter);
    }

    public async Task<TablePagedDataUi<BotConversationItemRow>> GetBotHistoryPaged(BotHistoryTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<BotConversationItemRow>>("Organizations/Organization/ActiveUsers/BotSettings/GetBotHistoryPaged", filter, cancellationToken, timeout);
    }

    public async Task<BotSettingsModel> GetBotSettings(int orgItemId, int accountId)
    {
        return await Post<BotSettingsModel>("Organizations/Organization/ActiveUsers/BotSettings/GetBotSettings", new { orgItemId = orgItemId, accountId = accountId });
    }

    /// <summary>
    /// The token and timeout are forwarded untouched; a null for either leaves the choice to Post.
    /// </summary>
    public async Task<BotSettingsModel> GetBotSettings(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<BotSettingsModel>("Organizations/Organization/ActiveUsers/BotSettings/GetBotSettings", new { orgItemId = orgItemId, accountId = accountId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Both flags always travel together in one body, so a caller that means to change only one of
    /// them must still pass a value for the other.
    /// </summary>
    public async Task UpdateBotUserAdminRole(int orgItemId, int accountId, bool isBotAdmin, bool isBotDebugEnabled)
    {
        await Post("Organizations/Organization/ActiveUsers/BotSettings/UpdateBotUserAdminRole", new { orgItemId = orgItemId, accountId = accountId, isBotAdmin = isBotAdmin, isBotDebugEnabled = isBotDebugEnabled });
    }

    public async Task UpdateBotUserAdminRole(int orgItemId, int accountId, bool isBotAdmin, bool isBotDebugEnabled, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/BotSettings/UpdateBotUserAdminRole", new { orgItemId = orgItemId, accountId = accountId, isBotAdmin = isBotAdmin, isBotDebugEnabled = isBotDebugEnabled }, cancellationToken, timeout);
    }

    /// <summary>
    /// Looks up by orgItemId and an id sent under the property name id, not by accountId as the
    /// settings calls do.
    /// </summary>
    public async Task<BotConversationItemDetails> GetBotHistoryDetails(int orgItemId, int id)
    {
        return await Post<BotConversationItemDetails>("Organizations/Organization/ActiveUsers/BotSettings/GetBotHistoryDetails", new { orgItemId = orgItemId, id = id });
    }

    public async Task<BotConversationItemDetails> GetBotHistoryDetails(int orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<BotConversationItemDetails>("Organizations/Organization/ActiveUsers/BotSettings/GetBotHistoryDetails", new { orgItemId = orgItemId, id = id }, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike every other method here, the body is the bare orgItemId integer rather than an object
    /// holding it, so no property name wraps the value.
    /// </summary>
    public async Task<TeamsAppInstallationStatus> GetBotInstalledVersionInfo(int orgItemId)
    {
        return await Post<TeamsAppInstallationStatus>("Organizations/Organization/ActiveUsers/BotSettings/GetBotInstalledVersionInfo", orgItemId);
    }

    public async Task<TeamsAppInstallationStatus> GetBotInstalledVersionInfo(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TeamsAppInstallationStatus>("Organizations/Organization/ActiveUsers/BotSettings/GetBotInstalledVersionInfo", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Takes the same filter type as GetBotHistoryPaged, so one filter object can drive both the
    /// table page and this call, whose reply is read as a byte array.
    /// </summary>
    public async Task<byte[]> GetBotHistoryExcelData(BotHistoryTablePagedFilter filter)
    {
        return await Post<byte[]>("Organizations/Organization/ActiveUsers/BotSettings/GetBotHistoryExcelData", filter);
    }

    public async Task<byte[]> GetBotHistoryExcelData(BotHistoryTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<byte[]>("Organizations/Organization/ActiveUsers/BotSettings/GetBotHistoryExcelData", filter, cancellationToken, timeout);
    }
}
