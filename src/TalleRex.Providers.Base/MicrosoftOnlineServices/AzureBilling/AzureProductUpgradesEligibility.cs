namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;

/// <summary>
/// Whether a customer's Azure products may be upgraded (e.g. to an Azure plan).
/// No caller reads its members yet: they come with the callers that use them.
/// </summary>
public class AzureProductUpgradesEligibility
{
}
