/*
 * Reads and writes settings-catalog configuration policies and their setting definitions through
 * Microsoft Graph beta endpoints, blocking on each asynchronous REST call with Task.Run followed
 * by Result or Wait. Setting definitions are read page by page and mapped to
 * IntuneConfigurationSettingDefinition, and each one gets a category name from SetCategoryName,
 * which adds any category it fetches to the shared category list. Creating, updating, deleting and
 * assigning a policy all start by finding it by name through GetIntuneDevicesProfile, which lists
 * every policy and then loads the settings of the one that matches. Before a policy is sent,
 * GetProfileSettings rebuilds a flat setting list into root instances with children, and
 * GetSettingInstance picks each instance's shape from its setting type.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientDeviceConfigurationPolicies : GraphRestApiClientBase
    {
        public GraphRestApiClientDeviceConfigurationPolicies(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// Get settings definitions
        /// </summary>
        public IntuneConfigurationSettingDefinition[] GetDeviceConfigurationSettingsDefinitions()
        {
            // take counts pages already read, not items, and the skip is take times 1000. With at
            // most 50 passes the method reads up to 50,000 definitions; for example, the third
            // pass (take 2) requests skip 2000 and top 1000.
            var take = 0;
            var definitions = new List<IntuneConfigurationSettingDefinition>();
            var categoriesUrl = "https://graph.microsoft.com/beta/deviceManagement/configurationCategories";
            // Categories are fetched once, before paging starts, and the same object goes to
            // SetCategoryName for every definition. Categories fetched one by one are appended to
            // it, so later definitions find them without another request.
            var categories = Task.Run(async () => await RestApiClient.GetAsyncWithErrorContent<Entities.GraphRestApi.DeviceConfigurationCategories>(categoriesUrl)).Result;

            while (take < 50)
            {
                var definitionsUrl = $"{GraphBetaUrl}/deviceManagement/configurationSettings?$skip={take * 1000}&$top={1000}";
                var definitionsResult = Task.Run(async () => await RestApiClient.GetAsyncWithErrorContent<Entities.GraphRestApi.GraphDeviceConfigurationSettingsDefinitions>(definitionsUrl)).Result;
                // A failed or empty page is requested once more. If the retry also has no value,
                // paging stops with the definitions gathered so far.
                if (definitionsResult.HasErrors || definitionsResult.Value == null || definitionsResult.ErrorStatusCode == HttpStatusCode.GatewayTimeout)
                {
                    definitionsResult = Task.Run(async () => await RestApiClient.GetAsyncWithErrorContent<Entities.GraphRestApi.GraphDeviceConfigurationSettingsDefinitions>(definitionsUrl)).Result;
                }
                // The null-conditional also covers a retry that returned null. When the page still
                // has no Value, the loop ends before take is advanced, and nothing from that page
                // is added.
                if (definitionsResult?.Value == null) break;

                // take is advanced before mapping, so the next pass skips past this page.
                take += 1;
                definitions.AddRange(definitionsResult.Value.Select(r =>
                {
                    // Each Graph definition is copied field by field. Nested collections stay null
                    // when their source is null, and DefaultValue becomes an empty string when the
                    // source has none. SettingType takes the value definition's OData type when it
                    // is present, unless the definition itself is a simple setting collection
                    // definition; for example, a simple setting whose value definition is the
                    // integer type gets the integer type string.
                    var settingDefinition = new IntuneConfigurationSettingDefinition
                    {
                        Id = r.Id,
                        Applicability = new SettingApplicability
                        {
                            Description = r.Applicability.Description,
                            DeviceMode = r.Applicability.DeviceMode,
                            Platform = r.Applicability.Platform,
                            Technologies = r.Applicability.Technologies
                        },
                        Description = r.Description,
                        BaseUri = r.BaseUri,
                        CategoryId = r.CategoryId,
                        DisplayName = r.DisplayName,
                        Name = r.Name,
                        OffsetUri = r.OffsetUri,
                        RootDefinitionId = r.RootDefinitionId,
                        UxBehavior = r.UxBehavior,
                        Visibility = r.Visibility,
                        DefaultValue = r.DefaultValue?.Value ?? string.Empty,
                        DependedOnBy = r.DependedOnBy?.Select(d => new DependedOnBy
                        {
                            Required = d.Required,
                            SettingId = d.DependedOnBy
                        }).ToArray(),
                        DependentOn = r.DependentOn?.Select(d => new DependentOn
                        {
                            OptionItemId = d.DependentOn,
                            ParentSettingId = d.ParentSettingId
                        }).ToArray(),
                        SettingType = r.ValueDefinition != null && !string.IsNullOrEmpty(r.ValueDefinition.OdataType) && !r.OdataType.Equals("#microsoft.graph.deviceManagementConfigurationSimpleSettingCollectionDefinition") ? r.ValueDefinition.OdataType : r.OdataType,
                        Options = r.Options?.Select(o => new SettingOption
                        {
                            Description = o.Description,
                            DisplayName = o.DisplayName,
                            Name = o.Name,
                            ItemId = o.ItemId,
                            OptionValue = new SettingOptionValue
                            {
                                Value = o.OptionValue.Value
                            },
                            DependedOnBy = o.DependedOnBy?.Select(d => new DependedOnBy
                            {
                                Required = d.Required,
                                SettingId = d.DependedOnBy
                            }).ToArray(),
                            DependentOn = o.DependentOn?.Select(d => new DependentOn
                            {
                                OptionItemId = d.DependentOn,
                                ParentSettingId = d.ParentSettingId
                            }).ToArray()
                        }).ToArray()
                    };
                    // Runs after the object is built because it overwrites CategoryId and fills
                    // CategoryName and CategoryMissingInList on the finished definition.
                    SetCategoryName(categories, r.CategoryId, settingDefinition);
                    return settingDefinition;
                }));

                // A page with fewer than 1000 items is taken as the last one, which saves an empty
                // request. A full page leads to another pass until the 50-page cap.
                if (definitionsResult.Value.Count < 1000) break;
            }
            return definitions.ToArray();
        }

        /// <summary>
        /// Set Intune Device Configuration
        /// </summary>
        public void SetIntuneDevicesProfile(IntuneDevicesProfile profile)
        {
            // The lookup is by name, ignoring case, so a profile whose name has changed is created
            // as a new policy instead of updating the one under the old name.
            var existing = GetIntuneDevicesProfile(profile.Name);
            // Settings are built before the branch because create and update send the same
            // settings array.
            var settings = GetProfileSettings(profile);
            if (existing == null)
            {
                // With no policy of that name, a POST to the collection creates one with an empty
                // Id. Description is set to the profile name in both branches.
                var url = "https://graph.microsoft.com/beta/deviceManagement/configurationPolicies/";
                var create = Task.Run(async () => await RestApiClient.PostAsync<IntuneDevicesProfile>(url, new Entities.GraphRestApi.GraphDeviceConfigurationPolicy
                {
                    Id = string.Empty,
                    Name = profile.Name,
                    Description = profile.Name,
                    Platforms = profile.Platforms,
                    Technologies = profile.Technologies,
                    Settings = settings
                })).Result;
            }
            else
            {
                // An existing policy is replaced with a PUT to its own URL, carrying its Id and
                // the complete rebuilt settings.
                var policyUrl = $"{GraphBetaUrl}/deviceManagement/configurationPolicies/{existing.Id}";
                var update = Task.Run(async () => await RestApiClient.PutAsync<IntuneDevicesProfile>(policyUrl, new Entities.GraphRestApi.GraphDeviceConfigurationPolicy
                {
                    Id = existing.Id.ToString(),
                    Name = profile.Name,
                    Description = profile.Name,
                    Platforms = profile.Platforms,
                    Technologies = profile.Technologies,
                    Settings = settings
                })).Result;
            }
        }

        /// <summary>
        /// Get Profile Settings
        /// </summary>
        private Entities.GraphRestApi.GraphDeviceSetting[] GetProfileSettings(IntuneDevicesProfile profile)
        {
            // Works in two passes. The first adds every root setting as a top-level entry, and the
            // second attaches each child under its root. The roots must go in first so that the
            // children can find them in results.
            var results = new List<Entities.GraphRestApi.GraphDeviceSetting>();
            // A setting counts as a root when its RootDefinitionId is empty or equal to its own
            // SettingDefinitionId.
            foreach (var setting in profile.Settings.Where(s => string.IsNullOrEmpty(s.SettingInstance.RootDefinitionId) || s.SettingInstance.RootDefinitionId == s.SettingInstance.SettingDefinitionId))
            {
                results.Add(new Entities.GraphRestApi.GraphDeviceSetting
                {
                    Id = !string.IsNullOrEmpty(setting.Id) ? setting.Id : string.Empty,
                    Instance = GetSettingInstance(setting.SettingInstance.SettingType, setting.SettingInstance.SettingDefinitionId, setting.SettingInstance.SimpleSettingValue.Value)
                });
            }
            foreach (var setting in profile.Settings.Where(s => !string.IsNullOrEmpty(s.SettingInstance.RootDefinitionId) && s.SettingInstance.RootDefinitionId != s.SettingInstance.SettingDefinitionId))
            {
                // Only top-level entries in results are searched, so the root must have been added
                // already, either in the first pass or earlier in this pass.
                var rootSetting = results.FirstOrDefault(r => r.Instance.SettingDefinitionId == setting.SettingInstance.RootDefinitionId);
                // When no root is found, the child is sent as its own top-level setting.
                if (rootSetting == null)
                {
                    results.Add(new Entities.GraphRestApi.GraphDeviceSetting
                    {
                        Id = !string.IsNullOrEmpty(setting.Id) ? setting.Id : string.Empty,
                        Instance = GetSettingInstance(setting.SettingInstance.SettingType, setting.SettingInstance.SettingDefinitionId, setting.SettingInstance.SimpleSettingValue.Value)
                    });
                }
                else
                {
                    // The type comparison is exact, and only group and choice instances can take
                    // children. Any other root type, such as a simple string instance, leaves the
                    // child at the top level.
                    var type = rootSetting.Instance.GetType();
                    if (type == typeof(Entities.GraphRestApi.GraphDeviceGroupSettingInstance))
                    {
                        var groupInstance = rootSetting.Instance as Entities.GraphRestApi.GraphDeviceGroupSettingInstance;
                        if (groupInstance != null)
                        {
                            // Children go into the first group value, which is the only one
                            // GetSettingInstance creates.
                            groupInstance.GroupSettingValue.First().Children.Add(GetSettingInstance(setting.SettingInstance.SettingType, setting.SettingInstance.SettingDefinitionId, setting.SettingInstance.SimpleSettingValue.Value));
                        }
                    }
                    else if (type == typeof(Entities.GraphRestApi.GraphDeviceChoiceSettingInstance))
                    {
                        var choiceInstance = rootSetting.Instance as Entities.GraphRestApi.GraphDeviceChoiceSettingInstance;
                        if (choiceInstance != null)
                        {
                            // A choice root holds its children on its single choice value.
                            choiceInstance.ChoiceSettingValue.Children.Add(GetSettingInstance(setting.SettingInstance.SettingType, setting.SettingInstance.SettingDefinitionId, setting.SettingInstance.SimpleSettingValue.Value));
                        }
                    }
                    else
                    {
                        // A root of a type that cannot take children leaves this child at the top
                        // level.
                        results.Add(new Entities.GraphRestApi.GraphDeviceSetting
                        {
                            Id = !string.IsNullOrEmpty(setting.Id) ? setting.Id : string.Empty,
                            Instance = GetSettingInstance(setting.SettingInstance.SettingType, setting.SettingInstance.SettingDefinitionId, setting.SettingInstance.SimpleSettingValue.Value)
                        });
                    }
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// Get the setting instance value
        /// </summary>
        private Entities.GraphRestApi.GraphDeviceSettingInstance GetSettingInstance(string settingType, string settingDefinitionId, string value)
        {
            // The OData type string is matched exactly, and a null or unmatched type falls through
            // to the default string instance.
            switch (settingType)
            {
                case "#microsoft.graph.deviceManagementConfigurationChoiceSettingDefinition":
                    // The Children list starts empty so that GetProfileSettings can append
                    // dependent settings under this choice.
                    return new Entities.GraphRestApi.GraphDeviceChoiceSettingInstance
                    {
                        SettingDefinitionId = settingDefinitionId,
                        ChoiceSettingValue = new Entities.GraphRestApi.GraphDeviceChoiceSettingValue
                        {
                            Value = value,
                            Children = new List<Entities.GraphRestApi.GraphDeviceSettingInstance>()
                        }
                    };
                // Both simple and choice collection definitions become a simple collection
                // instance.
                case "#microsoft.graph.deviceManagementConfigurationSimpleSettingCollectionDefinition":
                case "#microsoft.graph.deviceManagementConfigurationChoiceSettingCollectionDefinition":
                    var multiple = new Entities.GraphRestApi.GraphDeviceSimpleCollectionSettingInstance();
                    multiple.SettingDefinitionId = settingDefinitionId;
                    // The value is split on Environment.NewLine or ';', and duplicates are dropped
                    // in first-seen order. StringSplitOptions.None keeps empty entries: "a;b;;a"
                    // gives "a", "b" and "".
                    multiple.SimpleSettingValues = value.Split(new[] { Environment.NewLine, ";" }, StringSplitOptions.None).Distinct().Select(s => new Entities.GraphRestApi.GraphDeviceSimpleSettingValue { Value = s }).ToArray();
                    return multiple;
                // One group value with an empty Children list is created, and GetProfileSettings
                // later appends children to it.
                case "#microsoft.graph.deviceManagementConfigurationSettingGroupCollectionDefinition":
                case "#microsoft.graph.deviceManagementConfigurationGroupSettingCollectionInstance":
                    return new Entities.GraphRestApi.GraphDeviceGroupSettingInstance
                    {
                        SettingDefinitionId = settingDefinitionId,
                        GroupSettingValue = new List<Entities.GraphRestApi.GraphDeviceGroupSettingValue>
                        {
                            new Entities.GraphRestApi.GraphDeviceGroupSettingValue
                            {
                                Children = new List<Entities.GraphRestApi.GraphDeviceSettingInstance>()
                            }
                        }
                    };
                // The integer value is carried as the string that was passed in, with no parsing
                // here.
                case "#microsoft.graph.deviceManagementConfigurationIntegerSettingValueDefinition":
                    return new Entities.GraphRestApi.GraphDeviceSimpleIntegerSettingInstance
                    {
                        SettingDefinitionId = settingDefinitionId,
                        SimpleSettingValue = new Entities.GraphRestApi.GraphDeviceSimpleIntegerSettingValue
                        {
                            Value = value
                        }
                    };
                // Any other type, including null, is sent as a simple string setting.
                default:
                    return new Entities.GraphRestApi.GraphDeviceSimpleStringSettingInstance
                    {
                        SettingDefinitionId = settingDefinitionId,
                        SimpleSettingValue = new Entities.GraphRestApi.GraphDeviceSimpleStringSettingValue
                        {
                            Value = value
                        }
                    };
            }
        }

        /// <summary>
        /// Delete Intune Device Configuration
        /// </summary>
        public void DeleteIntuneDevicesProfile(string profileName)
        {
            // When no profile has this name, the method does nothing.
            var existing = GetIntuneDevicesProfile(profileName);
            if (existing != null)
            {
                // The delete request is waited on here, so the method returns after the deletion
                // has finished.
                var url = $"{GraphBetaUrl}/deviceManagement/configurationPolicies/{existing.Id}";
                Task.Run(async () =>
                {
                    await RestApiClient.DeleteAsync(url);
                }).Wait();
            }
        }

        /// <summary>
        /// Assign profile
        /// </summary>
        public void AssignIntuneDevicesProfile(string profileName, string groupId)
        {
            var existing = GetIntuneDevicesProfile(profileName);
            if (existing != null)
            {
                var url = $"{GraphBetaUrl}/deviceManagement/configurationPolicies/{existing.Id}/assign";
                // An empty or null groupId produces an empty assignment list, which is what
                // RemoveIntuneDevicesProfileAssignment sends. A non-empty groupId sends that
                // single group as the whole list, so earlier groups are not included in the
                // request.
                var assignment = new Entities.GraphRestApi.GraphIntuneProfileAssignments
                {
                    Assignments = !string.IsNullOrEmpty(groupId) ? new List<Entities.GraphRestApi.GraphIntuneProfileAssignment>
                    {
                        new Entities.GraphRestApi.GraphIntuneProfileAssignment
                        {
                            Target = new Entities.GraphRestApi.GraphIntuneProfileAssignmentTarget
                            {
                                GroupId = groupId
                            }
                        }
                    } : new List<Entities.GraphRestApi.GraphIntuneProfileAssignment>()
                };
                // Result blocks until the POST to the assign action finishes.
                var result = Task.Run(async () => await RestApiClient.PostAsync<Entities.GraphRestApi.GraphIntuneProfileAssignments>(url, assignment)).Result;
            }
        }

        /// <summary>
        /// Remove profile assignment
        /// </summary>
        public void RemoveIntuneDevicesProfileAssignment(string profileName, string groupId)
        {
            // Sends an empty assignment list for the named profile through
            // AssignIntuneDevicesProfile.
            AssignIntuneDevicesProfile(profileName, string.Empty);
        }

        /// <summary>
        /// Get Intune Device Configuration
        /// </summary>
        public IntuneDevicesProfile GetIntuneDevicesProfile(string profileName)
        {
            // All policies are listed without settings, and names are compared ignoring case. When
            // several policies share a name, the first one returned is used.
            var existing = GetIntuneDevicesProfiles(false).FirstOrDefault(p => p.Name.Equals(profileName, StringComparison.OrdinalIgnoreCase));
            if (existing == null) return null;
            var url = $"{GraphBetaUrl}/deviceManagement/configurationPolicies/{existing.Id}/settings";
            // Settings come from the policy's settings sub-resource, and each one is wrapped as a
            // SettingInstance. When there is no Value, Settings keeps whatever the list entry
            // carried.
            var result = Task.Run(async () => await RestApiClient.GetAsyncWithErrorContent<Entities.GraphRestApi.GraphIntuneDevicesProfileSettings>(url)).Result;
            if (result?.Value != null)
            {
                existing.Settings = result.Value.Select(s => new IntuneDeviceProfileSetting { SettingInstance = s }).ToList();
            }
            return existing;
        }

        /// <summary>
        /// Get Intune Device Configuration
        /// </summary>
        public IntuneDevicesProfile[] GetIntuneDevicesProfiles(bool withSettings)
        {
            var url = "https://graph.microsoft.com/beta/deviceManagement/configurationPolicies";
            TalleRex.Base.Log.Log.WriteStart("GetIntuneDevicesProfiles: " + url);
            var profiles = Task.Run(async () => await RestApiClient.GetAsyncWithErrorContent<Entities.GraphRestApi.GraphIntuneDevicesSettingsProfiles>(url)).Result;
            // A null response or value returns an empty array, not null, so
            // GetIntuneDevicesProfile can call FirstOrDefault on it directly.
            if (profiles == null || profiles.Value == null)
            {
                TalleRex.Base.Log.Log.WriteInfo("GetIntuneDevicesProfiles - NULL");
                return Array.Empty<IntuneDevicesProfile>();
            }
            TalleRex.Base.Log.Log.WriteInfo(Newtonsoft.Json.JsonConvert.SerializeObject(profiles));
            // Without settings, the list entries are returned as they are, and Content is not set
            // on this path.
            if (!withSettings)
            {
                return profiles.Value.ToArray();
            }
            var results = new List<IntuneDevicesProfile>();
            foreach (var profile in profiles.Value)
            {
                // With settings, each policy is fetched again with settings expanded, one request
                // per policy. The object is serialized before Content is assigned, and the
                // resulting JSON is stored in Content.
                var profileUrl = $"{GraphBetaUrl}/deviceManagement/configurationPolicies/{profile.Id}?$expand=settings";
                var result = Task.Run(async () => await RestApiClient.GetAsync<IntuneDevicesProfile>(profileUrl)).Result;
                result.Content = Newtonsoft.Json.JsonConvert.SerializeObject(result);
                results.Add(result);
            }
            TalleRex.Base.Log.Log.WriteEnd("GetIntuneDevicesProfiles");
            return results.ToArray();
        }

        /// <summary>
        /// The name comes from the root category when the category has a root, otherwise from the
        /// category itself. If that one is not in the list, it is fetched by id, the definition is
        /// marked as missing from the list when its own category is absent, and the fetched
        /// category is cached in the shared list for later definitions.
        /// </summary>
        private void SetCategoryName(Entities.GraphRestApi.DeviceConfigurationCategories categories, string categoryId, IntuneConfigurationSettingDefinition settingDefinition)
        {
            // CategoryId is overwritten and CategoryName is cleared first, so a definition without
            // a category id ends with an empty name.
            settingDefinition.CategoryId = categoryId;
            settingDefinition.CategoryName = string.Empty;
            if (string.IsNullOrEmpty(categoryId)) return;

            // For example, a category listed with RootCategoryId R looks up R. A category missing
            // from the list, or one with an empty root, looks up its own id.
            var rootCategoryId = categories.Value.FirstOrDefault(c => c.Id.Equals(categoryId))?.RootCategoryId ?? string.Empty;
            var lookupId = !string.IsNullOrEmpty(rootCategoryId) ? rootCategoryId : categoryId;
            var category = categories.Value.FirstOrDefault(c => c.Id.Equals(lookupId));
            if (category == null)
            {
                settingDefinition.CategoryMissingInList = string.IsNullOrEmpty(rootCategoryId);
                var url = "https://graph.microsoft.com/beta/deviceManagement/configurationCategories/" + lookupId;
                // When this request returns null, CategoryName stays empty.
                category = Task.Run(async () => await RestApiClient.GetAsyncWithErrorContent<Entities.GraphRestApi.DeviceConfigurationCategory>(url)).Result;
                if (category != null)
                {
                    // This changes the list that was passed in, so the cache lasts only for the
                    // GetDeviceConfigurationSettingsDefinitions call that created it.
                    categories.Value.Add(category);
                }
            }
            if (category == null) return;
            settingDefinition.CategoryName = category.DisplayName;
        }
    }
}
