/*
 * Serves a user's chatbot settings and conversation history, taking user data from the
 * Organizations proxy and bot data from the Bot proxy. History is stored under the user's
 * AzureObjectId, so the history calls first load the user's general settings to turn the account
 * id into that id. GetBotSettings merges the user's admin and debug flags with the organization's
 * Teams app install state. FormatBotHistoryLogToCsv turns history rows into CSV text with
 * localized headers and one record per conversation item.
 */
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;
using System.Text;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
    public class BotSettingsController : ControllerBaseExt, IBotSettingsController
    {
        public BotSettingsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
        {
        }
                
        /// <summary>
        /// Forwards both flags unchanged, with no checks.
        /// </summary>
        public async Task UpdateBotUserAdminRole(int orgItemId, int accountId, bool isBotAdmin, bool isBotDebugEnabled)
        {
            await Proxies.Bot.UpdateBotUserAdminRoleAsync(orgItemId, accountId, isBotAdmin, isBotDebugEnabled);
        }

        /// <summary>
        /// The install state comes from GetBotInstalledVersionInfo, which also serves as its own
        /// endpoint.
        /// </summary>
        public async Task<BotSettingsModel> GetBotSettings(int orgItemId, int accountId)
        {
            var organizationUser = await Proxies.Organizations.GetUserGeneralSettingsWithExtraDataAsync(orgItemId, accountId);
            var teamsAppStatus = await GetBotInstalledVersionInfo(orgItemId);

            return new BotSettingsModel()
            {
                IsBotAdminEnabled = organizationUser.IsBotAdmin,
                IsBotDebugEnabled = organizationUser.IsBotDebugEnabled,
                IsInstalled = teamsAppStatus.IsInstalled,
                InstalledVersion = teamsAppStatus.InstalledVersion
            };
        }

        /// <summary>
        /// Paging and filter values are passed through as they are; Total is the overall count
        /// reported by the proxy, while Data holds only the requested page.
        /// </summary>
        public async Task<TablePagedDataUi<BotConversationItemRow>> GetBotHistoryPaged(BotHistoryTablePagedFilter filter)
        {
            var organizationUser = await Proxies.Organizations.GetUserGeneralSettingsWithExtraDataAsync(filter.OrgItemId, filter.AccountId);
            var result = await Proxies.Bot.GetBotHistoryPagedAsync(filter.OrgItemId, organizationUser.AzureObjectId, filter.PageIndex, filter.PageSize, filter.StartDate, filter.EndDate, filter.SearchQuery);
            var logs = result.Items.ToList(item => WebMapper.ToBotConversationItemRow(item));
            return new TablePagedDataUi<BotConversationItemRow>()
            {
                Total = result.TotalCount,
                Data = logs.ToArray()
            };
        }

        /// <summary>
        /// Uses the same filter without paging and returns the proxy's bytes unchanged.
        /// </summary>
        public async Task<byte[]> GetBotHistoryExcelData(BotHistoryTablePagedFilter filter)
        {
            var organizationUser = await Proxies.Organizations.GetUserGeneralSettingsWithExtraDataAsync(filter.OrgItemId, filter.AccountId);
            var logs = await Proxies.Bot.GetBotHistoryExcelDataAsync(filter.OrgItemId, organizationUser.AzureObjectId, filter.StartDate, filter.EndDate, filter.SearchQuery);

            return logs;
        }

        /// <summary>
        /// Looks up a single history entry by its id within the organization, without any user
        /// lookup.
        /// </summary>
        public async Task<BotConversationItemDetails> GetBotHistoryDetails(int orgItemId, int id)
        {
            var result = await Proxies.Bot.GetBotHistoryDetailsAsync(orgItemId, id);
            var details = result.ToBotConversationItemDetails();
            return details;
        }

        public async Task<TeamsAppInstallationStatus> GetBotInstalledVersionInfo(int orgItemId)
        {
            var result = await Proxies.Bot.GetBotInstalledVersionInfoAsync(orgItemId);
            var teamsAppStatus = result.ToTeamsAppInstallationStatus();
            return teamsAppStatus;
        }

        /// <summary>
        /// ShouldQuote returning true quotes every field, so multi-line JSON and step lists stay in
        /// one cell. The header writes ten columns, and each record writes ten fields in the same
        /// order. An empty list gives a header-only document.
        /// </summary>
        public string FormatBotHistoryLogToCsv(List<BotConversationItemRow> logs)
        {
            using (var writer = new StringWriter())
            using (var csv = new CsvWriter(writer, new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                ShouldQuote = args => true
            }))
            {
                csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "BotMessage"));
                csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "UserMessage"));
                csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "UsedPrompts"));
                csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "StepsTaken"));
                csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "Exceptions"));
                csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "TotalPromptTokens"));
                csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "BreakdownOfPromptTokens"));
                csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "TotalCompletionTokens"));
                csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "BreakdownOfCompletionTokens"));
                csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "DateTime"));
                csv.NextRecord();

                foreach (var log in logs)
                {
                    // Null messages become localized placeholders, so no cell is left empty by a
                    // missing value.
                    csv.WriteField(log.BotMessage ?? LocalizationHelper.Localize<BotSettingsController>(this, "NoBotMessage"));
                    csv.WriteField(log.UserMessage ?? LocalizationHelper.Localize<BotSettingsController>(this, "NoUserMessage"));

                    // UsedPrompts holds JSON text wrapped as a JSON string, so it is unwrapped
                    // first, then parsed and re-serialized indented. For example,
                    // "\"{\\\"a\\\":1}\"" unwraps to {"a":1}, which is written indented.
                    // JObject.Parse then requires the inner JSON to be an object.
                    if (!string.IsNullOrEmpty(log.UsedPrompts))
                    {
                        var unescapedString = JsonConvert.DeserializeObject<string>(log.UsedPrompts)!;
                        var formattedJson = JsonConvert.SerializeObject(JsonConvert.DeserializeObject(unescapedString), Formatting.Indented);
                        var promptsObject = JObject.Parse(formattedJson);
                        // A missing level on the externalInformation.context.stepsTaken path gives
                        // null and the NoStepsRecorded placeholder; otherwise each "//////" in the
                        // text becomes a line break.
                        var stepsTaken = promptsObject["externalInformation"]?["context"]?["stepsTaken"]?.ToString()!.Replace("//////", "\n");

                        csv.WriteField(formattedJson);
                        csv.WriteField(stepsTaken ?? LocalizationHelper.Localize<BotSettingsController>(this, "NoStepsRecorded"));
                    }
                    else
                    {
                        csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "NoPromptsUsed"));
                        csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "NoStepsRecorded"));
                    }

                    // A null exception list is written as the empty array "[]", so the column
                    // always holds JSON.
                    csv.WriteField(JsonConvert.SerializeObject(log.Exceptions ?? [], Formatting.Indented));
                    // A missing token total is written as "0" rather than left blank.
                    csv.WriteField(log.TotalPromptTokens?.ToString() ?? "0");
                    // The same PromptUsageInfos list feeds both breakdown columns, and the flag
                    // picks prompt or completion token counts.
                    WriteUsageInfo(csv, log.PromptUsageInfos, true);
                    csv.WriteField(log.TotalCompletionTokens?.ToString() ?? "0");
                    WriteUsageInfo(csv, log.PromptUsageInfos, false);
                    // "G" gives the general short-date and long-time pattern of the current thread
                    // culture.
                    csv.WriteField(log.DateTime?.ToString("G") ?? LocalizationHelper.Localize<BotSettingsController>(this, "NoDateProvided"));
                    csv.NextRecord();
                }

                return writer.ToString();
            }
        }

        /// <summary>
        /// Builds one cell with a line per item as "FunctionName: count" and trims the last line
        /// break, so two items give "Search: 120" and "Reply: 40" on separate lines. A null list
        /// gives the localized NoUsageInfo text, while an empty list gives an empty cell.
        /// </summary>
        private void WriteUsageInfo(CsvWriter csv, List<PromptUsageInfo>? usageInfos, bool isPrompt)
        {
            if (usageInfos is not null)
            {
                var usageInfo = new StringBuilder();
                foreach (var item in usageInfos)
                {

                    usageInfo.Append($"{item.FunctionName}: ");
                    usageInfo.Append(isPrompt ? item.CompletionsUsage.PromptTokens : item.CompletionsUsage.CompletionTokens);                    
                    usageInfo.AppendLine();
                }

                csv.WriteField(usageInfo.ToString().TrimEnd());
            }
            else
                csv.WriteField(LocalizationHelper.Localize<BotSettingsController>(this, "NoUsageInfo"));
        }
    }
}
