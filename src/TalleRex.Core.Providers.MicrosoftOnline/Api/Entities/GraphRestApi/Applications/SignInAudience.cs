/*
 * Which accounts may sign in to an application: one organization, many organizations, or personal
 * accounts too.
 */
namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    public enum SignInAudience
    {
        AzureADMyOrg,
        AzureADMultipleOrgs,
        AzureADandPersonalMicrosoftAccount,
        PersonalMicrosoftAccount
    }
}
