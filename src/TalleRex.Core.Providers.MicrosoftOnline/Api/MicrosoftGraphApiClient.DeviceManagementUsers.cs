/*
 * Wraps Microsoft Graph calls for Intune/Autopilot device lookups and removal, and for reading
 * directory users into O365User records. Device methods build an OData filter from the caller's
 * id, doubling single quotes so that "O'Neil" becomes 'O''Neil'. GetUsers uses a page iterator
 * over the users endpoint. Each user is mapped into a shared list, which is handed to the caller
 * in read-only batches.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.TermStore.Groups.Item.Sets.Item.Terms;
using Microsoft.Kiota.Abstractions.Serialization;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Auth;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AssignedPlan = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi.AssignedPlan;
using Group = Microsoft.Graph.Models.Group;
using ProvisionedPlan = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi.ProvisionedPlan;
using SubscribedSku = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi.SubscribedSku;
using User = Microsoft.Graph.Models.User;
using UserPhone = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi.UserPhone;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public partial class MicrosoftGraphApiClient : IGraphApiClient
    {
        #region Device Management

        /// <summary>
        /// Deletes the first Autopilot identity whose serial number contains deviceId, so a partial
        /// id can match more than one device and only the first returned one is removed. Any Graph
        /// or network error is logged and swallowed, so callers cannot tell a failed delete from a
        /// missing device.
        /// </summary>
        public async Task RemoveAutopilotDevice(string deviceId)
        {
            try
            {
                var deviceToDelete = (await Client.DeviceManagement.WindowsAutopilotDeviceIdentities.GetAsync(requestConfiguration =>
                {
                    requestConfiguration.QueryParameters.Filter = $"contains(serialNumber, '{deviceId?.Replace("'", "''")}')";
                }))?.Value?.FirstOrDefault();

                // Skips the delete when the match has no id or an empty-GUID id, so no request
                // goes to a blank or placeholder path.
                if (deviceToDelete != null && !string.IsNullOrEmpty(deviceToDelete.Id) &&
                    deviceToDelete.Id != Guid.Empty.ToString())
                    await Client.DeviceManagement.WindowsAutopilotDeviceIdentities[deviceToDelete.Id]
                        .DeleteAsync();
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
            }
        }

        /// <summary>
        /// Returns the Intune managed-device id for an Entra device id, or null when nothing
        /// matches. Selecting only id and taking one row keeps the response small. Exceptions are
        /// not caught here and reach the caller.
        /// </summary>
        public async Task<string> GetManagedDeviceIDForDevice(string azureAdDeviceId)
        {
            var devices = await Client.DeviceManagement.ManagedDevices.GetAsync((config) =>
            {
                config.QueryParameters.Filter = $"azureADDeviceId eq '{azureAdDeviceId?.Replace("'", "''")}'";
                config.QueryParameters.Select = new[] {"id"};
                config.QueryParameters.Top = 1;
            });

            return devices?.Value?.FirstOrDefault()?.Id;
        }

        /// <summary>
        /// Reports whether any Autopilot identity carries this Entra device id. Errors are logged
        /// and reported as false, so "not registered" and "lookup failed" look the same to callers.
        /// </summary>
        public async Task<bool> IsDeviceRegisteredInAutopilot(string azureAdDeviceId)
        {
            try
            {
                var result = await Client.DeviceManagement.WindowsAutopilotDeviceIdentities.GetAsync((config) =>
                {
                    config.QueryParameters.Filter = $"azureActiveDirectoryDeviceId eq '{azureAdDeviceId?.Replace("'", "''")}'";
                    config.QueryParameters.Select = new[] {"id"};
                });

                return ((result != null) && (result.Value?.Any() ?? false));
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Checks the directory devices collection rather than Intune. Unlike the Autopilot check,
        /// a failing request throws instead of returning false.
        /// </summary>
        public async Task<bool> IsDeviceRegistered(string azureAdDeviceId)
        {
            var result = await Client.Devices.GetAsync((config) =>
            {
                config.QueryParameters.Filter = $"deviceId eq '{azureAdDeviceId?.Replace("'", "''")}'";
                config.QueryParameters.Select = new[] {"id"};
                config.QueryParameters.Top = 1;
            });

            return (result?.Value?.Any() ?? false);
        }


        #endregion

        #region Directory
        /// <summary>
        /// As an iterator, nothing runs until the caller starts enumerating. Each yielded batch is
        /// a read-only view over the same list, which is cleared before the next batch is filled,
        /// so callers must copy or finish a batch before moving on.
        /// </summary>
        public IEnumerable<IReadOnlyList<O365User>> GetUsers(string[]? userPropertiesExt = null, string? licenseSkuIdForFilter = null)
        {
            int count = 0;
            List<O365User> page = new List<O365User>();

            // Page-iterator callback run once per user. Returning false pauses the iterator, and
            // this only happens for a null user.
            Func<User, bool> iterate = (u) =>
            {
                if (u == null)
                    return false;

                var o365user = new O365User()
                {
                    id = u.Id,
                    givenName = u.GivenName,
                    surname = u.Surname,
                    accountEnabled = u.AccountEnabled,
                    city = u.City,
                    country = u.Country,
                    xml = u.ToString(),
                    ExtendedProperties = new Dictionary<string, object>()

                };

                // Extension properties are read from u.ToString() parsed as JSON. The key match is
                // case-sensitive, but the key is stored lower-cased, so "extension_x_Dept" is
                // stored as "extension_x_dept". If the string is not valid JSON, JObject.Parse
                // throws.
                if (userPropertiesExt != null)
                {
                    var jData = u.ToString();
                    
                    JObject json = JObject.Parse(jData);
                    foreach (var ext in userPropertiesExt)
                    {
                        if (json.ContainsKey(ext))
                        {
                            o365user.ExtendedProperties[ext.ToLower()] = json.Property(ext)?.Value.ToString();
                        }
                    }
                }
                

                o365user.passwordPolicies = u.PasswordPolicies?.ToString();
                o365user.officeLocation = u.OfficeLocation;
                o365user.postalCode = u.PostalCode;
                o365user.streetAddress = u.StreetAddress;
                o365user.state = u.State;
                o365user.ageGroup = u.AgeGroup?.ToString();
                if (!String.IsNullOrEmpty(u.ConsentProvidedForMinor))
                    o365user.consentProvidedForMinor = u.ConsentProvidedForMinor;
                o365user.companyName = u.CompanyName;
                o365user.assignedPlans = u.AssignedPlans?.Select(x => new AssignedPlan()
                    {assignedDateTime = x.AssignedDateTime, servicePlanId = x.ServicePlanId}).ToList();
                o365user.provisionedPlans = u.ProvisionedPlans?.Select(x => new ProvisionedPlan()
                    {provisioningStatus = x.ProvisioningStatus, service = x.Service, capabilityStatus = x.CapabilityStatus}).ToList();
                o365user.businessPhones = u.BusinessPhones?.Select(x => new UserPhone()
                {
                    type = "businessPhones",
                    phoneType = null,
                    phoneNumber = x
                }).ToList();
                o365user.usageLocation = u.UsageLocation;
                o365user.telephoneNumber = u.BusinessPhones?.FirstOrDefault();
                if(u.EmployeeId != null)
                    o365user.employeeId = u.EmployeeId;
                o365user.streetAddress = u.StreetAddress;
                o365user.surname = u.Surname;
                if (u.CreatedDateTime.HasValue)
                    o365user.createdDateTime = u.CreatedDateTime.Value.DateTime;
                // Overwrites the earlier nullable copy, so a missing value becomes false.
                o365user.accountEnabled = u.AccountEnabled ?? false;
                o365user.aboutMe = u.AboutMe;
                if (u.Birthday.HasValue)
                    o365user.birthday = u.Birthday.Value.DateTime;
                if (u.LegalAgeGroupClassification != null)
                    o365user.legalAgeGroupClassification = Enum.Parse<LegalAgeGroupClassification>(u.LegalAgeGroupClassification);
                if (u.IsManagementRestricted != null)
                    o365user.isManagementRestricted = u.IsManagementRestricted.Value;
                o365user.jobTitle = u.JobTitle;
                o365user.lastPasswordChangeDateTime = u.LastPasswordChangeDateTime?.DateTime;
                o365user.licenseDetails = u.LicenseDetails?.Select(x =>
                    new LicenseDetail()
                    {
                        servicePlans = x.ServicePlans?.Select(z => new ServicePlan()
                        {
                            appliesTo = z.AppliesTo,
                            provisioningStatus = z.ProvisioningStatus,
                            servicePlanId = z.ServicePlanId,
                            servicePlanName = z.ServicePlanName
                        }).ToList(),
                        skuId = x.SkuId,
                        skuPartNumber = x.SkuPartNumber
                    }).ToList();

                o365user.otherMails = u.OtherMails;
                o365user.hireDate = u.ProxyAddresses?.FirstOrDefault(x => x.StartsWith("smtp:", StringComparison.Ordinal))?.Remove(0, 5);
                o365user.proxyAddresses = u.ProxyAddresses;
                // A null ShowInAddressList is treated as false.
                o365user.showInAddressList = (u.ShowInAddressList != null && (bool)u.ShowInAddressList);
                // A missing value becomes DateTime.MinValue rather than null.
                o365user.signInSessionsValidFromDateTime = u.SignInSessionsValidFromDateTime?.DateTime ?? DateTime.MinValue;
                
                o365user.IsAdministrator = false;
                o365user.isResourceAccount = false;
                // licensed is false only when the license value's text is exactly "2" or "0". For
                // example, "1" gives true.
                o365user.o365UserLicense = FindUserLicenseProperty(o365user).ToString();
                o365user.licensed = o365user.o365UserLicense is not ("2" or "0");

                o365user.deleted = false;

                // IsAdministrator turns true if any assigned license has the fixed sku id, and
                // otherwise stays false from the reset above.
                foreach (var sku in u?.AssignedLicenses ?? new List<AssignedLicense>())
                {
                    if (Guid.TryParse("62E61869-2F04-4D19-A522-A8FF82352FF7", out var guidsku))
                    {
                        if (sku.SkuId != guidsku)
                            continue;

                        o365user.IsAdministrator = true;
                    }
                }

                // When a filter sku is given, only users whose license details include that sku
                // are added to the batch. Guid.Parse runs for each license detail and throws
                // FormatException on a malformed filter id.
                if (licenseSkuIdForFilter != null)
                {
                    if (u?.LicenseDetails?.Any(x => x.SkuId == Guid.Parse(licenseSkuIdForFilter)) ?? false)
                    {
                        page.Add(o365user);
                    }
                    else
                    {
                        count++;
                    }
                }
                else
                {
                    page.Add(o365user);
                }

                count++;
                return true;
            };
            
            // Blocks the enumerating thread until the first page arrives. Page size is 999 users
            // per request.
            var users = Task.Run(async () => await Client.Users.GetAsync((a) =>
            {
                a.QueryParameters.Select = this.ProviderConfig.OnlineProvider.CustomUserPropertiesQuery.Length > 0
                    ? new[]
                    {
                        "id", "givenName", "surname", "accountEnabled", "city", "country",
                        "passwordPolicies", "officeLocation", "postalCode", "streetAddress", "state", "ageGroup",
                        "consentProvidedForMinor", "companyName", "assignedPlans", "provisionedPlans", "businessPhones", "usageLocation", "employeeId",
                        "streetAddress", "surname", "createdDateTime", "accountEnabled", "aboutMe", "birthday",
                        "legalAgeGroupClassification", "isManagementRestricted", "jobTitle", "lastPasswordChangeDateTime",
                        "licenseDetails", "otherMails", "proxyAddresses", "showInAddressList", "signInSessionsValidFromDateTime"
                    }
                    : new[]
                    {
                        "id", "givenName", "surname", "accountEnabled", "city", "country",
                        "passwordPolicies", "officeLocation", "postalCode", "streetAddress", "state", "ageGroup",
                        "consentProvidedForMinor", "companyName", "assignedPlans", "provisionedPlans", "businessPhones", "usageLocation",
                        "streetAddress", "surname", "createdDateTime", "accountEnabled", "aboutMe", "birthday",
                        "legalAgeGroupClassification", "isManagementRestricted", "jobTitle", "lastPasswordChangeDateTime",
                        "licenseDetails", "otherMails", "proxyAddresses", "showInAddressList", "signInSessionsValidFromDateTime"
                    }.Concat(this.ProviderConfig.OnlineProvider.CustomUserPropertiesQuery).ToArray();
                a.QueryParameters.Top = 999;
            })).Result;

            // The iterator follows the next-page links from the first response and calls iterate
            // for every user across all pages.
            var pageIterator = PageIterator<User, UserCollectionResponse>.CreatePageIterator(
                Client,
                users,
                iterate
            );

            // Runs the whole iteration synchronously before anything is yielded, so a complete run
            // yields every accepted user as one batch.
            Task.Run(() => pageIterator.IterateAsync()).Wait();

            // Complete means no callback returned false.
            if (pageIterator.State == PagingState.Complete)
            {
                yield return page.AsReadOnly();
            }
            else
            {
                // Reached after a pause. The batch gathered so far is yielded and cleared, then
                // DeltaAsync is awaited before the state is checked again.
                while (pageIterator.State != PagingState.Complete)
                {
                    count = 0;
                    yield return page.AsReadOnly();
                    page.Clear();
                    Task.Run(() => pageIterator.DeltaAsync()).Wait();
                }

                // Yields any users left after the loop ends, without an empty trailing batch.
                if(page.Any())
                    yield return page.AsReadOnly();
            }
        }
        #endregion
    }
}
