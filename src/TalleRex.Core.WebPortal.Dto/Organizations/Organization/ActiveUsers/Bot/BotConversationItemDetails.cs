/*
 * Holds bot conversation data: BotConversationItemDetails is one exchange with its prompts,
 * exceptions and per-function token usage, and BotConversationItemRow adds user and organization
 * identity, token totals and an exception flag for listing rows.
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;

public class BotConversationItemDetails
{
    public long Id { get; set; }

    public string UserMessage { get; set; }

    public string BotMessage { get; set; }

    public string UsedPrompts { get; set; }

    /// <summary>
    /// The lists have no initializer, so they are null until assigned.
    /// </summary>
    public List<string> Exceptions { get; set; }

    public List<PromptUsageInfo> PromptUsageInfos { get; set; }

    /// <summary>
    /// Within these classes the property name DateTime matches the System type name; C# still
    /// resolves the type in the declaration.
    /// </summary>
    public DateTime? DateTime { get; set; }
}

public class BotConversationItemRow
{
    /// <summary>
    /// Id is an int here but a long in BotConversationItemDetails, so larger ids do not fit a row.
    /// </summary>
    public int Id { get; set; }

    public string AadObjectId { get; set; }

    public string UserMessage { get; set; }

    public string BotMessage { get; set; }

    public string UsedPrompts { get; set; }

    public List<string> Exceptions { get; set; }

    public List<PromptUsageInfo> PromptUsageInfos { get; set; }

    public int? TotalCompletionTokens { get; set; }

    public int? TotalPromptTokens { get; set; }

    /// <summary>
    /// IsExceptionExists is stored on its own and is not computed from Exceptions.
    /// </summary>
    public bool IsExceptionExists { get; set; }

    public DateTime? DateTime { get; set; }
    public string BaasOrganizationId { get; set; }
    public string UserPrincipalName { get; set; }
    public string UserDisplayName { get; set; }
    public string RecsSingleEntryType { get; set; }
    public string RecsSingleEntryId { get; set; }
    public string RecsSingleEntryDetails { get; set; }
}
