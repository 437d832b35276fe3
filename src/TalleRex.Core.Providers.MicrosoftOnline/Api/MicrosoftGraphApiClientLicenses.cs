/*
 * Wraps Microsoft Graph calls for tenant subscriptions, directory-role membership and user license
 * assignment, and maps the Graph models into the provider's MsolAccountLicense and O365UserLicense
 * types. User-scoped methods first resolve the Graph user through the inherited
 * GetGraphUserByObjectId and then address that user by its Graph Id. Role methods look up the
 * directory role by its template id before posting or deleting the member reference. Except for
 * GetSubscribedSkus, the methods block on Graph tasks with Wait or Result.
 */
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.AssignLicense;
using Microsoft.Graph.Users.Item.LicenseDetails;
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class MicrosoftGraphApiClientLicenses : MicrosoftGraphApiClient
    {
        public MicrosoftGraphApiClientLicenses(string clientId, string clientSecret, string tenantId) : base(clientId, clientSecret, tenantId)
        {
        }

        /// <summary>
        /// Maps every subscribed SKU that has a SkuId; AccountId must parse as a Guid or the
        /// mapping throws. ActiveUnits adds enabled and warning prepaid units, so Enabled 20 and
        /// Warning 5 give 25, while WarningUnits holds the 5 on its own.
        /// </summary>
        public async Task<MsolAccountLicense[]> GetSubscribedSkus()
        {
            var skusResponse = await Client.SubscribedSkus.GetAsync();
            if (skusResponse != null)
            {
                return skusResponse.Value.Where(sku => sku.SkuId != null).Select(sku => new MsolAccountLicense
                {
                    SkuId = sku.SkuId!.Value,
                    ConsumedUnits = sku.ConsumedUnits ?? 0,
                    ActiveUnits = (sku.PrepaidUnits.Enabled ?? 0) + (sku.PrepaidUnits.Warning ?? 0),
                    SuspendedUnits = sku.PrepaidUnits.Suspended ?? 0,
                    WarningUnits = sku.PrepaidUnits.Warning ?? 0,
                    LockedOutUnits = sku.PrepaidUnits.LockedOut ?? 0,
                    SkuPartNumber = sku.SkuPartNumber,
                    TargetClass = sku.AppliesTo,
                    AccountObjectId = new Guid(sku.AccountId),
                    AccountName = sku.AccountName,
                    SubscriptionIds = sku.SubscriptionIds ?? [],
                    AppliesTo = sku.AppliesTo,
                    CapabilityStatus = sku.CapabilityStatus,
                    Id = sku.Id,
                    ServicePlans = (sku.ServicePlans ?? [])
                                        .Where(sp => sp.ServicePlanId != null)
                                        .Select(sp => new O365LicenseServicePlan
                                        {
                                            ServicePlanId = sp.ServicePlanId!.Value,
                                            ServicePlanName = sp.ServicePlanName,
                                            DisplayName = sp.ServicePlanName,
                                            IsInUse = "Success".Equals(sp.ProvisioningStatus, StringComparison.OrdinalIgnoreCase)
                                        })
                                        .GroupBy(sp => sp.ServicePlanName, StringComparer.OrdinalIgnoreCase)
                                        .Select(g => g.OrderByDescending(sp => sp.IsInUse).ThenBy(sp => sp.ServicePlanId).First())
                                        .ToList()
                }).ToArray();
            }
            // A null response yields an empty array, so callers never receive null.
            return [];
        }


        /// <summary>
        /// Binds the user to the role by posting an OData reference to the user's directoryObjects
        /// URL. If no role matches the template id, the method returns without posting and without
        /// error.
        /// </summary>
        public void AddRoleMember(string userObjectId, string roleTemplateId)
        {
            var role = GetDirectoryRole(roleTemplateId);
            var createBody = new Microsoft.Graph.Models.ReferenceCreate
            {
                OdataId = "https://graph.microsoft.com/v1.0/directoryObjects/" + userObjectId
            };
            if (role != null)
            {
                Client.DirectoryRoles[role.Id].Members.Ref.PostAsync(createBody).Wait();
            }
        }

        /// <summary>
        /// Deletes the user's membership reference from the role found by template id. If no role
        /// matches, it does nothing.
        /// </summary>
        public void RemoveRoleMember(string userObjectId, string roleTemplateId)
        {
            var role = GetDirectoryRole(roleTemplateId);
            if (role != null)
            {
                // A null user id becomes an empty path segment rather than throwing.
                Client.DirectoryRoles[role.Id].Members[userObjectId ?? ""].Ref.DeleteAsync().Wait();
            }
        }

        /// <summary>
        /// Returns the first role whose RoleTemplateId equals the given id, or null when Graph
        /// returns none.
        /// </summary>
        private Microsoft.Graph.Models.DirectoryRole? GetDirectoryRole(string roleTemplateId)
        {
            var roles = (Client.DirectoryRoles.GetAsync(config =>
            {
                // Single quotes are doubled to escape the OData string literal, so the id a'b is
                // sent as 'a''b'.
                config.QueryParameters.Filter = $"RoleTemplateId eq '{roleTemplateId?.Replace("'", "''")}'";
            }).Result.Value);
            return roles.FirstOrDefault();
        }

        /// <summary>
        /// Sends one assignLicense request that can add one SKU and remove another. A null or empty
        /// id leaves that list empty, so passing only a remove id just removes. Any id given must
        /// parse as a Guid.
        /// </summary>
        public void AssignUserLicense(string userPrincipalName, string userObjectId, string productSkuIdForAssign, string productSkuIdForRemove)
        {
            User user = this.GetGraphUserByObjectId(userObjectId, userPrincipalName, null);
            List<AssignedLicense> toAdd = new List<AssignedLicense>();
            if (!productSkuIdForAssign.IsNullOrEmpty())
            {
                toAdd.Add(new AssignedLicense
                {
                    DisabledPlans = new List<Guid?>(),
                    SkuId = new Guid(productSkuIdForAssign)
                });
            }
            List<Guid?> toRemove = new List<Guid?>();
            if (!productSkuIdForRemove.IsNullOrEmpty())
            {
                toRemove.Add(new Guid(productSkuIdForRemove));
            }
            Client.Users[user.Id].AssignLicense.PostAsync(new AssignLicensePostRequestBody
            {
                AddLicenses = toAdd,
                RemoveLicenses = toRemove
            }).Wait();
        }

        /// <summary>
        /// Reads the user's license details and maps each entry through Convert.
        /// </summary>
        public List<O365UserLicense> GetUserLicenses(string userPrincipalName, string userObjectId)
        {
            User user = this.GetGraphUserByObjectId(userObjectId, userPrincipalName, null);
            return Client.Users[user.Id].LicenseDetails.GetAsync().Result.Value.Select(Convert).ToList();
        }

        /// <summary>
        /// A missing SkuId becomes Guid.Empty, and OfferId is always Guid.Empty in "D" format.
        /// </summary>
        private O365UserLicense Convert(LicenseDetails license)
        {
            var _ = license.SkuId;
            return new O365UserLicense()
            {
                SkuId = license.SkuId ?? Guid.Empty,
                Name = license.SkuPartNumber,
                OfferId = Guid.Empty.ToString("D"),
                ServicePlans = license.ServicePlans
                                .Where(l => l.ServicePlanId != null)
                                .Where(l => !String.Equals(l.ProvisioningStatus, "Deleted", StringComparison.OrdinalIgnoreCase))
                                .Select(s => new O365LicenseServicePlan
                {
                    DisplayName = s.ServicePlanName,
                    ServicePlanName = s.ServicePlanName,
                    ServicePlanId = s.ServicePlanId ?? Guid.Empty,
                    TargetType = "User",
                    IsInUse =
                        s.ProvisioningStatus.Equals("Success", StringComparison.OrdinalIgnoreCase) ||
                        s.ProvisioningStatus.Equals("PendingActivation", StringComparison.OrdinalIgnoreCase) ||
                        s.ProvisioningStatus.Equals("PendingProvisioning", StringComparison.OrdinalIgnoreCase)
                })
                .GroupBy(s => s.ServicePlanName, StringComparer.OrdinalIgnoreCase)
                .Select(g => g.OrderByDescending(s => s.IsInUse).ThenBy(s => s.ServicePlanId).First())
                .ToList()
            };
        }

        /// <summary>
        /// Re-posts the SKU with exactly the given disabled plans and removes nothing, so this call
        /// replaces the plan choices for that SKU. A null or empty disabledPlans enables all plans.
        /// Each entry must parse as a Guid.
        /// </summary>
        public void ChangeUserLicenseServicePlans(string userPrincipalName, string userObjectId, string productSkuIdForAssign, IEnumerable<string> disabledPlans)
        {
            User user = this.GetGraphUserByObjectId(userObjectId, userPrincipalName, null);

            List<AssignedLicense> licensesToAdd = new List<AssignedLicense>();
            if (!productSkuIdForAssign.IsNullOrEmpty())
            {
                licensesToAdd.Add(new AssignedLicense
                {
                    DisabledPlans = disabledPlans == null || !disabledPlans.Any()
                        ? new List<Guid?>()
                        : disabledPlans.Select(p => (Guid?)new Guid(p)).ToList(),
                    SkuId = new Guid(productSkuIdForAssign)
                });
            }

            // The remove list stays empty. When productSkuIdForAssign is empty, the request is
            // sent with both lists empty.
            List<Guid?> licensesToRemove = new List<Guid?>();
            Client.Users[user.Id].AssignLicense.PostAsync(new AssignLicensePostRequestBody
            {
                AddLicenses = licensesToAdd,
                RemoveLicenses = licensesToRemove
            }).Wait();
        }
    }
}
