namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

/// <summary>
/// What the Azure Monitor client answers to AssociateDataCollectionRule, passed back unread. No
/// part sets or reads a member of it (the client that fills it is not in the first commit), so
/// it has none yet.
/// </summary>
public class AssociateDataCollectionRuleResponse
{
}
