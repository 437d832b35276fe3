/*
 * Exposes offer, resource-group, OneDrive, Entra role and PIM, risk-ticket, security-policy, Teams
 * plan and API-client operations as awaitable methods, each forwarding its arguments unchanged to
 * the same-named method on _base. Most methods run a synchronous _base call inside Task.Run, which
 * moves the blocking work onto a thread-pool thread, and return its result. Where _base already
 * returns something awaitable, the method awaits it directly without Task.Run. Some methods copy
 * results into arrays or turn array arguments into lists to match _base signatures. No state is
 * kept here beyond the _base reference, and no method depends on another being called first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.EnterpriseServer.Base.Azure;
using RiskyUser = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUser;
using RiskStatusFilter = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskStatusFilter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public partial class esMicrosoftOnlineServices
    {
        // GetO365OffersInUse
        public async System.Threading.Tasks.Task<O365Offer[]> GetO365OffersInUseAsync()
        {
            // Task.Run does not make the _base call non-blocking; it occupies a thread-pool thread
            // until the call returns. Any exception thrown by _base is captured in the task and
            // rethrown to the caller at this await.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // The lambda captures no arguments, so the result depends only on what _base
                // returns.
                return _base.GetO365OffersInUse();
            });
        }

        // GetO365OfferAddonsWithUsingQuotas
        public async System.Threading.Tasks.Task<O365Offer[]> GetO365OfferAddonsWithUsingQuotasAsync(string offerId, int itemId)
        {
            // offerId and itemId are captured by the lambda and passed on in the same order.
            // Nothing here checks that offerId is non-null or that itemId is positive; any checks
            // are left to _base.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetO365OfferAddonsWithUsingQuotas(offerId, itemId);
            });
        }


        // GetO365OfferWithPrerequisiteOffers
        public async System.Threading.Tasks.Task<O365Offer> GetO365OfferWithPrerequisiteOffersAsync(string offerId, int itemId)
        {
            // Same forwarding shape as the add-on lookup, with the same offerId and itemId pair,
            // but it returns a single O365Offer instead of an array.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetO365OfferWithPrerequisiteOffers(offerId, itemId);
            });
        }


        // GetO365OfferLiteData
        public async System.Threading.Tasks.Task<O365Offer> GetO365OfferLiteDataAsync(string offerId)
        {
            // Takes only offerId, with no itemId, so the lookup is not tied to an organization
            // item at this layer.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetO365OfferLiteData(offerId);
            });
        }

        // GetO365OfferWithAllPrerequisiteOffers
        public async System.Threading.Tasks.Task<O365Offer> GetO365OfferWithAllPrerequisiteOffersAsync(string offerId)
        {
            // Returns whatever O365Offer _base produces, including null, without checking it.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetO365OfferWithAllPrerequisiteOffers(offerId);
            });
        }


        // ExcludeOfferAddonsAndNotAvailableIds
        public async System.Threading.Tasks.Task<string[]> ExcludeOfferAddonsAndNotAvailableIdsAsync(string[] offersIds)
        {
            // The offersIds array reference goes to _base as is, so any change _base makes to its
            // elements is visible to the caller's array.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.ExcludeOfferAddonsAndNotAvailableIds(offersIds);
            });
        }


        // GetO365OfferById
        public async System.Threading.Tasks.Task<O365Offer> GetO365OfferByIdAsync(string offerId)
        {
            // A thin pass-through; a missing offer is reported however _base reports it, as a null
            // result or as an exception rethrown at the await.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetO365OfferById(offerId);
            });
        }

        // GetO365OfferByIdWithPrices
        public async System.Threading.Tasks.Task<O365Offer> GetO365OfferByIdWithPricesAsync(string offerId)
        {
            // Same signature as GetO365OfferByIdAsync; the two differ only in which _base method
            // they call.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetO365OfferByIdWithPrices(offerId);
            });
        }


        // AddO365Offer
        public async System.Threading.Tasks.Task<ResultObject> AddO365OfferAsync(O365Offer offer)
        {
            // The ResultObject from _base is returned as is, so callers must inspect it for
            // failure instead of relying on an exception.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.AddO365Offer(offer);
            });
        }


        // UpdateO365Offer
        public async System.Threading.Tasks.Task<ResultObject> UpdateO365OfferAsync(O365Offer offer)
        {
            // The offer object is passed by reference, so _base sees and may change the caller's
            // instance.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.UpdateO365Offer(offer);
            });
        }


        // DeleteO365Offer
        public async System.Threading.Tasks.Task<ResultObject> DeleteO365OfferAsync(string offerId)
        {
            // Deletion is forwarded with only the offerId, and its outcome is again carried in the
            // returned ResultObject.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.DeleteO365Offer(offerId);
            });
        }

        // GetAllO365ResourceGroups
        public async System.Threading.Tasks.Task<O365ResourceGroup[]> GetAllO365ResourceGroupsAsync()
        {
            // The parentheses make ToArray run on the awaited result, so whatever sequence _base
            // returns is copied into a new array. A null result would throw here, after the await,
            // instead of reaching the caller as null.
            return (await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetAllO365ResourceGroups();
            })).ToArray();
        }

        // GetO365OfferResourceGroups
        public async System.Threading.Tasks.Task<O365ResourceGroup[]> GetO365OfferResourceGroupsAsync(string offerId)
        {
            // Same await-then-ToArray shape as the method above, filtered by offerId. The returned
            // array is a fresh copy, so changing it does not touch any collection held by _base.
            return (await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetO365OfferResourceGroups(offerId);
            })).ToArray();
        }

        // SaveO365ResourceGroups
        public async System.Threading.Tasks.Task SaveO365ResourceGroupsAsync(string offerId, O365ResourceGroup[] groups)
        {
            // Returns a plain Task, so callers learn of failure only through an exception rethrown
            // at the await.
            await System.Threading.Tasks.Task.Run(() =>
            {
                // groups.ToList() runs inside the lambda, so a null groups array throws on the
                // worker thread, and the exception reaches the caller only when the task is
                // awaited. The list is a new copy, so _base sees the caller's group objects but
                // not the caller's array.
                _base.SaveO365ResourceGroups(offerId, groups.ToList());
            });
        }

        // CheckMosOfferResourceGroup
        public async System.Threading.Tasks.Task<bool> CheckMosOfferResourceGroupAsync(string resourceGroup, string[] offerIds)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // offerIds is turned into a new list inside the lambda; a null array throws there
                // and the exception is rethrown at the await. The bool from _base is returned
                // unchanged.
                return _base.CheckMosOfferResourceGroup(resourceGroup, offerIds.ToList());
            });
        }

        // GetO365OneDrivesInfo
        public async System.Threading.Tasks.Task<O365OneDriveInfo[]> GetO365OneDrivesInfoAsync(int itemId, string[] usersPrincipalNames)
        {
            // No Task.Run here because _base.GetO365OneDrivesInfo is itself awaited. Its result is
            // copied into a new array after the await completes.
            return (await _base.GetO365OneDrivesInfo(itemId, usersPrincipalNames)).ToArray();
        }

        // GetOneDriveInfo
        public async System.Threading.Tasks.Task<OneDriveInfo> GetOneDriveInfoAsync(int organizationItemId, string userPrincipalName)
        {
            // Awaits the _base call directly and returns its OneDriveInfo without conversion.
            return await _base.GetOneDriveInfo(organizationItemId, userPrincipalName);
        }

        // RemoveOneDriveOwner
        public async System.Threading.Tasks.Task RemoveOneDriveOwnerAsync(int itemId, string userPrincipalName, string ownerIdentity)
        {
            // The three string arguments are forwarded unchanged; validating ownerIdentity and
            // userPrincipalName is left to _base.
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.RemoveOneDriveOwner(itemId, userPrincipalName, ownerIdentity);
            });
        }

        // SetOneDriveNewOwner
        public async System.Threading.Tasks.Task SetOneDriveNewOwnerAsync(int itemId, string userPrincipalName, string newOwnerIdentity)
        {
            // Same shape as RemoveOneDriveOwnerAsync but forwards newOwnerIdentity. This method
            // does not remove existing owners first; it makes only this one call.
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.SetOneDriveNewOwner(itemId, userPrincipalName, newOwnerIdentity);
            });
        }

        // GetOneDriveOwners
        public async System.Threading.Tasks.Task<SiteUser[]> GetOneDriveOwnersAsync(int itemId, string userPrincipalName)
        {
            // The SiteUser array from _base is returned as is, without ToArray, so the caller
            // receives the same array instance _base produced.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetOneDriveOwners(itemId, userPrincipalName);
            });
        }

        // GetLinkToOneDrive
        public async System.Threading.Tasks.Task<string> GetLinkToOneDriveAsync(int itemId, string userPrincipalName)
        {
            // Returns the string from _base unchanged, null included.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetLinkToOneDrive(itemId, userPrincipalName);
            });
        }

        // GetO365UserPrincipalNamesWithOneDriveLicenses
        public async System.Threading.Tasks.Task<OrganizationUser[]> GetO365UserPrincipalNamesWithOneDriveLicensesAsync(int itemId)
        {
            // The result is copied into a new OrganizationUser array after the await.
            return (await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetO365UserPrincipalNamesWithOneDriveLicenses(itemId);
            })).ToArray();
        }

        // GetRoleAssignmentInstances
        public async System.Threading.Tasks.Task<EntraRoleAssignment[]> GetRoleAssignmentInstancesAsync(int itemId, string userPrincipalId)
        {
            // userPrincipalId and itemId are forwarded unchanged. The EntraRoleAssignment array
            // comes back without copying.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetRoleAssignmentInstances(itemId, userPrincipalId);
            });
        }

        // GetRoleEligibilityInstances
        public async System.Threading.Tasks.Task<EntraRoleAssignment[]> GetRoleEligibilityInstancesAsync(int itemId, string userPrincipalId)
        {
            // Same parameters and return type as GetRoleAssignmentInstancesAsync; the two differ
            // only in which _base method runs.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetRoleEligibilityInstances(itemId, userPrincipalId);
            });
        }

        // RemoveRoleEligibility
        public async System.Threading.Tasks.Task RemoveRoleEligibilityAsync(int itemId, string userPrincipalId, string roleDefinitionId)
        {
            // The removal is identified by the itemId, userPrincipalId and roleDefinitionId
            // triple.
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.RemoveRoleEligibility(itemId, userPrincipalId, roleDefinitionId);
            });
        }

        // CreateRoleEligibility
        public async System.Threading.Tasks.Task CreateRoleEligibilityAsync(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            // startDateTime is required and endDateTime may be null. Both DateTimeOffset values go
            // to _base as given, with no check here that the end comes after the start.
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.CreateRoleEligibility(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
            });
        }

        /// <summary>
        /// A plain Task with no result, so success is signalled only by the await finishing without
        /// an exception.
        /// </summary>
        public async System.Threading.Tasks.Task RemoveRoleAssignmentAsync(int itemId, string userPrincipalId, string roleDefinitionId)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.RemoveRoleAssignment(itemId, userPrincipalId, roleDefinitionId);
            });
        }

        /// <summary>
        /// Takes the same six arguments as CreateRoleEligibilityAsync and passes them on in the
        /// same order.
        /// </summary>
        public async System.Threading.Tasks.Task ActivateEligibleRoleAssignmentAsync(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.ActivateEligibleRoleAssignment(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
            });
        }

        /// <summary>
        /// Takes only itemId and forwards it to _base.
        /// </summary>
        public async System.Threading.Tasks.Task<DirectoryRole[]> GetDirectoryRoleTemplatesAsync(int itemId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetDirectoryRoleTemplates(itemId);
            });
        }

        /// <summary>
        /// The DirectoryRole-free counterpart of the instance queries, returning the
        /// EntraRoleAssignment array from _base without copying it.
        /// </summary>
        public async System.Threading.Tasks.Task<EntraRoleAssignment[]> GetExpiredRoleAssignmentsAsync(int itemId, string userPrincipalId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetExpiredRoleAssignments(itemId, userPrincipalId);
            });
        }

        /// <summary>
        /// endDateTime may be null; a null value is passed on as null, not replaced with a default.
        /// </summary>
        public async System.Threading.Tasks.Task CreateRoleAssignmentAsync(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.CreateRoleAssignment(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
            });
        }

        /// <summary>
        /// Forwards the full argument set, start included, unlike ExtendRoleAssignmentAsync below.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateRoleAssignmentAsync(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.UpdateRoleAssignment(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
            });
        }

        /// <summary>
        /// Mirrors UpdateRoleAssignmentAsync, with the same argument order, but calls the
        /// eligibility method on _base.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateRoleEligibilityAsync(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.UpdateRoleEligibility(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
            });
        }

        /// <summary>
        /// Has no startDateTime parameter, so only justification and the nullable endDateTime reach
        /// _base.
        /// </summary>
        public async System.Threading.Tasks.Task ExtendRoleAssignmentAsync(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset? endDateTime)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.ExtendRoleAssignment(itemId, userPrincipalId, roleDefinitionId, justification, endDateTime);
            });
        }

        /// <summary>
        /// Returns the bool from _base unchanged; an exception from _base reaches the caller at the
        /// await instead of becoming false.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CheckAzurePremiumP2LicenseAsync(int itemId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.CheckAzurePremiumP2License(itemId);
            });
        }
        /// <summary>
        /// The array from _base is returned without copying.
        /// </summary>
        public async System.Threading.Tasks.Task<PimEligibleEntraGroup[]> GetPimEligibleGroupsForOrgAsync(int itemId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetPimEligibleGroupsForOrg(itemId);
            });
        }

        /// <summary>
        /// Takes only itemId and returns the OrganizationSecurityGroup array from _base unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task<OrganizationSecurityGroup[]> GetAllO365SecurityGroupsAsync(int itemId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetAllO365SecurityGroups(itemId);
            });
        }

        /// <summary>
        /// The groups array is passed by reference without conversion, unlike the resource-group
        /// save above, which builds a list.
        /// </summary>
        public async System.Threading.Tasks.Task UpdatePimEligibleGroupsForOrgAsync(int itemId, PimEligibleEntraGroup[] groups)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.UpdatePimEligibleGroupsForOrg(itemId, groups);
            });
        }

        /// <summary>
        /// pimAccessItemType is forwarded unchanged to _base with itemId.
        /// </summary>
        public async System.Threading.Tasks.Task<PimAuthorizationRequiredItem[]> GetAuthorizationRequiredPimItemsAsync(int itemId, PimAccessItemType pimAccessItemType)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetAuthorizationRequiredPimItems(itemId, pimAccessItemType);
            });
        }

        /// <summary>
        /// Returns nothing, so the caller cannot see here which items _base accepted.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateAuthorizationRequiredPimItemsAsync(int itemId, PimAuthorizationRequiredItem[] items)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.UpdateAuthorizationRequiredPimItems(itemId, items);
            });
        }

        /// <summary>
        /// riskDescription is forwarded unchanged, and any validation of it is left to _base.
        /// </summary>
        public async System.Threading.Tasks.Task CreateRiskTicketForOrganizationUserAsync(int itemId, int accountId, string riskDescription)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.CreateRiskTicketForOrganizationUser(itemId, accountId, riskDescription);
            });
        }

        /// <summary>
        /// The bool from _base is returned unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> OrganizationUserIsRiskyAsync(int itemId, int accountId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.OrganizationUserIsRisky(itemId, accountId);
            });
        }

        /// <summary>
        /// The int from _base is returned as is; any reserved value for "no ticket" is whatever
        /// _base uses.
        /// </summary>
        public async System.Threading.Tasks.Task<int> GetOrganizationUserRiskyTicketIdAsync(int itemId, int accountId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetOrganizationUserRiskyTicketId(itemId, accountId);
            });
        }

        /// <summary>
        /// The accountIds array reaches _base without conversion, and the Dictionary from _base is
        /// returned as the same instance.
        /// </summary>
        public async System.Threading.Tasks.Task<Dictionary<int, int>> GetOrganizationUserRiskyTicketIdsAsync(int itemId, int[] accountIds)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetOrganizationUserRiskyTicketIds(itemId, accountIds);
            });
        }

        /// <summary>
        /// Keyed by the same itemId and accountId pair that the create and lookup methods use.
        /// </summary>
        public async System.Threading.Tasks.Task CloseRiskTicketForOrganizationUserAsync(int itemId, int accountId)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                _base.CloseRiskTicketForOrganizationUser(itemId, accountId);
            });
        }

        /// <summary>
        /// Takes no itemId; only the filter value is forwarded to _base.
        /// </summary>
        public async System.Threading.Tasks.Task<RiskyUser[]> GetActiveRiskyUsersAsync(RiskStatusFilter filter)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetActiveRiskyUsers(filter);
            });
        }

        /// <summary>
        /// userIds is forwarded as an array, without conversion.
        /// </summary>
        public async System.Threading.Tasks.Task<UserAccountEnabled[]> GetUsersAccountEnabledAsync(int itemId, string[] userIds)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetUsersAccountEnabled(itemId, userIds);
            });
        }

        /// <summary>
        /// The three arguments reach _base in the same order they arrive.
        /// </summary>
        public async System.Threading.Tasks.Task<SecurityPolicy> GetSecurityPolicyAsync(int itemId, string subscriptionId, string tenantId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetSecurityPolicy(itemId, subscriptionId, tenantId);
            });
        }

        public async System.Threading.Tasks.Task UpdateSecurityPolicySecurityContactEmailsAsync(int itemId, string subscriptionId, string[] securityEmails, string tenantId)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                // The argument order changes here: securityEmails is turned into a new list and
                // passed before tenantId. A null array throws inside the lambda, and the exception
                // reaches the caller at the await.
                _base.UpdateSecurityPolicySecurityContactEmails(itemId, subscriptionId, securityEmails.ToList(), tenantId);
            });
        }

        #region Microsoft Teams
        // GetTeamsUsersPaged
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.TeamsUsersPagedResult> GetTeamsUsersPagedAsync(int itemId, string filterColumn,
        string filter, string sortColumn, string sortDirection,
        int startRow, int count)
        {
            // _base.GetTeamsUsersPaged is awaited directly, so no worker thread is taken. The
            // paging values startRow and count are forwarded unchanged, with no range check here.
            return await _base.GetTeamsUsersPaged(itemId, filterColumn,
             filter, sortColumn, sortDirection,
             startRow, count);
        }

        // GetTeamsUserGeneralSettings
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUser> GetTeamsUserGeneralSettingsAsync(int itemId, int accountId)
        {
            // Forwards itemId and accountId and returns the TeamsUser from _base.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetTeamsUserGeneralSettings(itemId, accountId);
            });
        }

        // SetTeamsUserGeneralSettings
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.BoolResult> SetTeamsUserGeneralSettingsAsync(int itemId, int accountId, TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan plan)
        {
            // The plan object is passed by reference; failure is carried in the returned
            // BoolResult.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.SetTeamsUserGeneralSettings(itemId, accountId, plan);
            });
        }

        // GetTeamsUserPlan
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan> GetTeamsUserPlanAsync(int planId)
        {
            // Looks up by planId alone, with no itemId.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetTeamsUserPlan(planId);
            });
        }

        // GetTeamsUserPlanWithGlobalSettings
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan> GetTeamsUserPlanWithGlobalSettingsAsync(int itemId)
        {
            // Takes itemId, not planId, and returns a single plan from _base.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetTeamsUserPlanWithGlobalSettings(itemId);
            });
        }

        // GetTeamsUserPlans
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan[]> GetTeamsUserPlansAsync(int itemId, int customerId)
        {
            // The await-then-ToArray shape again: the plans from _base are copied into a new
            // array, and a null result throws at that point.
            return (await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetTeamsUserPlans(itemId, customerId);
            })).ToArray();
        }

        // AddTeamsUserPlan
        public async System.Threading.Tasks.Task<int> AddTeamsUserPlanAsync(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan plan)
        {
            // Returns the int from _base unchanged.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.AddTeamsUserPlan(plan);
            });
        }

        // UpdateTeamsUserPlan
        public async System.Threading.Tasks.Task<int> UpdateTeamsUserPlanAsync(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan plan)
        {
            // The int result is passed through from _base.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.UpdateTeamsUserPlan(plan);
            });
        }

        // DeleteTeamsUserPlan
        public async System.Threading.Tasks.Task<int> DeleteTeamsUserPlanAsync(int planId)
        {
            // Deletion is keyed only by planId, and the int from _base is returned as is.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.DeleteTeamsUserPlan(planId);
            });
        }

        // SetOrganizationDefaultTeamsUserPlan
        public async System.Threading.Tasks.Task<int> SetOrganizationDefaultTeamsUserPlanAsync(int itemId, int planId)
        {
            // Forwards itemId and planId, in that order, and returns the int from _base.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.SetOrganizationDefaultTeamsUserPlan(itemId, planId);
            });
        }

        // GetTeamsUsersByPlanId
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUser[]> GetTeamsUsersByPlanIdAsync(int itemId, int planId)
        {
            // Awaited directly because _base returns an awaitable, and the users are copied into a
            // new array afterwards.
            return (await _base.GetTeamsUsersByPlanId(itemId, planId)).ToArray();
        }

        // AssignTeamsUserPlanIfNeed
        public async System.Threading.Tasks.Task<bool> AssignTeamsUserPlanIfNeedAsync(string offerId, int itemId, int accountId)
        {
            // Note the argument order: offerId comes first here, ahead of itemId and accountId.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.AssignTeamsUserPlanIfNeed(offerId, itemId, accountId);
            });
        }

        // SetTeamsUserPlan
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.BoolResult> SetTeamsUserPlanAsync(int itemId, int accountId, int planId)
        {
            // Changes one account's plan; SetTeamsUserPlanMultiplyAsync forwards an array of
            // accounts instead.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.SetTeamsUserPlan(itemId, accountId, planId);
            });
        }

        // SetTeamsUserPlanMultiply
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.BoolResult> SetTeamsUserPlanMultiplyAsync(int itemId, int[] accountIds, int planId)
        {
            // accountIds is forwarded as an array, unconverted, and a single BoolResult comes back
            // for the whole batch.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.SetTeamsUserPlanMultiply(itemId, accountIds, planId);
            });
        }

        // GetTeamsPstnUsagesAll
        public async System.Threading.Tasks.Task<string[]> GetTeamsPstnUsagesAllAsync()
        {
            // Takes no arguments; the string array from _base is returned without copying.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetTeamsPstnUsagesAll();
            });
        }

        // CreateOrUpdateTeamsPolicies
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.BoolResult> CreateOrUpdateTeamsPoliciesAsync(int itemId, TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan plan)
        {
            // The plan object and itemId are forwarded, and the BoolResult from _base is returned.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.CreateOrUpdateTeamsPolicies(itemId, plan);
            });
        }

        // RunAssignTeamsUserPlanTask
        public async System.Threading.Tasks.Task<int> RunAssignTeamsUserPlanTaskAsync(int userId, int itemId, int accountId, int sourcePlanId, int destinationPlanId, bool notChangeOrgWidePolicies)
        {
            // Six arguments are forwarded in order, userId first. The int returned by _base is
            // passed back unchanged.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.RunAssignTeamsUserPlanTask(userId, itemId, accountId, sourcePlanId, destinationPlanId, notChangeOrgWidePolicies);
            });
        }
        #endregion
        // RegenerateO365ApiClientCredential
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> RegenerateO365ApiClientCredentialAsync(int itemId)
        {
            // Forwards only itemId and returns the ResultObject from _base, so failure must be
            // read from that object.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.RegenerateO365ApiClientCredential(itemId);
            });
        }

        // O365RegisterNewApiClient

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365RegisterNewApiClientResult> O365RegisterNewApiClientAsync(int itemId)
        {
            // Same Task.Run forwarding shape as RegenerateO365ApiClientCredentialAsync, but it
            // returns the O365RegisterNewApiClientResult from _base.
            return await System.Threading.Tasks.Task.Run(() =>
           {
               return _base.O365RegisterNewApiClient(itemId);
           });
        }
    }
}
