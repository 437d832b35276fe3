namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Whether users may connect their work account with LinkedIn (the enableLinkedInAppFamily code
/// of the directory properties): for all users, for nobody, or for the members of one group.
/// </summary>
public enum UserSettingsEnableLinkedInAppFamilyEnum
{
    True = 0,
    False = 1,
    SelectedGroup = 2
}
