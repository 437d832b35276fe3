namespace TalleRex.Core.WebPortal.Controllers.MicrosoftOnline
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.Prices;

    /// <summary>
    /// Actions of the WebPortal server's MicrosoftOnlineSharedController, called by the client through its proxy.
    /// </summary>
    public interface IMicrosoftOnlineSharedController
    {
        Task<AzureResourceGroupUi[]> GetAzureResourceGroups(int orgItemId);

        Task<AzureLocationUi[]> GetAzureDomainServiceLocations(int orgItemId);

        Task<bool> IsO365SettingsSetUp(int orgItemId);

        Task<bool> IsO365SubscriptionExists(int orgItemId);

        Task<string> GetOnMicrosoftComDomain(int orgItemId);

        Task<AzureWorkspaceSimplifyUi[]> GetAzureWorkspacesSimplify(int orgItemId);

        Task<MicrosoftProductUi[]> GetMicrosoftProducts();

        Task ImportMicrosoftProductsFromInternet();

        Task<MicrosoftServicePlanUi[]> GetProductServicePlans(string productId);

        Task<TablePagedDataUi<O365OfferRow>> GetO365Offers(O365OfferFilter o365OfferFilter);

        Task<O365OfferRow[]> GetHostingPlanAddonsOffers();

        Task<O365OfferWithPrerequisites> GetO365OfferWithAllPrerequisiteOffers(string offerId);

        Task<O365OfferEditUi> GetO365OfferByIdWithPrices(string offerId);

        Task<O365ResourceGroupUi[]> GetAllO365ResourceGroups();

        Task<O365OfferReferenceUi[]> GetOfferReferences(string offerId);

        Task<HostingPlanInfoUi[]> GetHostingPlansForO365Offer(string offerId);

        Task AddO365Offer(O365OfferEditUi offer);

        Task UpdateO365Offer(O365OfferEditUi offer);

        Task AddOfferReferences(string offerId, string[] offersToUpgrade);

        Task<O365OfferReferenceUi[]> GetServiceLevelOfferUpgrades(string offerId);

        Task AddServiceLevelOfferUpgrades(string offerId, string[] offersToUpgrade);

        Task DeleteO365Offer(string offerId);

        Task<byte[]> GetO365OffersExcelData(O365OfferFilter filter);

        Task<TablePagedDataUi<MeterRow>> GetAzureRateCadrMetersPaged(MeterFilter filter);

        Task<KeyValueUi[]> GetAzureRateCards();

        Task<RateUi[]> GetAzureRateCardMeteRates(long meterId);

        Task<PublishingResultUi> CheckPublishingOfAzureAlertTemplate(int userId, int organizationItemId, int templateId, bool onlyActiveUsers);

        Task<TablePagedDataUi<AlertTemplateRow>> GetAzureAlertTemplatesPaged(AlertTemplatesFilter filter);

        Task DeleteAzureAlertTemplate(int userId, int id);

        Task CreateOrUpdateAzureAlertRules(int organizationItemId, string resourceGroup, string locationForNewResourceGroup, int templateId);

        Task<string[]> SyncAlertRulesFromAzure(int organizationItemId);

        Task<AzureLocationUi[]> GetAzureLocations(int organizationItemId, string provideNameSpace, string resourceTypeName);

        Task<string[]> GetAzureTenants(int userId);

        Task<string[]> GetAllAzureResourcesTypesOfTenants(int userId, int tenant);

        Task<ActivityLogOperationUi[]> GetAzureActivityLogOperations(int userId, string resourceType);

        Task<MetricDefinitionUi[]> GetAzureMetricDefinitions(int userId, int tenant, string resourceType);

        Task<AlertTemplateUi> GetAzureAlertTemplate(int templateId);

        Task<SavedSearchUi[]> GetAzureSavedSearches(int userId);

        Task<AlertTemplateUi> GetAzureActivityLogAlertTemplate(int templateId);

        Task<AlertTemplateUi> GetAzureMetricAlertTemplate(int templateId);

        Task<AlertTemplateUi> GetAzureLogAlertActionTemplate(int templateId);

        Task<AlertTemplateUi?> GetAzureAlertTemplateByName(int userId, string name);

        Task AddOrUpdateAzureActivityLogAlertTemplate(AlertTemplateUi template);

        Task AddOrUpdateAzureMetricAlertTemplate(AlertTemplateUi template);

        Task AddOrUpdateAzureLogAlertActionTemplate(AlertTemplateUi template);

        Task SetMinAzureBillingDate(int packageId, DateTime minAzureBillingDate);

        Task<AzureWorkspaceSimplifyUi[]> GetAzureWorkspacesBySubscriptionSimplify(int orgItemId, string subscriptionId);

        Task<AzureSubscriptionUi[]> GetAzureSubscriptions(int orgItemId);

        Task ImportSoftwareOffers(byte[] softwareCsvData);

        Task<bool> HasMicrosoftOnlineService(int orgItemId);

        Task<bool> IsMsolServiceConfigured();

        Task<IntuneWindowsAutopilotProfileUi[]> GetWindowsAutopilotProfiles(int orgItemId);
    }
}
