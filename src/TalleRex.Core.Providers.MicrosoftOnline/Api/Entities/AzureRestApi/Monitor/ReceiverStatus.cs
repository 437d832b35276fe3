/*
 * Whether a monitor receiver is enabled, disabled or not specified.
 */
namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor
{
    public enum ReceiverStatus
    {
        Disabled,
        Enabled,
        NotSpecified,
    }
}
