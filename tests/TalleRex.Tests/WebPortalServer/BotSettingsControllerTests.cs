using System.Globalization;
using CsvHelper;
using Newtonsoft.Json;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The bot history as CSV: ten columns for every row, the prompts decoded from their JSON string and
/// their steps put one a line, token breakdowns one "function: tokens" line each, and a placeholder
/// (or 0, or an empty JSON list) for whatever is missing.
/// </summary>
public class BotSettingsControllerTests
{
	[Fact]
	public void Each_log_is_one_row_of_ten_fields_with_decoded_prompts_and_placeholders_for_what_is_missing()
	{
		var prompts = JsonConvert.SerializeObject("{\"externalInformation\":{\"context\":{\"stepsTaken\":\"search//////answer\"}}}");
		var logs = new List<BotConversationItemRow>
		{
			new()
			{
				UserMessage = "hi", UsedPrompts = prompts, TotalCompletionTokens = 10,
				PromptUsageInfos =
				[
					new PromptUsageInfo { FunctionName = "search", CompletionsUsage = new CompletionsUsageData { PromptTokens = 12, CompletionTokens = 3 } },
					new PromptUsageInfo { FunctionName = "answer", CompletionsUsage = new CompletionsUsageData { PromptTokens = 5, CompletionTokens = 7 } },
				],
			},
			new() { BotMessage = "bye", UserMessage = "thanks", Exceptions = ["timeout"] },
		};

		var csv = new BotSettingsController(null!, null!).FormatBotHistoryLogToCsv(logs);

		using var reader = new CsvReader(new StringReader(csv), CultureInfo.InvariantCulture);
		var rows = new List<string[]>();
		while (reader.Read())
			rows.Add(Enumerable.Range(0, reader.Parser.Count).Select(i => reader.GetField(i)!).ToArray());

		Assert.Equal(3, rows.Count);
		Assert.All(rows, r => Assert.Equal(10, r.Length));
		Assert.Equal("BotMessage", rows[0][0]);
		var indented = JsonConvert.SerializeObject(JsonConvert.DeserializeObject(JsonConvert.DeserializeObject<string>(prompts)!), Formatting.Indented);
		Assert.Equal(["NoBotMessage", "hi", indented, "search\nanswer", "[]", "0", "search: 12\nanswer: 5", "10", "search: 3\nanswer: 7", "NoDateProvided"], rows[1]);
		Assert.Equal(["bye", "thanks", "NoPromptsUsed", "NoStepsRecorded", JsonConvert.SerializeObject(new[] { "timeout" }, Formatting.Indented), "0", "NoUsageInfo", "0", "NoUsageInfo", "NoDateProvided"], rows[2]);
	}
}
