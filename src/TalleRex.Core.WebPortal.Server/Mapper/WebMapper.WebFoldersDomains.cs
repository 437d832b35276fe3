/*
 * Converts between server-side web, FTP, HTTP-header and domain objects and the portal's UI DTOs.
 * Each static partial method covers one direction, and the Mapperly source generator writes its
 * body by pairing properties with matching names. Most types have a method each way, so a value
 * can go to the UI and come back; a few go one way only. Attributes on the domain methods override
 * name matching where the two shapes use different names.
 */
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using Riok.Mapperly.Abstractions;
using DomainType = TalleRex.EnterpriseServer.Base.Servers.DomainType;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Only the UI-to-server direction is declared for web users, so user data is mapped into
        /// the server model here but not back.
        /// </summary>
        public static partial WebUser ToWebUser(Dto.Web.WebUserUi source);

        public static partial Dto.Web.WebFolderUi ToWebFolderUi(WebFolder source);

        public static partial WebFolder ToWebFolder(Dto.Web.WebFolderUi source);

        public static partial Dto.Web.WebGroupUi ToWebGroupUi(WebGroup source);

        public static partial WebGroup ToWebGroup(Dto.Web.WebGroupUi source);

        public static partial Dto.Web.HttpErrorsModeUi ToHttpErrorsModeUi(HttpErrorsMode source);
        public static partial HttpErrorsMode ToHttpErrorsMode(Dto.Web.HttpErrorsModeUi source);
        public static partial Dto.Web.HttpErrorUi ToHttpErrorUi(HttpError source);
        public static partial HttpError ToHttpError(Dto.Web.HttpErrorUi source);
        public static partial Dto.Web.HttpErrorsExistingResponseUi ToHttpErrorsExistingResponseUi(HttpErrorsExistingResponse source);
        public static partial HttpErrorsExistingResponse ToHttpErrorsExistingResponse(Dto.Web.HttpErrorsExistingResponseUi source);
        public static partial Dto.Web.HttpHeaderUi ToWebHttpHeaderUi(HttpHeader source);
        public static partial HttpHeader ToHttpHeader(Dto.Web.HttpHeaderUi source);
        /// <summary>
        /// Both sides are nullable, so a null source yields null and an unset header policy stays
        /// absent rather than becoming an empty object.
        /// </summary>
        public static partial Dto.Settings.Policies.WebPolicies.CommonHeadersUi? ToCommonHeadersUi(CommonHeaders? source);
        public static partial CommonHeaders? ToCommonHeaders(Dto.Settings.Policies.WebPolicies.CommonHeadersUi? source);

        public static partial Dto.Web.FtpAccountUi ToFtpAccountUi(FtpAccount source);

        public static partial FtpAccount ToFtpAccount(Dto.Web.FtpAccountUi source);

        public static partial Dto.Web.MimeMapUi ToMimeMapUi(MimeMap source);
        public static partial MimeMap ToMimeMap(Dto.Web.MimeMapUi source);
        public static partial Dto.Web.WebsiteHstsSettingUi ToWebsiteHstsSettingUi(WebSiteHSTSSetting source);
        public static partial WebSiteHSTSSetting ToWebSiteHSTSSetting(Dto.Web.WebsiteHstsSettingUi source);
        /// <summary>
        /// The WordPress mappings have no reverse here, so these values are only sent toward the
        /// UI.
        /// </summary>
        public static partial Dto.Web.WordpressInfoUi ToWordpressInfoUi(WordpressInfo source);
        public static partial Dto.Web.WordpressPluginStatusUi ToWordpressPluginStatusUi(WordpressPluginStatus source);

        /// <summary>
        /// Each MapProperty links a DomainInfo property to a differently named DomainUi property,
        /// for example DomainId to Id and EmailSecurity to IsEnabledEmailSecurity. Properties whose
        /// names already match are copied without an attribute.
        /// </summary>
        [MapProperty(nameof(DomainInfo.DomainId), nameof(Dto.Domain.DomainUi.Id))]
        [MapProperty(nameof(DomainInfo.DomainName), nameof(Dto.Domain.DomainUi.Name))]
        [MapProperty(nameof(DomainInfo.ZoneItemId), nameof(Dto.Domain.DomainUi.ZoneItemId))]
        [MapProperty(nameof(DomainInfo.MailDomainId), nameof(Dto.Domain.DomainUi.MailDomainId))]
        [MapProperty(nameof(DomainInfo.IsLocalRegistration), nameof(Dto.Domain.DomainUi.IsRegistered))]
        [MapProperty(nameof(DomainInfo.IsUseForInstanceAliasHostnames), nameof(Dto.Domain.DomainUi.AllowInstanceAliasHostnames))]
        [MapProperty(nameof(DomainInfo.EmailSecurity), nameof(Dto.Domain.DomainUi.IsEnabledEmailSecurity))]
        [MapProperty(nameof(DomainInfo.EmailSecurityRouteId), nameof(Dto.Domain.DomainUi.EmailSecurityRouteId))]
        [MapProperty(nameof(DomainInfo.DnsToolTip), nameof(Dto.Domain.DomainUi.DnsTooltip))]
        public static partial Dto.Domain.DomainUi ToDomainUi(DomainInfo source);
        [MapperIgnoreTarget(nameof(DomainInfo.RenewExpired))]
        [MapProperty(nameof(Dto.Domain.DomainUi.Id), nameof(DomainInfo.DomainId))]
        [MapProperty(nameof(Dto.Domain.DomainUi.Name), nameof(DomainInfo.DomainName))]
        [MapProperty(nameof(Dto.Domain.DomainUi.ZoneItemId), nameof(DomainInfo.ZoneItemId), Use = nameof(IntOrDefault))]
        [MapProperty(nameof(Dto.Domain.DomainUi.MailDomainId), nameof(DomainInfo.MailDomainId), Use = nameof(IntOrDefault))]
        [MapProperty(nameof(Dto.Domain.DomainUi.IsRegistered), nameof(DomainInfo.IsLocalRegistration))]
        [MapProperty(nameof(Dto.Domain.DomainUi.AllowInstanceAliasHostnames), nameof(DomainInfo.IsUseForInstanceAliasHostnames))]
        [MapProperty(nameof(Dto.Domain.DomainUi.IsEnabledEmailSecurity), nameof(DomainInfo.EmailSecurity))]
        [MapProperty(nameof(Dto.Domain.DomainUi.EmailSecurityRouteId), nameof(DomainInfo.EmailSecurityRouteId), Use = nameof(IntOrDefault))]
        [MapProperty(nameof(Dto.Domain.DomainUi.ServerId), nameof(DomainInfo.ServerId))]
        [MapProperty(nameof(Dto.Domain.DomainUi.DnsTooltip), nameof(DomainInfo.DnsToolTip))]
        public static partial DomainInfo ToDomainInfo(Dto.Domain.DomainUi source);

        /// <summary>
        /// The status and provisioning mappings have no attributes, so each property pairing
        /// depends only on matching names. Renaming a property on one side drops it from the
        /// mapping unless an attribute is added.
        /// </summary>
        public static partial Dto.Domain.DomainStatusUi ToDomainStatusUi(DomainStatus source);
        public static partial DomainStatus ToDomainStatus(Dto.Domain.DomainStatusUi source);
        public static partial Dto.Domain.AddDomainWithProvisioningModelUi ToAddDomainWithProvisioningModelUi(AddDomainWithProvisioningModel source);
        public static partial AddDomainWithProvisioningModel ToAddDomainWithProvisioningModel(Dto.Domain.AddDomainWithProvisioningModelUi source);
    }
}
