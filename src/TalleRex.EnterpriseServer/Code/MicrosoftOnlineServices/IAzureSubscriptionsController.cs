using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureInformationProtection;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.EnterpriseServer.Models;
using System.Linq;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ActivityLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;
using TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Network;
using TalleRex.Providers.Base.MicrosoftOnlineServices.RecoveryServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ResourceManagement;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;
using TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Web;
using System.Collections.Generic;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using global::System.Data;
using RiskyUser = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUser;
using RiskStatusFilter = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskStatusFilter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Azure subscriptions of customers: rate cards, offers, role assignments and budgets. Its members come with the callers that use them.
/// </summary>
public interface IAzureSubscriptionsController
{
    TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.MetersPaged GetAzureRateCadrMetersPaged(string filterColumn, string filterValue, string filterAdditionalExpression, int maximumRows, int startRowIndex, string sortColumn);
    TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.Rate[] GetAzureRateCardMeteRates(long meterId);
    TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.RateCard[] GetAzureRateCards();
    TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.AzureProductUpgradesEligibility CheckAzureProductUpgradeEligibility(int itemId);
    void AssignRequiredRolesIfNotExists(int itemId);
    void AssignAzureRoleToUser(int itemId, string userPrincipalName, string objectId, string roleName, string subscriptionId);
    void DeleteAzureRoleFromUser(int itemId, string userPrincipalName, string objectId, string roleName, string subscriptionId);
    TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureRoleDefinition[] GetAzureRoleDefinitions(int itemId, string subscriptionId);
    TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureUserRoleAssignment[] GetAzureUserRoleAssignments(int itemId, string subscriptionId);
    TalleRex.Providers.Base.ResultObjects.ResultObject SyncAzureCustomerBudget(int itemId);
    TalleRex.EnterpriseServer.Base.Azure.CloudSolutionPartnerType GetCloudSolutionPartnerType(int userId);
    TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription[] GetExistingAzureSubscriptions(int itemId);
    TalleRex.Providers.Base.ResultObjects.ResultObject AddOrAttachAzureSubscription(int itemId, string azureOfferId, int userId, string subscriptionId);
    TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription GetCustomerAzureSubscription(int itemId);
    void UpdateAzureSubscriptionFriendlyName(int itemId, string newFriendlyName);
    int RunChangeAzureSubscriptionFriendlyNameTask(int itemId, string friendlyName);
    AzureSubscriptionModel[] GetAzureSubsciptions(int orgItemId);
    AzureOffer[] GetAzureOffers();
    AzureOffer GetAzureOfferById(string offerId);
    ResultObject UpdateAzureOffer(AzureOffer offer, string offerIdBefore);
}
