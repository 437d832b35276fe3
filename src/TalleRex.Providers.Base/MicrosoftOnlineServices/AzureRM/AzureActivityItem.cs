namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// One Azure activity alert found by a query of a Log Analytics workspace. Its callers only pass the
/// items on, so no member is read yet.
/// </summary>
public class AzureActivityItem
{
}
