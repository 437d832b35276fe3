using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Azure subscriptions of organizations. The Azure offers are the catalogue's offers with Azure ids (O365Offers); the
/// subscription that an organization is billed by is recorded among its settings rows; subscriptions, roles and
/// orders are the tenant's, reached through the provider.
/// </summary>
public class AzureSubscriptionsController : MicrosoftOnlineSatelliteBase, IAzureSubscriptionsController
{
    internal const string SubscriptionSettingsName = "AzureCustomerSubscription";
    private readonly Tasks.ITaskManager _taskManager;
    private readonly System.ISystemController _system;

    public AzureSubscriptionsController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager, System.ISystemController system) : base(db, security, orgs)
    {
        _taskManager = taskManager;
        _system = system;
    }

    /// <summary>The organization's Azure subscription as the panel records it.</summary>
    public sealed class CustomerSubscription
    {
        public string SubscriptionId { get; set; } = "";
        public string OfferId { get; set; } = "";
        public string? FriendlyName { get; set; }
        public DateTime Attached { get; set; }
    }

    private static ResultObject Failed(string code)
    {
        var result = new ResultObject { IsSuccess = false };
        result.AddError(code);
        return result;
    }

    #region Rate cards

    /// <summary>
    /// The rate-card tables of the first commit keep no columns beyond their key, so no meter, rate or card is kept to
    /// list; the paging still answers over what is there.
    /// </summary>
    public MetersPaged GetAzureRateCadrMetersPaged(string filterColumn, string filterValue, string filterAdditionalExpression, int maximumRows, int startRowIndex, string sortColumn)
    {
        var ids = Db.AzureRateCardMeters.AsNoTracking().OrderBy(m => m.Id).Select(m => (long)m.Id).ToList();
        return new MetersPaged
        {
            RecordsCount = ids.Count,
            Meters = Page(ids, startRowIndex, maximumRows).Select(id => new Meter { Id = id }).ToArray(),
        };
    }

    /// <summary>The meter's rates, by the quantity from which each applies.</summary>
    public Rate[] GetAzureRateCardMeteRates(long meterId) =>
        Db.AzureRateCardMeterRates.AsNoTracking().Where(r => r.MeterId == meterId).Select(r => new Rate { Quantity = r.Quantity, Price = r.Rate }).ToList()
            .OrderBy(r => r.Quantity).ToArray();

    public RateCard[] GetAzureRateCards() =>
        Db.AzureRateCards.AsNoTracking().OrderBy(r => r.Id).Select(r => new RateCard { Id = r.Id }).ToArray();

    #endregion

    #region Subscriptions

    public AzureProductUpgradesEligibility CheckAzureProductUpgradeEligibility(int itemId)
    {
        TenantId(itemId);
        return new AzureProductUpgradesEligibility();
    }

    public void AssignRequiredRolesIfNotExists(int itemId) =>
        Proxy(itemId).AssignRequiredAzureSubscriptionsRolesIfNotExists(O365Settings(itemId));

    public void AssignAzureRoleToUser(int itemId, string userPrincipalName, string objectId, string roleName, string subscriptionId)
    {
        if (string.IsNullOrWhiteSpace(roleName))
            throw new ArgumentException("A role is required.", nameof(roleName));
        Proxy(itemId).AssignAzureRoleToUser(O365Settings(itemId), userPrincipalName, objectId, roleName, subscriptionId);
        _taskManager.WriteInfo(AuditSource, "ASSIGN_AZURE_ROLE", userPrincipalName ?? "", $"ItemId: {itemId}, Role: {roleName}, Subscription: {subscriptionId}");
    }

    public void DeleteAzureRoleFromUser(int itemId, string userPrincipalName, string objectId, string roleName, string subscriptionId)
    {
        Proxy(itemId).DeleteAzureRoleFromUser(O365Settings(itemId), userPrincipalName, objectId, roleName, subscriptionId);
        _taskManager.WriteInfo(AuditSource, "DELETE_AZURE_ROLE", userPrincipalName ?? "", $"ItemId: {itemId}, Role: {roleName}, Subscription: {subscriptionId}");
    }

    public AzureRoleDefinition[] GetAzureRoleDefinitions(int itemId, string subscriptionId) =>
        Proxy(itemId).GetAzureRoleDefinitions(O365Settings(itemId), subscriptionId) ?? [];

    public AzureUserRoleAssignment[] GetAzureUserRoleAssignments(int itemId, string subscriptionId) =>
        Proxy(itemId).GetAzureUserRoleAssignments(O365Settings(itemId), subscriptionId) ?? [];

    /// <summary>
    /// The recorded subscription takes the offer and name that the tenant reports for it, and the customer the budget of
    /// the organization's Azure settings; a subscription the tenant no longer has is reported as such.
    /// </summary>
    public ResultObject SyncAzureCustomerBudget(int itemId)
    {
        var record = GetOrgValue<CustomerSubscription>(itemId, SubscriptionSettingsName);
        OrgItem(itemId);
        if (record == null)
            return Failed("AZURE_SUBSCRIPTION_NOT_SET");
        var current = GetExistingAzureSubscriptions(itemId).FirstOrDefault(s => string.Equals(s.Id.ToString(), record.SubscriptionId, StringComparison.OrdinalIgnoreCase));
        if (current == null)
            return Failed("AZURE_SUBSCRIPTION_NOT_FOUND");
        record.OfferId = current.OfferId ?? record.OfferId;
        record.FriendlyName = string.IsNullOrEmpty(current.FriendlyName) ? record.FriendlyName : current.FriendlyName;
        SetOrgValue(itemId, SubscriptionSettingsName, record);
        if (O365Settings(itemId).OrganizationAzureSettings?.Budget is int budget)
            Proxy(itemId).SetCustomerBudget(Guid.Parse(TenantId(itemId)), budget);
        return new ResultObject { IsSuccess = true, AdditionalInfo = record.SubscriptionId };
    }

    /// <summary>The partner type that the user's Azure policy (its own or inherited) sets in its billing policy.</summary>
    public CloudSolutionPartnerType GetCloudSolutionPartnerType(int userId)
    {
        Security.CheckUserAccess(Db, userId);
        return (CloudSolutionPartnerType)new AzurePolicy(Users.UserSettingsStore.Load(Db, userId, Base.Users.UserSettings.AZURE_POLICY)).PartnerType;
    }

    public MosSubscription[] GetExistingAzureSubscriptions(int itemId) =>
        (Proxy(itemId).GetMosSubscriptionsSimplify(O365Settings(itemId), false) ?? []).Where(s => O365Offer.IsAzureOffer(s.OfferId)).ToArray();

    /// <summary>A subscription named by id is attached (it must be the tenant's); with none, the offer is ordered.</summary>
    public ResultObject AddOrAttachAzureSubscription(int itemId, string azureOfferId, int userId, string subscriptionId)
    {
        Security.CheckUserAccess(Db, userId);
        OrgItem(itemId);
        if (!string.IsNullOrWhiteSpace(subscriptionId))
        {
            var existing = GetExistingAzureSubscriptions(itemId).FirstOrDefault(s => string.Equals(s.Id.ToString(), subscriptionId.Trim(), StringComparison.OrdinalIgnoreCase));
            if (existing == null)
                return Failed("AZURE_SUBSCRIPTION_NOT_FOUND");
            SetOrgValue(itemId, SubscriptionSettingsName, new CustomerSubscription
            {
                SubscriptionId = existing.Id.ToString(), OfferId = existing.OfferId, FriendlyName = existing.FriendlyName, Attached = DateTime.UtcNow,
            });
            _taskManager.WriteInfo(AuditSource, "ATTACH_AZURE_SUBSCRIPTION", existing.Id.ToString(), $"ItemId: {itemId}");
            return new ResultObject { IsSuccess = true, AdditionalInfo = existing.Id.ToString() };
        }
        if (string.IsNullOrWhiteSpace(azureOfferId) || !O365Offer.IsAzureOffer(azureOfferId))
            return Failed("AZURE_OFFER_NOT_SELECTED");
        var offer = GetAzureOfferById(azureOfferId);
        if (offer == null)
            return Failed("AZURE_OFFER_NOT_FOUND");
        var settings = O365Settings(itemId);
        var proxy = Proxy(itemId);
        var before = GetExistingAzureSubscriptions(itemId).Select(s => s.Id).ToHashSet();
        using (_taskManager.StartTask(AuditSource, "ADD_AZURE_SUBSCRIPTION", azureOfferId))
            proxy.CreatMosOrder(settings, new O365Offer(offer.OfferId) { DisplayName = offer.DisplayName, OfferUrl = offer.OfferUrl }, 1);
        var created = GetExistingAzureSubscriptions(itemId).FirstOrDefault(s => !before.Contains(s.Id));
        SetOrgValue(itemId, SubscriptionSettingsName, new CustomerSubscription
        {
            SubscriptionId = created?.Id.ToString() ?? "", OfferId = offer.OfferId, FriendlyName = created?.FriendlyName ?? offer.DisplayName, Attached = DateTime.UtcNow,
        });
        return new ResultObject { IsSuccess = true, AdditionalInfo = created?.Id.ToString()! };
    }

    public PartnerSubscription GetCustomerAzureSubscription(int itemId)
    {
        var record = GetOrgValue<CustomerSubscription>(itemId, SubscriptionSettingsName);
        OrgItem(itemId);
        if (record == null)
            return null!;
        var current = string.IsNullOrEmpty(record.SubscriptionId) ? null
            : GetExistingAzureSubscriptions(itemId).FirstOrDefault(s => string.Equals(s.Id.ToString(), record.SubscriptionId, StringComparison.OrdinalIgnoreCase));
        return new PartnerSubscription
        {
            Id = record.SubscriptionId,
            OfferId = record.OfferId,
            OfferName = GetAzureOfferById(record.OfferId)?.DisplayName ?? record.OfferId,
            FriendlyName = record.FriendlyName ?? current?.FriendlyName!,
            Quantity = current?.Quantity ?? 1,
            CreationDate = current?.StartDate ?? record.Attached,
            EffectiveStartDate = current?.StartDate ?? record.Attached,
            CommitmentEndDate = current?.EndDate ?? default,
            StatusStr = current?.State.ToString() ?? "",
            AutoRenewEnabled = current?.AutoRenewEnabled ?? false,
            OrderId = current?.OrderId!,
        };
    }

    public void UpdateAzureSubscriptionFriendlyName(int itemId, string newFriendlyName)
    {
        if (string.IsNullOrWhiteSpace(newFriendlyName))
            throw new ArgumentException("A name is required.", nameof(newFriendlyName));
        OrgItem(itemId);
        var record = GetOrgValue<CustomerSubscription>(itemId, SubscriptionSettingsName)
            ?? throw new InvalidOperationException($"Organization {itemId} has no Azure subscription.");
        record.FriendlyName = newFriendlyName.Trim();
        Proxy(itemId).UpdateSubscriptionFriendlyName(TenantId(itemId), record.SubscriptionId, record.FriendlyName);
        SetOrgValue(itemId, SubscriptionSettingsName, record);
    }

    /// <summary>The organization shows the change as running until it is done.</summary>
    public int RunChangeAzureSubscriptionFriendlyNameTask(int itemId, string friendlyName)
    {
        var settings = O365Settings(itemId);
        settings.ChangingAzureSubscriptionFriendlyNameInProgress = true;
        Orgs.UpdateOrganizationO365Settings(itemId, settings);
        try
        {
            using (_taskManager.StartTask(AuditSource, "CHANGE_AZURE_SUBSCRIPTION_NAME", friendlyName ?? ""))
            {
                UpdateAzureSubscriptionFriendlyName(itemId, friendlyName!);
                Users.UserTaskLetter.Send(Db, _system, _taskManager, Security.UserId, "AzureChangeSubscriptionFriendlyNameLetter",
                    $"{OrgItem(itemId).ItemName}: the Azure subscription is named {friendlyName}", ["Organization", "Friendly name"], [[OrgItem(itemId).ItemName, friendlyName]],
                    new Dictionary<string, string?> { ["Organization"] = OrgItem(itemId).ItemName, ["FriendlyName"] = friendlyName });
            }
            return 0;
        }
        finally
        {
            settings = O365Settings(itemId);
            settings.ChangingAzureSubscriptionFriendlyNameInProgress = false;
            Orgs.UpdateOrganizationO365Settings(itemId, settings);
        }
    }

    public AzureSubscriptionModel[] GetAzureSubsciptions(int orgItemId) =>
        Proxy(orgItemId).GetAzureSubscriptions(O365Settings(orgItemId)) ?? [];

    #endregion

    #region Offers

    public AzureOffer[] GetAzureOffers() =>
        Db.O365Offers.AsNoTracking().OrderBy(o => o.DisplayName).ToList().Where(o => O365Offer.IsAzureOffer(o.OfferId))
            .Select(o => new AzureOffer { OfferId = o.OfferId, DisplayName = o.DisplayName, OfferUrl = o.OfferUrl }).ToArray();

    public AzureOffer GetAzureOfferById(string offerId) =>
        GetAzureOffers().FirstOrDefault(o => string.Equals(o.OfferId, offerId, StringComparison.OrdinalIgnoreCase))!;

    /// <summary>An offer's values, its id changed too when it holds no subscription records; an administrator's change.</summary>
    public ResultObject UpdateAzureOffer(AzureOffer offer, string offerIdBefore)
    {
        if (!Security.IsAdministrator)
            return Failed("ACCESS_DENIED");
        if (offer == null || string.IsNullOrWhiteSpace(offer.OfferId) || !O365Offer.IsAzureOffer(offer.OfferId))
            return Failed("AZURE_OFFER_INVALID");
        var key = string.IsNullOrEmpty(offerIdBefore) ? offer.OfferId : offerIdBefore;
        var row = Db.O365Offers.FirstOrDefault(o => o.OfferId == key);
        if (row == null)
        {
            Db.O365Offers.Add(new O365OffersEntity { OfferId = offer.OfferId.Trim(), DisplayName = offer.DisplayName ?? "", OfferUrl = offer.OfferUrl ?? "", UnitType = "" });
            Db.SaveChanges();
            return new ResultObject { IsSuccess = true, AdditionalInfo = offer.OfferId };
        }
        if (!string.Equals(key, offer.OfferId, StringComparison.Ordinal))
        {
            if (Db.O365Offers.Any(o => o.OfferId == offer.OfferId) || Db.O365UserLicenses.Any(l => l.OfferId == key))
                return Failed("AZURE_OFFER_IN_USE");
            Db.O365Offers.Remove(row);
            Db.SaveChanges();
            Db.O365Offers.Add(new O365OffersEntity
            {
                OfferId = offer.OfferId.Trim(), DisplayName = offer.DisplayName ?? "", OfferUrl = offer.OfferUrl ?? "",
                LicenseAgreementType = row.LicenseAgreementType, UnitType = row.UnitType, IsNotAvailableForPurchase = row.IsNotAvailableForPurchase,
            });
        }
        else
        {
            row.DisplayName = offer.DisplayName ?? "";
            row.OfferUrl = offer.OfferUrl ?? "";
        }
        Db.SaveChanges();
        return new ResultObject { IsSuccess = true, AdditionalInfo = offer.OfferId };
    }

    #endregion
}
