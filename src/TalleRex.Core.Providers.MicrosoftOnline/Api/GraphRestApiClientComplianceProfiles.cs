/*
 * Creates, updates, assigns and deletes Intune device compliance policies through the Microsoft
 * Graph beta API, finding each policy by its display name. Every public method first looks the
 * policy up with GetIntuneComplianceProfile. That call fetches the policy list and matches the
 * name case-insensitively. Create and edit payloads are built by choosing a platform-specific
 * Graph type. PopulateData then fills that type's properties by reflection from the profile's
 * settings. Every request blocks the caller by waiting on a Task.Run wrapper, so these methods are
 * synchronous.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientComplianceProfiles : GraphRestApiClientBase
    {
        public GraphRestApiClientComplianceProfiles(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// If no policy has this name, a new one is POSTed with default block actions; otherwise
        /// the existing policy is PATCHed under its id. The request blocks through task.Result, so
        /// any failure surfaces as an AggregateException.
        /// </summary>
        public void SetIntuneComplianceProfile(IntuneComplianceProfile profile)
        {
            var data = GetIntuneComplianceProfile(profile.Name);
            if (data == null)
            {
                var url = "https://graph.microsoft.com/beta/deviceManagement/deviceCompliancePolicies/";
                var task = Task.Run(async () => await RestApiClient.PostAsync<GraphComplianceBase>(url, ConvertComplianceProfileToGraph(profile)));
                var result = task.Result;
            }
            else
            {
                var policyUrl = $"{GraphBetaUrl}/deviceManagement/deviceCompliancePolicies/{data.Id}";
                var task = Task.Run(async () => await RestApiClient.PatchAsync<GraphComplianceBase>(policyUrl, ConvertComplianceProfileToGraphForEdit(profile, data)));
                var result = task.Result;
            }
        }

        /// <summary>
        /// Does nothing when no policy has this name. An empty or null groupId sends an empty
        /// assignments list; any other value sends exactly one group target.
        /// </summary>
        public void AssignIntuneComplianceProfile(string profileName, string groupId)
        {
            var data = GetIntuneComplianceProfile(profileName);
            if (data != null)
            {
                var url = $"{GraphBetaUrl}/deviceManagement/deviceCompliancePolicies/{data.Id}/assign";
                var assignment = new GraphIntuneProfileAssignments()
                {
                    Assignments = !string.IsNullOrEmpty(groupId) ? 
                        new System.Collections.Generic.List<GraphIntuneProfileAssignment>()
                        {
                            new() { Target = new GraphIntuneProfileAssignmentTarget() { GroupId = groupId } }
                        } : 
                        new()
                };
                
                var task = Task.Run(async () => await RestApiClient.PostAsync<GraphIntuneProfileAssignments>(url, assignment));
                var result = task.Result;
            }
        }

        /// <summary>
        /// Delegates with an empty group id, so the request carries an empty assignments list. The
        /// groupId argument does not affect what is sent.
        /// </summary>
        public void RemoveIntuneComplianceProfileAssignment(string profileName, string groupId)
        {
            AssignIntuneComplianceProfile(profileName, string.Empty);
        }
        
        /// <summary>
        /// The method blocks until the delete request completes; an exception from the request
        /// surfaces wrapped in an AggregateException.
        /// </summary>
        public void DeleteIntuneComplianceProfile(string profileName)
        {
            var data = GetIntuneComplianceProfile(profileName);
            if (data != null)
            {
                var url = $"{GraphBetaUrl}/deviceManagement/deviceCompliancePolicies/{data.Id}";
                Task.Run(async () => await RestApiClient.DeleteAsync(url)).Wait();
            }
        }
        
        /// <summary>
        /// Builds the PATCH body. Any platform other than Windows, MacOs or iOs gets the Android
        /// type. Unlike the create path, no scheduled actions are set, so the body carries only the
        /// name, the matching settings and the id.
        /// </summary>
        private GraphComplianceBase ConvertComplianceProfileToGraphForEdit(IntuneComplianceProfile profile, GraphComplianceProfile existing)
        {
            GraphComplianceBase? result = null;
            switch (profile.Platform)
            {
                case IntuneComplianceProfilePlatform.Windows:
                    result = new GraphWindowsComplianceProfile();
                    break;
                case IntuneComplianceProfilePlatform.MacOs:
                    result = new GraphMacOsComplianceProfile();
                    break;
                case IntuneComplianceProfilePlatform.iOs:
                    result = new GraphiOsComplianceProfile();
                    break;
                default:
                    result = new GraphAndroidComplianceProfile();
                    break;
            }

            // Name is set before PopulateData runs, so a setting whose id matches the name
            // property's JSON name would overwrite it.
            result.Name = profile.Name;

            var propertyInfos = result.GetType().GetProperties();

            PopulateData(propertyInfos, profile, result);

            // The id is copied after the settings are applied, so the existing policy's id always
            // wins over any setting value.
            if (existing != null)
            {
                result.Id = existing.Id;
            }
            
            
            return result;
        }
        
        /// <summary>
        /// Matches each public property to a profile setting by key. The key is the property's
        /// JsonProperty name if it has one, else its CLR name. For example, a property marked
        /// [JsonProperty("passwordRequired")] picks up a setting with Id "PasswordRequired".
        /// Properties with no matching setting keep their defaults.
        /// </summary>
        private void PopulateData(PropertyInfo[] properties, IntuneComplianceProfile profile, object result)
        {
            foreach (var propertyInfo in properties)
            {
                var propertyName = propertyInfo.IsDefined(typeof(JsonPropertyAttribute), false) ? propertyInfo.GetCustomAttributes(typeof(JsonPropertyAttribute), false).Cast<JsonPropertyAttribute>().First().PropertyName : propertyInfo.Name;
                
                // Only settings for the profile's own platform count, and the first match wins if
                // ids repeat.
                var setting = profile.Settings.FirstOrDefault(s => s.Platform == profile.Platform && s.Id.Equals(propertyName, StringComparison.InvariantCultureIgnoreCase));
                if (setting != null)
                {
                    // A "multiple" control stores a JSON array string, so the property must accept
                    // a JArray and JArray.Parse throws on malformed text. Every other setting is
                    // assigned as a raw string, so the property must be assignable from string or
                    // SetValue throws.
                    if (setting.ControlType == "multiple")
                    {
                        propertyInfo.SetValue(result, JArray.Parse(setting.Value));
                    }
                    else
                    {
                        propertyInfo.SetValue(result, setting.Value);
                    }
                }
            }
        }
        
        private IGraphComplianceCreateBase ConvertComplianceProfileToGraph(IntuneComplianceProfile profile)
        {
            IGraphComplianceCreateBase result = null;
            switch (profile.Platform)
            {
                case IntuneComplianceProfilePlatform.Windows:
                    result = new GraphWindowsComplianceProfileCreate();
                    break;
                case IntuneComplianceProfilePlatform.MacOs:
                    result = new GraphMacOsComplianceProfileCreate();
                    break;
                case IntuneComplianceProfilePlatform.iOs:
                    result = new GraphiOsComplianceProfileCreate();
                    break;
                default:
                    result = new GraphAndroidComplianceProfileCreate();
                    break;
            }

            result.Name = profile.Name;
            
            var propertyInfos = result.GetType().GetProperties();

            PopulateData(propertyInfos, profile, result);

            // New policies get one rule named "Rule" with a single "block" action at zero grace
            // hours, no CC recipients and an empty notification template id.
            result.Actions = new ScheduledActionsForRule[] { new ScheduledActionsForRule() { RuleName = "Rule", ScheduledActionConfigurations = new ScheduledActionConfiguration[] { new ScheduledActionConfiguration() { GracePeriodHours = 0, NotificationMessageCcList = Array.Empty<string>(), ActionType = "block", NotificationTemplateId = string.Empty } } } };
            
            return result;
        }

        /// <summary>
        /// Issues a single GET of the policy collection and returns whatever that one response
        /// deserializes to.
        /// </summary>
        private GraphComplianceProfiles GetIntuneComplianceProfiles()
        {
            var url = "https://graph.microsoft.com/beta/deviceManagement/deviceCompliancePolicies";
            var task = Task.Run(async () => await RestApiClient.GetAsyncWithErrorContent<GraphComplianceProfiles>(url));
            var result = task.Result;
            return result;
        }
        
        /// <summary>
        /// Returns null when the response, its value list or the list's contents are missing.
        /// Otherwise it returns the first policy whose name equals profileName, ignoring case, so
        /// with duplicate names only the first is ever touched.
        /// </summary>
        private GraphComplianceProfile GetIntuneComplianceProfile(string profileName)
        {
            var profiles = GetIntuneComplianceProfiles();
            if (profiles == null || profiles.Value == null || !profiles.Value.Any())
            {
                return null;
            }
            var profile = profiles.Value.FirstOrDefault(p => p.Name.Equals(profileName, StringComparison.InvariantCultureIgnoreCase));
            if (profile == null)
            {
                return null;
            }
            return profile;
        }
    }
}
