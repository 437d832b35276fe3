/*
 * Stages of registration state, from registered through registering and unregistering to
 * unregistered.
 */
using System.Web;
using Microsoft.Graph;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi
{
    public enum RegistrationState
    {
        Registered,
        NotRegistered,
        Registering,
        UnRegistering,
        Unregistered
    }
}
