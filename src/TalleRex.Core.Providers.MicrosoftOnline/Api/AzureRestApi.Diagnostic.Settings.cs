/*
 * Wraps the Microsoft.Insights diagnostic settings endpoints under a given resource path, to list
 * them, read one by name, create or replace one, and delete one. Each method gets headers from the
 * base class, runs the asynchronous RequestManager call inside Task.Run and blocks on Result.
 * Callers therefore get synchronous results, and failures arrive wrapped in AggregateException.
 * The workspaceId argument is put in front of the provider path unchanged, so it must be the full
 * resource path the settings belong to.
 */
namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientDiagnosticSettings : AzureRestApiClientBase
    {
        /// <summary>
        /// Shared api-version for the by-name read, the put and the delete calls.
        /// </summary>
        private const string ApiVersionDiagnosticSettings = "2021-05-01-preview";

        public AzureRestApiClientDiagnosticSettings(string tenantId, string subscriptionId, string tenantApplicationId, string tenantApplicationSecret, System.Net.Http.IHttpClientFactory httpClientFactory)
          : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        public Entities.AzureRestApi.AzureDiagnosticSettingsItem[] GetDiagnosticSettings(string workspaceId)
        {
            // Headers are built on the calling thread before the task starts, and the lambda
            // captures them.
            Http.HeaderParameters requiredHeaders = GetRequiredHeaders();
            System.Threading.Tasks.Task<Entities.AzureRestApi.AzureDiagnosticSettingsItem[]> task = System.Threading.Tasks.Task.Run(async () =>
            {
                // If the response deserializes to null, the null-conditional makes the method
                // return null rather than an empty array.
                return (await RequestManager.Get<Entities.AzureRestApi.AzureDiagnosticSettings>($"{workspaceId}/providers/Microsoft.Insights/diagnosticSettings?api-version=2021-05-01-preview", "application/json", requiredHeaders))?.Items;
            });
            return task.Result;
        }

        public TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureDiagnosticSettingsItem GetDiagnosticSettingsByName(string workspaceId, string name)
        {
            Http.HeaderParameters requiredHeaders = GetRequiredHeaders();
            try
            {
                System.Threading.Tasks.Task<Entities.AzureRestApi.AzureDiagnosticSettingsItem> task = System.Threading.Tasks.Task.Run(async () =>
                {
                    return await RequestManager.Get<Entities.AzureRestApi.AzureDiagnosticSettingsItem>($"{workspaceId}/providers/Microsoft.Insights/diagnosticSettings/{name}?api-version={ApiVersionDiagnosticSettings}", "application/json", requiredHeaders);
                });
                return task.Result;
            }
            catch (System.AggregateException ex)
            {
                // A 404 from the service means no setting with that name exists, so it becomes
                // null. Any other failure is rethrown with its original stack.
                if (ex.InnerException != null && ex.InnerException is TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions.AzureRestApiException ex2 && ex2.Code == 404)
                {
                    return null;
                }

                throw;
            }
            catch (TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions.AzureRestApiException ex3)
            {
                // Handles the same not-found case when the exception arrives here directly rather
                // than inside an AggregateException.
                if (ex3.Code == 404)
                {
                    return null;
                }

                throw;
            }
        }

        public TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureDiagnosticSettingsItem CreateOrUpdateDiagnosticSettings(string workspaceId, Entities.AzureRestApi.AzureDiagnosticSettingsItem item)
        {
            Http.HeaderParameters requiredHeaders = GetRequiredHeaders();
            System.Threading.Tasks.Task<Entities.AzureRestApi.AzureDiagnosticSettingsItem> task = System.Threading.Tasks.Task.Run(async () =>
            {
                // The setting name in the URL comes from item.Name, so the item must carry its
                // name. The same item is sent as the JSON body.
                return await RequestManager.Put<Entities.AzureRestApi.AzureDiagnosticSettingsItem>($"{workspaceId}/providers/" + $"Microsoft.Insights/diagnosticSettings/{item.Name}?api-version={ApiVersionDiagnosticSettings}", "application/json", requiredHeaders, item);
            });
            return task.Result;
        }

        public void DeleteDiagnosticSettings(string workspaceId, string name)
        {
            Http.HeaderParameters requiredHeaders = GetRequiredHeaders();
            System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> task = System.Threading.Tasks.Task.Run(async () =>
            {
                return await RequestManager.Delete($"{workspaceId}/providers/Microsoft.Insights/diagnosticSettings/{name}?api-version={ApiVersionDiagnosticSettings}", requiredHeaders);
            });
            // Reading Result only blocks until the delete finishes and surfaces any exception. The
            // response itself is discarded and its status is not checked here.
            _ = task.Result;
        }
    }
}
