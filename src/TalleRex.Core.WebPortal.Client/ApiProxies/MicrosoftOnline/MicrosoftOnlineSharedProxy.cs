/*
 * Gives client-side code an implementation of IMicrosoftOnlineSharedController that does no work
 * locally. Every method passes its arguments to the inherited Post or PostNullable helper, using a
 * route made of "MicrosoftOnline/MicrosoftOnlineShared/" followed by the method's own name, and
 * returns what that helper yields. Each operation appears twice: once with only its business
 * arguments, and once that also forwards an optional cancellation token and timeout unchanged. A
 * single value is sent as the body as it is, several values are wrapped in an anonymous object,
 * and parameterless calls send a new EmptyRequest. The class keeps no state of its own; the HTTP
 * client factory and navigation manager go only to ProxyBase.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.Prices;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.MicrosoftOnline;

/// <summary>
/// The controller interface is both the generic argument of ProxyBase and the interface this class
/// implements, so the proxy can stand wherever the controller contract is expected on the client.
/// Both constructor parameters go straight to the base constructor and are not kept in any member
/// here.
/// </summary>
public class MicrosoftOnlineSharedProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IMicrosoftOnlineSharedController>(httpClientFactory, navigationManager), IMicrosoftOnlineSharedController
{

    /// <summary>
    /// Sends the organization item id alone as the body. When a caller passes only the id, C# picks
    /// this overload over the one below, because overload resolution prefers a candidate that needs
    /// no default values filled in. The longer overload is reached only when a token or timeout is
    /// actually given.
    /// </summary>
    public async Task<AzureResourceGroupUi[]> GetAzureResourceGroups(int orgItemId)
    {
        return await Post<AzureResourceGroupUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureResourceGroups",
            orgItemId);
    }


    /// <summary>
    /// Same route and body as the overload above. The token and timeout are forwarded exactly as
    /// received, so leaving both null passes null to the base Post rather than a default token or
    /// duration.
    /// </summary>
    public async Task<AzureResourceGroupUi[]> GetAzureResourceGroups(int orgItemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<AzureResourceGroupUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureResourceGroups",
            orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// The route segment is written out by hand rather than derived from the method, so it must
    /// keep matching the server action name character for character. A mismatch would be caught
    /// only when the request is sent, not at build time.
    /// </summary>
    public async Task<AzureLocationUi[]> GetAzureDomainServiceLocations(int orgItemId)
    {
        return await Post<AzureLocationUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureDomainServiceLocations",
            orgItemId);
    }


    public async Task<AzureLocationUi[]> GetAzureDomainServiceLocations(int orgItemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<AzureLocationUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureDomainServiceLocations",
            orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the boolean from the server for this org item. Nothing is cached, so each call,
    /// including repeated ones for the same id, makes its own request.
    /// </summary>
    public async Task<bool> IsO365SettingsSetUp(int orgItemId)
    {
        return await Post<bool>(
            "MicrosoftOnline/MicrosoftOnlineShared/IsO365SettingsSetUp",
            orgItemId);
    }


    public async Task<bool> IsO365SettingsSetUp(int orgItemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<bool>(
            "MicrosoftOnline/MicrosoftOnlineShared/IsO365SettingsSetUp",
            orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Same one-int body as IsO365SettingsSetUp but a different route. Confusing the two would not
    /// be caught here, because both take an int and return a bool.
    /// </summary>
    public async Task<bool> IsO365SubscriptionExists(int orgItemId)
    {
        return await Post<bool>(
            "MicrosoftOnline/MicrosoftOnlineShared/IsO365SubscriptionExists",
            orgItemId);
    }


    public async Task<bool> IsO365SubscriptionExists(int orgItemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<bool>(
            "MicrosoftOnline/MicrosoftOnlineShared/IsO365SubscriptionExists",
            orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// The domain comes back through Post, not PostNullable, like every other result in this class
    /// whose declared type is not marked nullable.
    /// </summary>
    public async Task<string> GetOnMicrosoftComDomain(int orgItemId)
    {
        return await Post<string>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetOnMicrosoftComDomain",
            orgItemId);
    }


    public async Task<string> GetOnMicrosoftComDomain(int orgItemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<string>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetOnMicrosoftComDomain",
            orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends only the org item id. GetAzureWorkspacesBySubscriptionSimplify further down returns
    /// the same element type but adds a subscription id to the body.
    /// </summary>
    public async Task<AzureWorkspaceSimplifyUi[]> GetAzureWorkspacesSimplify(int orgItemId)
    {
        return await Post<AzureWorkspaceSimplifyUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureWorkspacesSimplify",
            orgItemId);
    }


    public async Task<AzureWorkspaceSimplifyUi[]> GetAzureWorkspacesSimplify(int orgItemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<AzureWorkspaceSimplifyUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureWorkspacesSimplify",
            orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// This query takes no argument, yet a fresh EmptyRequest is still passed as the body. That
    /// keeps every route on the same Post call shape of route plus body.
    /// </summary>
    public async Task<MicrosoftProductUi[]> GetMicrosoftProducts()
    {
        return await Post<MicrosoftProductUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetMicrosoftProducts",
            new EmptyRequest());
    }


    public async Task<MicrosoftProductUi[]> GetMicrosoftProducts(CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<MicrosoftProductUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetMicrosoftProducts",
            new EmptyRequest(), cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the non-generic Post because the action returns no value. The returned task completes
    /// when the base call does, and any exception that call raises reaches the caller through the
    /// await.
    /// </summary>
    public async Task ImportMicrosoftProductsFromInternet()
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/ImportMicrosoftProductsFromInternet",
            new EmptyRequest());
    }


    public async Task ImportMicrosoftProductsFromInternet(CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/ImportMicrosoftProductsFromInternet",
            new EmptyRequest(), cancellationToken, timeout);
    }

    /// <summary>
    /// Here the body is the product id string rather than an int. The proxy does not check it, so a
    /// null or empty id is sent exactly as given.
    /// </summary>
    public async Task<MicrosoftServicePlanUi[]> GetProductServicePlans(string productId)
    {
        return await Post<MicrosoftServicePlanUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetProductServicePlans",
            productId);
    }


    public async Task<MicrosoftServicePlanUi[]> GetProductServicePlans(string productId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<MicrosoftServicePlanUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetProductServicePlans",
            productId, cancellationToken, timeout);
    }

    /// <summary>
    /// The whole filter object is the body, and the paged table type comes back unchanged. The
    /// proxy adds no paging or sorting arguments of its own.
    /// </summary>
    public async Task<TablePagedDataUi<O365OfferRow>> GetO365Offers(O365OfferFilter o365OfferFilter)
    {
        return await Post<TablePagedDataUi<O365OfferRow>>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetO365Offers",
            o365OfferFilter);
    }


    public async Task<TablePagedDataUi<O365OfferRow>> GetO365Offers(O365OfferFilter o365OfferFilter, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<TablePagedDataUi<O365OfferRow>>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetO365Offers",
            o365OfferFilter, cancellationToken, timeout);
    }

    /// <summary>
    /// Parameterless like GetMicrosoftProducts, so it also sends a new EmptyRequest. The result is
    /// a plain O365OfferRow array, not the paged wrapper that GetO365Offers returns.
    /// </summary>
    public async Task<O365OfferRow[]> GetHostingPlanAddonsOffers()
    {
        return await Post<O365OfferRow[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetHostingPlanAddonsOffers",
            new EmptyRequest());
    }


    public async Task<O365OfferRow[]> GetHostingPlanAddonsOffers(CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<O365OfferRow[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetHostingPlanAddonsOffers",
            new EmptyRequest(), cancellationToken, timeout);
    }

    /// <summary>
    /// The offer id string is the only body value. Everything about prerequisites comes back in the
    /// single O365OfferWithPrerequisites result, with no further calls made here.
    /// </summary>
    public async Task<O365OfferWithPrerequisites> GetO365OfferWithAllPrerequisiteOffers(string offerId)
    {
        return await Post<O365OfferWithPrerequisites>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetO365OfferWithAllPrerequisiteOffers",
            offerId);
    }


    public async Task<O365OfferWithPrerequisites> GetO365OfferWithAllPrerequisiteOffers(string offerId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<O365OfferWithPrerequisites>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetO365OfferWithAllPrerequisiteOffers",
            offerId, cancellationToken, timeout);
    }

    /// <summary>
    /// The result type is O365OfferEditUi, the same type AddO365Offer and UpdateO365Offer send. A
    /// value read here can therefore be edited and posted back without conversion.
    /// </summary>
    public async Task<O365OfferEditUi> GetO365OfferByIdWithPrices(string offerId)
    {
        return await Post<O365OfferEditUi>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetO365OfferByIdWithPrices",
            offerId);
    }


    public async Task<O365OfferEditUi> GetO365OfferByIdWithPrices(string offerId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<O365OfferEditUi>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetO365OfferByIdWithPrices",
            offerId, cancellationToken, timeout);
    }

    /// <summary>
    /// Takes no scoping argument, unlike GetAzureResourceGroups, so only an EmptyRequest is sent.
    /// </summary>
    public async Task<O365ResourceGroupUi[]> GetAllO365ResourceGroups()
    {
        return await Post<O365ResourceGroupUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAllO365ResourceGroups",
            new EmptyRequest());
    }


    public async Task<O365ResourceGroupUi[]> GetAllO365ResourceGroups(CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<O365ResourceGroupUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAllO365ResourceGroups",
            new EmptyRequest(), cancellationToken, timeout);
    }

    /// <summary>
    /// Reads the references stored for an offer. They are written by AddOfferReferences, which
    /// takes the same offer id together with a string array.
    /// </summary>
    public async Task<O365OfferReferenceUi[]> GetOfferReferences(string offerId)
    {
        return await Post<O365OfferReferenceUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetOfferReferences",
            offerId);
    }


    public async Task<O365OfferReferenceUi[]> GetOfferReferences(string offerId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<O365OfferReferenceUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetOfferReferences",
            offerId, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends the offer id string and returns HostingPlanInfoUi entries exactly as the server lists
    /// them, without local filtering.
    /// </summary>
    public async Task<HostingPlanInfoUi[]> GetHostingPlansForO365Offer(string offerId)
    {
        return await Post<HostingPlanInfoUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetHostingPlansForO365Offer",
            offerId);
    }


    public async Task<HostingPlanInfoUi[]> GetHostingPlansForO365Offer(string offerId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<HostingPlanInfoUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetHostingPlansForO365Offer",
            offerId, cancellationToken, timeout);
    }

    /// <summary>
    /// Awaited only for completion; an add gets no result back through this proxy.
    /// </summary>
    public async Task AddO365Offer(O365OfferEditUi offer)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/AddO365Offer",
            offer);
    }


    public async Task AddO365Offer(O365OfferEditUi offer, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/AddO365Offer",
            offer, cancellationToken, timeout);
    }

    /// <summary>
    /// Same body type and call shape as AddO365Offer, so only the route decides whether the server
    /// treats the offer as new or existing.
    /// </summary>
    public async Task UpdateO365Offer(O365OfferEditUi offer)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/UpdateO365Offer",
            offer);
    }


    public async Task UpdateO365Offer(O365OfferEditUi offer, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/UpdateO365Offer",
            offer, cancellationToken, timeout);
    }

    /// <summary>
    /// The two values are wrapped in an anonymous object whose property names come from the
    /// parameter names offerId and offersToUpgrade. Renaming either parameter therefore renames the
    /// field in the body the server receives.
    /// </summary>
    public async Task AddOfferReferences(string offerId, string[] offersToUpgrade)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/AddOfferReferences",
            new
            {
                offerId,
                offersToUpgrade
            });
    }


    /// <summary>
    /// Builds the same anonymous body as the overload above. Both overloads must be changed
    /// together, or they will send differently shaped requests to one route.
    /// </summary>
    public async Task AddOfferReferences(string offerId, string[] offersToUpgrade, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/AddOfferReferences",
            new
            {
                offerId,
                offersToUpgrade
            }, cancellationToken, timeout);
    }

    /// <summary>
    /// Same id-in, reference-array-out shape as GetOfferReferences, but a separate route. The two
    /// results can hold different sets even for the same offer id.
    /// </summary>
    public async Task<O365OfferReferenceUi[]> GetServiceLevelOfferUpgrades(string offerId)
    {
        return await Post<O365OfferReferenceUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetServiceLevelOfferUpgrades",
            offerId);
    }


    public async Task<O365OfferReferenceUi[]> GetServiceLevelOfferUpgrades(string offerId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<O365OfferReferenceUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetServiceLevelOfferUpgrades",
            offerId, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the same anonymous body shape as AddOfferReferences, so the same rule about parameter
    /// names becoming field names applies. Only the route tells the two actions apart.
    /// </summary>
    public async Task AddServiceLevelOfferUpgrades(string offerId, string[] offersToUpgrade)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/AddServiceLevelOfferUpgrades",
            new
            {
                offerId,
                offersToUpgrade
            });
    }


    public async Task AddServiceLevelOfferUpgrades(string offerId, string[] offersToUpgrade, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/AddServiceLevelOfferUpgrades",
            new
            {
                offerId,
                offersToUpgrade
            }, cancellationToken, timeout);
    }

    /// <summary>
    /// Deletion sends just the id string and ends without a result, so a caller learns of a refusal
    /// only through an exception from the base call.
    /// </summary>
    public async Task DeleteO365Offer(string offerId)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/DeleteO365Offer",
            offerId);
    }


    public async Task DeleteO365Offer(string offerId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/DeleteO365Offer",
            offerId, cancellationToken, timeout);
    }

    /// <summary>
    /// Takes the same O365OfferFilter type as GetO365Offers, so the filter already built for the
    /// table can be reused for the export. The bytes are read through PostNullable rather than
    /// Post.
    /// </summary>
    public async Task<byte[]> GetO365OffersExcelData(O365OfferFilter filter)
    {
        return await PostNullable<byte[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetO365OffersExcelData",
            filter);
    }


    /// <summary>
    /// Keeps the same PostNullable call as the overload above, so both overloads read the reply the
    /// same way.
    /// </summary>
    public async Task<byte[]> GetO365OffersExcelData(O365OfferFilter filter, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await PostNullable<byte[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetO365OffersExcelData",
            filter, cancellationToken, timeout);
    }

    /// <summary>
    /// The route repeats the method name exactly as it is spelled, which the server-side action
    /// name has to match.
    /// </summary>
    public async Task<TablePagedDataUi<MeterRow>> GetAzureRateCadrMetersPaged(MeterFilter filter)
    {
        return await Post<TablePagedDataUi<MeterRow>>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureRateCadrMetersPaged",
            filter);
    }


    public async Task<TablePagedDataUi<MeterRow>> GetAzureRateCadrMetersPaged(MeterFilter filter, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<TablePagedDataUi<MeterRow>>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureRateCadrMetersPaged",
            filter, cancellationToken, timeout);
    }

    /// <summary>
    /// Each rate card comes back as a KeyValueUi pair. The proxy passes the array through without
    /// reshaping it.
    /// </summary>
    public async Task<KeyValueUi[]> GetAzureRateCards()
    {
        return await Post<KeyValueUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureRateCards",
            new EmptyRequest());
    }


    public async Task<KeyValueUi[]> GetAzureRateCards(CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<KeyValueUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureRateCards",
            new EmptyRequest(), cancellationToken, timeout);
    }

    /// <summary>
    /// The meter id is a long, unlike the int ids used elsewhere in this class, so the body carries
    /// a 64-bit number. The route again repeats the method name letter for letter.
    /// </summary>
    public async Task<RateUi[]> GetAzureRateCardMeteRates(long meterId)
    {
        return await Post<RateUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureRateCardMeteRates",
            meterId);
    }


    public async Task<RateUi[]> GetAzureRateCardMeteRates(long meterId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<RateUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureRateCardMeteRates",
            meterId, cancellationToken, timeout);
    }

    /// <summary>
    /// The four values, including the onlyActiveUsers flag, are packed into one anonymous object
    /// named after the parameters. The server's answer comes back as a single PublishingResultUi.
    /// </summary>
    public async Task<PublishingResultUi> CheckPublishingOfAzureAlertTemplate(int userId, int organizationItemId,
        int templateId, bool onlyActiveUsers)
    {
        return await Post<PublishingResultUi>(
            "MicrosoftOnline/MicrosoftOnlineShared/CheckPublishingOfAzureAlertTemplate",
            new
            {
                userId, organizationItemId, templateId, onlyActiveUsers
            });
    }


    public async Task<PublishingResultUi> CheckPublishingOfAzureAlertTemplate(int userId, int organizationItemId, int templateId, bool onlyActiveUsers, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<PublishingResultUi>(
            "MicrosoftOnline/MicrosoftOnlineShared/CheckPublishingOfAzureAlertTemplate",
            new
            {
                userId, organizationItemId, templateId, onlyActiveUsers
            }, cancellationToken, timeout);
    }

    /// <summary>
    /// The filter object is the whole body, and the reply is one TablePagedDataUi of
    /// AlertTemplateRow, exactly as for the other paged queries here.
    /// </summary>
    public async Task<TablePagedDataUi<AlertTemplateRow>> GetAzureAlertTemplatesPaged(AlertTemplatesFilter filter)
    {
        return await Post<TablePagedDataUi<AlertTemplateRow>>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureAlertTemplatesPaged",
            filter);
    }


    public async Task<TablePagedDataUi<AlertTemplateRow>> GetAzureAlertTemplatesPaged(AlertTemplatesFilter filter, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<TablePagedDataUi<AlertTemplateRow>>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureAlertTemplatesPaged",
            filter, cancellationToken, timeout);
    }

    /// <summary>
    /// The template id travels under the field name id, not templateId as in the template getters,
    /// because anonymous-object field names follow the parameter names. The user id is sent
    /// alongside it.
    /// </summary>
    public async Task DeleteAzureAlertTemplate(int userId, int id)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/DeleteAzureAlertTemplate",
            new
            {
                userId,
                id
            });
    }


    public async Task DeleteAzureAlertTemplate(int userId, int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/DeleteAzureAlertTemplate",
            new
            {
                userId,
                id
            }, cancellationToken, timeout);
    }

    /// <summary>
    /// All four values are always sent, with the strings exactly as given, null included. The proxy
    /// does not check whether resourceGroup or locationForNewResourceGroup is filled in.
    /// </summary>
    public async Task CreateOrUpdateAzureAlertRules(int organizationItemId, string resourceGroup,
        string locationForNewResourceGroup, int templateId)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/CreateOrUpdateAzureAlertRules",
            new
            {
                organizationItemId,
                resourceGroup,
                locationForNewResourceGroup,
                templateId
            });
    }


    public async Task CreateOrUpdateAzureAlertRules(int organizationItemId, string resourceGroup, string locationForNewResourceGroup, int templateId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/CreateOrUpdateAzureAlertRules",
            new
            {
                organizationItemId,
                resourceGroup,
                locationForNewResourceGroup,
                templateId
            }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the server's string array for the org item; the proxy neither filters nor sorts it.
    /// </summary>
    public async Task<string[]> SyncAlertRulesFromAzure(int organizationItemId)
    {
        return await Post<string[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/SyncAlertRulesFromAzure",
            organizationItemId);
    }


    public async Task<string[]> SyncAlertRulesFromAzure(int organizationItemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<string[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/SyncAlertRulesFromAzure",
            organizationItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// The body field is named provideNameSpace, spelled exactly as the parameter, so the
    /// server-side binding must use that same spelling. It is sent together with organizationItemId
    /// and resourceTypeName.
    /// </summary>
    public async Task<AzureLocationUi[]> GetAzureLocations(int organizationItemId, string provideNameSpace,
        string resourceTypeName)
    {
        return await Post<AzureLocationUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureLocations",
            new
            {
                organizationItemId,
                provideNameSpace,
                resourceTypeName
            });
    }


    public async Task<AzureLocationUi[]> GetAzureLocations(int organizationItemId, string provideNameSpace, string resourceTypeName, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<AzureLocationUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureLocations",
            new
            {
                organizationItemId,
                provideNameSpace,
                resourceTypeName
            }, cancellationToken, timeout);
    }

    /// <summary>
    /// Only the user id is sent, and the tenants come back as plain strings.
    /// </summary>
    public async Task<string[]> GetAzureTenants(int userId)
    {
        return await Post<string[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureTenants",
            userId);
    }


    public async Task<string[]> GetAzureTenants(int userId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<string[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureTenants",
            userId, cancellationToken, timeout);
    }

    /// <summary>
    /// The tenant is sent as an int under the name tenant, next to userId in one anonymous body.
    /// </summary>
    public async Task<string[]> GetAllAzureResourcesTypesOfTenants(int userId, int tenant)
    {
        return await Post<string[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAllAzureResourcesTypesOfTenants",
            new
            {
                userId,
                tenant
            });
    }


    public async Task<string[]> GetAllAzureResourcesTypesOfTenants(int userId, int tenant, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<string[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAllAzureResourcesTypesOfTenants",
            new
            {
                userId,
                tenant
            }, cancellationToken, timeout);
    }

    /// <summary>
    /// The resource type string goes with the user id. No tenant value is part of this body, unlike
    /// GetAzureMetricDefinitions below.
    /// </summary>
    public async Task<ActivityLogOperationUi[]> GetAzureActivityLogOperations(int userId, string resourceType)
    {
        return await Post<ActivityLogOperationUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureActivityLogOperations",
            new
            {
                userId,
                resourceType
            });
    }


    public async Task<ActivityLogOperationUi[]> GetAzureActivityLogOperations(int userId, string resourceType, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<ActivityLogOperationUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureActivityLogOperations",
            new
            {
                userId,
                resourceType
            }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends three fields, userId, tenant and resourceType, named after the parameters. The order
    /// inside the anonymous object does not affect which field each value lands in.
    /// </summary>
    public async Task<MetricDefinitionUi[]> GetAzureMetricDefinitions(int userId, int tenant, string resourceType)
    {
        return await Post<MetricDefinitionUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureMetricDefinitions",
            new
            {
                userId,
                tenant,
                resourceType
            });
    }


    public async Task<MetricDefinitionUi[]> GetAzureMetricDefinitions(int userId, int tenant, string resourceType, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<MetricDefinitionUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureMetricDefinitions",
            new
            {
                userId,
                tenant,
                resourceType
            }, cancellationToken, timeout);
    }

    /// <summary>
    /// This and the next four template getters share an int-in, AlertTemplateUi-out shape, so only
    /// the route tells them apart. The proxy cannot detect a call made to the wrong one of them.
    /// </summary>
    public async Task<AlertTemplateUi> GetAzureAlertTemplate(int templateId)
    {
        return await Post<AlertTemplateUi>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureAlertTemplate",
            templateId);
    }


    public async Task<AlertTemplateUi> GetAzureAlertTemplate(int templateId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<AlertTemplateUi>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureAlertTemplate",
            templateId, cancellationToken, timeout);
    }

    /// <summary>
    /// Takes just the user id; saved searches come back as SavedSearchUi entries, unchanged.
    /// </summary>
    public async Task<SavedSearchUi[]> GetAzureSavedSearches(int userId)
    {
        return await Post<SavedSearchUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureSavedSearches",
            userId);
    }


    public async Task<SavedSearchUi[]> GetAzureSavedSearches(int userId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<SavedSearchUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureSavedSearches",
            userId, cancellationToken, timeout);
    }

    /// <summary>
    /// Same body and result type as GetAzureAlertTemplate; only the route segment differs.
    /// </summary>
    public async Task<AlertTemplateUi> GetAzureActivityLogAlertTemplate(int templateId)
    {
        return await Post<AlertTemplateUi>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureActivityLogAlertTemplate",
            templateId);
    }


    public async Task<AlertTemplateUi> GetAzureActivityLogAlertTemplate(int templateId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<AlertTemplateUi>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureActivityLogAlertTemplate",
            templateId, cancellationToken, timeout);
    }

    /// <summary>
    /// Same shape as the activity-log getter above. Which kind of template the server looks up is
    /// fixed solely by this route.
    /// </summary>
    public async Task<AlertTemplateUi> GetAzureMetricAlertTemplate(int templateId)
    {
        return await Post<AlertTemplateUi>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureMetricAlertTemplate",
            templateId);
    }


    public async Task<AlertTemplateUi> GetAzureMetricAlertTemplate(int templateId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<AlertTemplateUi>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureMetricAlertTemplate",
            templateId, cancellationToken, timeout);
    }

    /// <summary>
    /// Completes the set of AlertTemplateUi getters keyed by template id; its route matches
    /// AddOrUpdateAzureLogAlertActionTemplate further down.
    /// </summary>
    public async Task<AlertTemplateUi> GetAzureLogAlertActionTemplate(int templateId)
    {
        return await Post<AlertTemplateUi>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureLogAlertActionTemplate",
            templateId);
    }


    public async Task<AlertTemplateUi> GetAzureLogAlertActionTemplate(int templateId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<AlertTemplateUi>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureLogAlertActionTemplate",
            templateId, cancellationToken, timeout);
    }

    /// <summary>
    /// The result type is nullable and the reply is read through PostNullable, so a caller must
    /// handle a null template for a name. The user id and name go together in one anonymous body.
    /// </summary>
    public async Task<AlertTemplateUi?> GetAzureAlertTemplateByName(int userId, string name)
    {
        return await PostNullable<AlertTemplateUi?>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureAlertTemplateByName",
            new
            {
                userId,
                name
            });
    }


    /// <summary>
    /// Both overloads use PostNullable with the nullable template type; changing only one of them
    /// would make the two disagree about a missing template.
    /// </summary>
    public async Task<AlertTemplateUi?> GetAzureAlertTemplateByName(int userId, string name, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await PostNullable<AlertTemplateUi?>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureAlertTemplateByName",
            new
            {
                userId,
                name
            }, cancellationToken, timeout);
    }

    /// <summary>
    /// One AlertTemplateUi type serves activity-log, metric and log-alert-action templates, and
    /// only the route chooses the kind. Calling the wrong add-or-update method sends the template
    /// to a different server action without any error here.
    /// </summary>
    public async Task AddOrUpdateAzureActivityLogAlertTemplate(AlertTemplateUi template)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/AddOrUpdateAzureActivityLogAlertTemplate",
            template);
    }


    public async Task AddOrUpdateAzureActivityLogAlertTemplate(AlertTemplateUi template, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/AddOrUpdateAzureActivityLogAlertTemplate",
            template, cancellationToken, timeout);
    }

    /// <summary>
    /// Same body type as the activity-log method above, so the route alone makes this a metric
    /// template save.
    /// </summary>
    public async Task AddOrUpdateAzureMetricAlertTemplate(AlertTemplateUi template)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/AddOrUpdateAzureMetricAlertTemplate",
            template);
    }


    public async Task AddOrUpdateAzureMetricAlertTemplate(AlertTemplateUi template, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/AddOrUpdateAzureMetricAlertTemplate",
            template, cancellationToken, timeout);
    }

    /// <summary>
    /// Pairs with GetAzureLogAlertActionTemplate: a template read from there can be posted back
    /// here unchanged.
    /// </summary>
    public async Task AddOrUpdateAzureLogAlertActionTemplate(AlertTemplateUi template)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/AddOrUpdateAzureLogAlertActionTemplate",
            template);
    }


    public async Task AddOrUpdateAzureLogAlertActionTemplate(AlertTemplateUi template, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/AddOrUpdateAzureLogAlertActionTemplate",
            template, cancellationToken, timeout);
    }

    /// <summary>
    /// The DateTime is placed in the anonymous body as given. The proxy does no time-zone
    /// conversion, so the caller decides what kind of value it carries.
    /// </summary>
    public async Task SetMinAzureBillingDate(int packageId, DateTime minAzureBillingDate)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/SetMinAzureBillingDate",
            new
            {
                packageId,
                minAzureBillingDate
            });
    }


    public async Task SetMinAzureBillingDate(int packageId, DateTime minAzureBillingDate, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/SetMinAzureBillingDate",
            new
            {
                packageId,
                minAzureBillingDate
            }, cancellationToken, timeout);
    }

    /// <summary>
    /// Narrows the query of GetAzureWorkspacesSimplify by adding the subscription id to the body.
    /// The two values travel as orgItemId and subscriptionId.
    /// </summary>
    public async Task<AzureWorkspaceSimplifyUi[]> GetAzureWorkspacesBySubscriptionSimplify(int orgItemId,
        string subscriptionId)
    {
        return await Post<AzureWorkspaceSimplifyUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureWorkspacesBySubscriptionSimplify",
            new
            {
                orgItemId,
                subscriptionId
            });
    }


    public async Task<AzureWorkspaceSimplifyUi[]> GetAzureWorkspacesBySubscriptionSimplify(int orgItemId, string subscriptionId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<AzureWorkspaceSimplifyUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureWorkspacesBySubscriptionSimplify",
            new
            {
                orgItemId,
                subscriptionId
            }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends only the org item id and returns AzureSubscriptionUi entries exactly as the server
    /// lists them.
    /// </summary>
    public async Task<AzureSubscriptionUi[]> GetAzureSubscriptions(int orgItemId)
    {
        return await Post<AzureSubscriptionUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureSubscriptions",
            orgItemId);
    }


    public async Task<AzureSubscriptionUi[]> GetAzureSubscriptions(int orgItemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<AzureSubscriptionUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetAzureSubscriptions",
            orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// The cast to object fixes the static type of the body argument, so overload resolution treats
    /// the whole array as one body value. The content is sent without being parsed or checked here.
    /// </summary>
    public async Task ImportSoftwareOffers(byte[] softwareCsvData)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/ImportSoftwareOffers",
            (object)softwareCsvData);
    }


    /// <summary>
    /// Keeps the same cast as the overload above, so both overloads bind the array the same way.
    /// </summary>
    public async Task ImportSoftwareOffers(byte[] softwareCsvData, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
            "MicrosoftOnline/MicrosoftOnlineShared/ImportSoftwareOffers",
            (object)softwareCsvData, cancellationToken, timeout);
    }

    /// <summary>
    /// Another one-int, bool-result query; like IsO365SubscriptionExists it is answered entirely by
    /// the server on every call.
    /// </summary>
    public async Task<bool> HasMicrosoftOnlineService(int orgItemId)
    {
        return await Post<bool>(
            "MicrosoftOnline/MicrosoftOnlineShared/HasMicrosoftOnlineService",
            orgItemId);
    }


    public async Task<bool> HasMicrosoftOnlineService(int orgItemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<bool>(
            "MicrosoftOnline/MicrosoftOnlineShared/HasMicrosoftOnlineService",
            orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Parameterless, so it sends a new EmptyRequest. The answer is not tied to any org item or
    /// user.
    /// </summary>
    public async Task<bool> IsMsolServiceConfigured()
    {
        return await Post<bool>(
            "MicrosoftOnline/MicrosoftOnlineShared/IsMsolServiceConfigured",
            new EmptyRequest());
    }


    public async Task<bool> IsMsolServiceConfigured(CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<bool>(
            "MicrosoftOnline/MicrosoftOnlineShared/IsMsolServiceConfigured",
            new EmptyRequest(), cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the Autopilot profiles for the org item as IntuneWindowsAutopilotProfileUi entries,
    /// with no local filtering.
    /// </summary>
    public async Task<IntuneWindowsAutopilotProfileUi[]> GetWindowsAutopilotProfiles(int orgItemId)
    {
        return await Post<IntuneWindowsAutopilotProfileUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetWindowsAutopilotProfiles",
            orgItemId);
    }


    public async Task<IntuneWindowsAutopilotProfileUi[]> GetWindowsAutopilotProfiles(int orgItemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<IntuneWindowsAutopilotProfileUi[]>(
            "MicrosoftOnline/MicrosoftOnlineShared/GetWindowsAutopilotProfiles",
            orgItemId, cancellationToken, timeout);
    }
}
