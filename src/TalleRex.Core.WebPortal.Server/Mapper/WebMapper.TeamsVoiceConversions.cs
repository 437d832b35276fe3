/*
 * Converts lists of web portal DTOs into the list types of the enterprise server and provider
 * layers, as private extension methods on the WebMapper partial class. Every method has the same
 * shape: a null source becomes a new empty list, otherwise each element goes through a per-element
 * To... conversion and ToList collects the results at once. The methods come in pairs with
 * identical bodies and the same source and target types, so an edit to one method of a pair does
 * not carry over to its partner.
 */
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {

        /// <summary>
        /// A null price list yields an empty list rather than null, so callers can iterate or count
        /// without checking. For example, three edit models yield three ProductPrice objects in the
        /// same order, and null yields Count 0. ToList runs the conversions immediately, so adding
        /// or removing items in the source afterwards does not change which items the returned list
        /// holds.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.Ecommerce.ProductPrice> AsAutoMapper391(this List<TalleRex.Core.WebPortal.Dto.Ecommerce.ProductPriceEditModel> source) => source != null ? source.Select(x => x.ToProductPrice()).ToList() : new List<TalleRex.EnterpriseServer.Base.Ecommerce.ProductPrice>();
        /// <summary>
        /// Identical body to AsAutoMapper391, with the same input and output types, so either name
        /// gives the same result.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.Ecommerce.ProductPrice> AsAutoMapper392(this List<TalleRex.Core.WebPortal.Dto.Ecommerce.ProductPriceEditModel> source) => source != null ? source.Select(x => x.ToProductPrice()).ToList() : new List<TalleRex.EnterpriseServer.Base.Ecommerce.ProductPrice>();
        /// <summary>
        /// Maps quantity intervals one by one through ToProductPriceQuantityInterval. A null list
        /// and an empty list both give a new empty list, so the caller sees the two cases the same
        /// way.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.Ecommerce.ProductPriceQuantityInterval> AsAutoMapper393(this List<TalleRex.Core.WebPortal.Dto.Ecommerce.ProductPriceQuantityIntervalEditModel> source) => source != null ? source.Select(x => x.ToProductPriceQuantityInterval()).ToList() : new List<TalleRex.EnterpriseServer.Base.Ecommerce.ProductPriceQuantityInterval>();
        /// <summary>
        /// Same null and ordering rules as AsAutoMapper393, with an identical body.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.Ecommerce.ProductPriceQuantityInterval> AsAutoMapper394(this List<TalleRex.Core.WebPortal.Dto.Ecommerce.ProductPriceQuantityIntervalEditModel> source) => source != null ? source.Select(x => x.ToProductPriceQuantityInterval()).ToList() : new List<TalleRex.EnterpriseServer.Base.Ecommerce.ProductPriceQuantityInterval>();
        /// <summary>
        /// Turns each EOAccount into an ExchangeOnlineAccount; the result has exactly as many items
        /// as the source, and item i comes from source item i.
        /// </summary>
        private static List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount> AsAutoMapper395(this List<TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOAccount> source) => source != null ? source.Select(x => x.ToExchangeOnlineAccount()).ToList() : new List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount>();
        /// <summary>
        /// Identical to AsAutoMapper395: EOAccount items become ExchangeOnlineAccount items, with
        /// an empty list on null.
        /// </summary>
        private static List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount> AsAutoMapper396(this List<TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOAccount> source) => source != null ? source.Select(x => x.ToExchangeOnlineAccount()).ToList() : new List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount>();
        /// <summary>
        /// Takes the same EOAccount element type as AsAutoMapper395 but builds distribution groups
        /// through ToExchangeOnlineDistributionGroup. The method the caller picks therefore decides
        /// which target type a given account list becomes.
        /// </summary>
        private static List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroup> AsAutoMapper397(this List<TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOAccount> source) => source != null ? source.Select(x => x.ToExchangeOnlineDistributionGroup()).ToList() : new List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroup>();
        /// <summary>
        /// Identical to AsAutoMapper397: EOAccount items become distribution groups, with an empty
        /// list on null.
        /// </summary>
        private static List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroup> AsAutoMapper398(this List<TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOAccount> source) => source != null ? source.Select(x => x.ToExchangeOnlineDistributionGroup()).ToList() : new List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroup>();
        /// <summary>
        /// Microsoft 365 group UI models are converted one for one by ToMicrosoft365Group; a null
        /// source produces an empty list rather than null.
        /// </summary>
        private static List<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.Microsoft365Group> AsAutoMapper399(this List<TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365GroupUi> source) => source != null ? source.Select(x => x.ToMicrosoft365Group()).ToList() : new List<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.Microsoft365Group>();
        private static List<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.Microsoft365Group> AsAutoMapper400(this List<TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365GroupUi> source) => source != null ? source.Select(x => x.ToMicrosoft365Group()).ToList() : new List<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.Microsoft365Group>();
        /// <summary>
        /// Each Safe Links URL UI entry becomes an EsSafeLinksDoNotRewriteUrlsModel, keeping the
        /// source order; null input returns an empty list.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.HostedSolution.EsSafeLinksDoNotRewriteUrlsModel> AsAutoMapper401(this List<TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecuritySafeLinksUrlsUi> source) => source != null ? source.Select(x => x.ToEsSafeLinksDoNotRewriteUrlsModel()).ToList() : new List<TalleRex.EnterpriseServer.Base.HostedSolution.EsSafeLinksDoNotRewriteUrlsModel>();
        private static List<TalleRex.EnterpriseServer.Base.HostedSolution.EsSafeLinksDoNotRewriteUrlsModel> AsAutoMapper402(this List<TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecuritySafeLinksUrlsUi> source) => source != null ? source.Select(x => x.ToEsSafeLinksDoNotRewriteUrlsModel()).ToList() : new List<TalleRex.EnterpriseServer.Base.HostedSolution.EsSafeLinksDoNotRewriteUrlsModel>();
        /// <summary>
        /// Emergency number UI entries map one for one to EmergencyNumber in the same order. A null
        /// list yields an empty list, so the result can be passed on without a null check.
        /// </summary>
        private static List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.EmergencyNumber> AsAutoMapper403(this List<TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.EmergencyNumberUi> source) => source != null ? source.Select(x => x.ToEmergencyNumber()).ToList() : new List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.EmergencyNumber>();
        private static List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.EmergencyNumber> AsAutoMapper404(this List<TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.EmergencyNumberUi> source) => source != null ? source.Select(x => x.ToEmergencyNumber()).ToList() : new List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.EmergencyNumber>();
        /// <summary>
        /// Normalization rule UI entries are converted element by element through
        /// ToNormalizationRule, and the output keeps the source order and count.
        /// </summary>
        private static List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.NormalizationRule> AsAutoMapper405(this List<TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.NormalizationRuleUi> source) => source != null ? source.Select(x => x.ToNormalizationRule()).ToList() : new List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.NormalizationRule>();
        private static List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.NormalizationRule> AsAutoMapper406(this List<TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.NormalizationRuleUi> source) => source != null ? source.Select(x => x.ToNormalizationRule()).ToList() : new List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.NormalizationRule>();
        /// <summary>
        /// PSTN usage UI entries map through ToOnlinePstnUsage under the same null-to-empty rule as
        /// the other methods.
        /// </summary>
        private static List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.OnlinePstnUsage> AsAutoMapper407(this List<TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.OnlinePstnUsageUi> source) => source != null ? source.Select(x => x.ToOnlinePstnUsage()).ToList() : new List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.OnlinePstnUsage>();
        private static List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.OnlinePstnUsage> AsAutoMapper408(this List<TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.OnlinePstnUsageUi> source) => source != null ? source.Select(x => x.ToOnlinePstnUsage()).ToList() : new List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.OnlinePstnUsage>();
        /// <summary>
        /// The fallback uses the short name SiteListPermission. It resolves through the
        /// SharePointOnline using directive to the same type as the declared return type.
        /// </summary>
        private static List<TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteListPermission> AsAutoMapper409(this List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser.SiteListPermissionUi> source) => source != null ? source.Select(x => x.ToSiteListPermission()).ToList() : new List<SiteListPermission>();
        /// <summary>
        /// Same body as AsAutoMapper409, including the short-name fallback list.
        /// </summary>
        private static List<TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteListPermission> AsAutoMapper410(this List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser.SiteListPermissionUi> source) => source != null ? source.Select(x => x.ToSiteListPermission()).ToList() : new List<SiteListPermission>();
        /// <summary>
        /// RDS collection creation models become RdsCollection objects one for one, and null input
        /// gives an empty list.
        /// </summary>
        private static List<TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection> AsAutoMapper411(this List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser.UserRdsCollectionCreationModel> source) => source != null ? source.Select(x => x.ToRdsCollection()).ToList() : new List<TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection>();
        /// <summary>
        /// Identical to AsAutoMapper411, with the same source and target types.
        /// </summary>
        private static List<TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection> AsAutoMapper412(this List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser.UserRdsCollectionCreationModel> source) => source != null ? source.Select(x => x.ToRdsCollection()).ToList() : new List<TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection>();

    }
}
