namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

/// <summary>
/// The change to an Azure Monitor data collection rule that UpdateDataCollectionRule hands to the
/// Azure Monitor client unread. No part sets or reads a member of it (the client that does is not
/// in the first commit), so it has none yet.
/// </summary>
public class UpdateDataCollectionRuleRequest
{
}
