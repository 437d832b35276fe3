/*
 * Outcome and progress states of an asynchronous Azure operation.
 */
namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi
{
    public enum AsyncOperationStatus
    {
        Succeeded,
        Failed,
        Canceled,
        Creating,
        Deleting
    }
}
