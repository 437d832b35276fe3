/*
 * Converts user, settings, PAM service, peer invitation, Exchange archive and eDiscovery search
 * objects between server-side domain types and web-portal UI models, using Riok.Mapperly source
 * generation. Attribute-only partial methods are generated by Mapperly and copy the listed
 * properties by name pairs, with some pairs routed through named converter methods. For the user
 * and settings types, a private Core partial does that bulk copy, and a public wrapper adds a null
 * guard and then fills the fields that need hand-written logic. That logic covers flattening or
 * nesting address fields, turning the HtmlMail flag into MailFormatUi and back, merging PAM and
 * PIM identity lists, and parsing the grid page size stored as a string setting. Several of those
 * hand-written assignments go through the shared Safe helper, so each value is produced inside a
 * lambda rather than read directly.
 */
using System.Globalization;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Users.PeersInvitations;
using TalleRex.Base;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;
using System;
using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Dto.Users;
using static TalleRex.Core.WebPortal.Server.Mapper.WebMapper;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    // --- Mapper UserInfo <--> UserPeerEdit
    #region Mapper ToUserPeerEditModelCore

    [MapProperty(nameof(UserInfo.Username), nameof(UserPeerEditModel.Username))]
    [MapProperty(nameof(UserInfo.PhotoFileId), nameof(UserPeerEditModel.PhotoFileId), Use = nameof(IntOrDefault))]
    [MapProperty(nameof(UserInfo.ThumbnailFileId), nameof(UserPeerEditModel.ThumbnailFileId))]
    [MapProperty(nameof(UserInfo.PeerRoleId), nameof(UserPeerEditModel.PeerRole))]
    [MapProperty(nameof(UserInfo.RoleId), nameof(UserPeerEditModel.RoleId))]
    [MapProperty(nameof(UserInfo.FirstName), nameof(UserPeerEditModel.FirstName))]
    [MapProperty(nameof(UserInfo.LastName), nameof(UserPeerEditModel.LastName))]
    [MapProperty(nameof(UserInfo.CompanyName), nameof(UserPeerEditModel.CompanyName))]
    [MapProperty(nameof(UserInfo.Email), nameof(UserPeerEditModel.Email))]
    [MapProperty(nameof(UserInfo.SecondaryEmail), nameof(UserPeerEditModel.SecondaryEmail))]
    [MapProperty(nameof(UserInfo.LoginStatusId), nameof(UserPeerEditModel.LoginStatus))]
    [MapProperty(nameof(UserInfo.StatusId), nameof(UserPeerEditModel.StatusId))]
    [MapProperty(nameof(UserInfo.TwoFactorProvider), nameof(UserPeerEditModel.TwoFactorProvider))]
    [MapProperty(nameof(UserInfo.RequireExternalLogin), nameof(UserPeerEditModel.RequireExternalLogin))]
    [MapProperty(nameof(UserInfo.PAMIdentity), nameof(UserPeerEditModel.PamIdentity))]
    [MapProperty(nameof(UserInfo.OwnerId), nameof(UserPeerEditModel.OwnerId))]
    [MapProperty(nameof(UserInfo.IsPeer), nameof(UserPeerEditModel.IsPeer))]
    [MapProperty(nameof(UserInfo.HasAuthenticatorOtpSecret), nameof(UserPeerEditModel.HasAuthenticatorOtpSecret))]
    private static partial UserPeerEditModel ToUserPeerEditModelCore(UserInfo source);

    /// <summary>
    /// Builds the peer edit model in two steps: the generated Core method copies the scalar fields
    /// listed above, and this wrapper then sets the combined identity list, the address block and
    /// the mail format, none of which has a one-to-one source property.
    /// </summary>
    public static UserPeerEditModel ToUserPeerEditModel(UserInfo source)
    {
        // A null user gives null even though the return type is non-nullable; the null-forgiving
        // operator only silences the compiler, so callers must check the result themselves.
        if (source == null) return null!;
        var result = ToUserPeerEditModelCore(source);

        // Merges two source lists into a single list of identifier strings, so the edit model can
        // show PAM groups and PIM-eligible roles and groups together.
        result.PamAndPimIdentitiesIds = Safe(() =>
        {
            // A null list on either side is treated as empty. PAM group entries are formatted
            // through string interpolation, and null PIM entries become empty strings. Union then
            // drops duplicates and keeps first-seen order, so groups 5 and 7 plus PIM entries "7"
            // and null give "5", "7", "".
            return ToList(((source.PAMIdentityGroups ?? new())
                           .Select(p => $"{p}"))
                          .Union((source.PimEligibleRolesAndGroups ?? new())
                              .Select(p => p ?? ""))
                          , x => x);
        });
        // The address block is built by a separate mapper from the whole UserInfo, because the
        // address and phone fields sit flat on the user rather than in a nested object.
        result.UserAddress = Safe(() =>
        {
            return ToAddressWithPhonesUi(source);
        });
        // HtmlMail true selects Html and false selects Text; the reverse mappers turn only Html
        // back into true.
        result.MailFormat = source.HtmlMail ? MailFormatUi.Html : MailFormatUi.Text;
        return result;
    }

    #endregion

    // -- Mapper UserInfo <--> UserPeerEditDetails
    #region Mapper ToUserPeerEditDetailsModel

    [MapProperty(nameof(UserInfo.Username), nameof(UserPeerEditDetailsModel.Username))]
    [MapProperty(nameof(UserInfo.PhotoFileId), nameof(UserPeerEditDetailsModel.PhotoFileId), Use = nameof(IntOrDefault))]
    [MapProperty(nameof(UserInfo.ThumbnailFileId), nameof(UserPeerEditDetailsModel.ThumbnailFileId))]
    [MapProperty(nameof(UserInfo.PeerRoleId), nameof(UserPeerEditDetailsModel.PeerRole))]
    [MapProperty(nameof(UserInfo.RoleId), nameof(UserPeerEditDetailsModel.RoleId))]
    [MapProperty(nameof(UserInfo.FirstName), nameof(UserPeerEditDetailsModel.FirstName))]
    [MapProperty(nameof(UserInfo.LastName), nameof(UserPeerEditDetailsModel.LastName))]
    [MapProperty(nameof(UserInfo.CompanyName), nameof(UserPeerEditDetailsModel.CompanyName))]
    [MapProperty(nameof(UserInfo.Email), nameof(UserPeerEditDetailsModel.Email))]
    [MapProperty(nameof(UserInfo.SecondaryEmail), nameof(UserPeerEditDetailsModel.SecondaryEmail))]
    [MapProperty(nameof(UserInfo.StatusId), nameof(UserPeerEditDetailsModel.StatusId))]
    [MapProperty(nameof(UserInfo.LoginStatusId), nameof(UserPeerEditDetailsModel.LoginStatus))]
    [MapProperty(nameof(UserInfo.TwoFactorProvider), nameof(UserPeerEditDetailsModel.TwoFactorProvider))]
    [MapProperty(nameof(UserInfo.RequireExternalLogin), nameof(UserPeerEditDetailsModel.RequireExternalLogin))]
    [MapProperty(nameof(UserInfo.PAMIdentity), nameof(UserPeerEditDetailsModel.PAMIdentity))]
    [MapProperty(nameof(UserInfo.PAMIdentityGroups), nameof(UserPeerEditDetailsModel.PAMIdentityGroups), Use = nameof(AsAutoMapper689))]
    [MapProperty(nameof(UserInfo.Address), nameof(UserPeerEditDetailsModel.Address))]
    [MapProperty(nameof(UserInfo.City), nameof(UserPeerEditDetailsModel.City))]
    [MapProperty(nameof(UserInfo.State), nameof(UserPeerEditDetailsModel.State))]
    [MapProperty(nameof(UserInfo.Zip), nameof(UserPeerEditDetailsModel.Zip))]
    [MapProperty(nameof(UserInfo.PrimaryPhone), nameof(UserPeerEditDetailsModel.PrimaryPhone))]
    [MapProperty(nameof(UserInfo.SecondaryPhone), nameof(UserPeerEditDetailsModel.MobilePhone))]
    [MapProperty(nameof(UserInfo.Fax), nameof(UserPeerEditDetailsModel.Fax))]
    [MapProperty(nameof(UserInfo.OwnerId), nameof(UserPeerEditDetailsModel.OwnerId))]
    [MapProperty(nameof(UserInfo.IsPeer), nameof(UserPeerEditDetailsModel.IsPeer))]
    [MapProperty(nameof(UserInfo.NeedApproving), nameof(UserPeerEditDetailsModel.NeedApproving))]
    [MapProperty(nameof(UserInfo.SubscriberNumber), nameof(UserPeerEditDetailsModel.SubscriberNumber))]
    [MapProperty(nameof(UserInfo.ConnectWiseCompanyId), nameof(UserPeerEditDetailsModel.ConnectWiseCompanyId))]
    [MapProperty(nameof(UserInfo.UserId), nameof(UserPeerEditDetailsModel.UserId))]
    [MapProperty(nameof(UserInfo.HasAuthenticatorOtpSecret), nameof(UserPeerEditDetailsModel.HasAuthenticatorOtpSecret))]
    [MapProperty(nameof(UserInfo.RequireAuthorizationForSendingPasswords),
        nameof(UserPeerEditDetailsModel.RequireAuthorizationForSendingPasswords))]
    [MapProperty(nameof(UserInfo.UseDocNotesInAI), nameof(UserPeerEditDetailsModel.UseDocNotesInAI))]
    private static partial UserPeerEditDetailsModel ToUserPeerEditDetailsModelCore(UserInfo source);

    /// <summary>
    /// Extension-method form of the detailed peer mapping. Unlike the peer edit model, the address
    /// and phone fields here are flat properties copied by the Core attributes, so only the country
    /// and mail format are set by hand.
    /// </summary>
    public static UserPeerEditDetailsModel ToUserPeerEditDetailsModel(this UserInfo source)
    {
        // Null in gives null out, in the same way as the other wrappers in this file.
        if (source == null) return null!;
        var result = ToUserPeerEditDetailsModelCore(source);
        // The UI expects a CountryUi object, but the user holds only a country code string, so a
        // new object is created with just Code set and its other properties left at their
        // defaults. The reverse mapping reads Country.Code back into UserInfo.Country.
        result.Country = new CountryUi{Code = source.Country};
        // Same HtmlMail to MailFormatUi rule as the peer edit model.
        result.MailFormat = source.HtmlMail ? MailFormatUi.Html : MailFormatUi.Text;
        return result;
    }

    #endregion

    #region Mapper ToUserInfo

    /// <summary>
    /// Reverse of the detailed peer mapping. Some source properties feed two targets: LoginStatus
    /// fills both LoginStatusId and LoginStatus, and Username fills both Username and UserName. The
    /// nested path Country.Code is flattened into the Country string, and MobilePhone goes back to
    /// SecondaryPhone.
    /// </summary>
    [MapProperty(nameof(UserPeerEditDetailsModel.RoleId), nameof(UserInfo.RoleId))]
    [MapProperty(nameof(UserPeerEditDetailsModel.StatusId), nameof(UserInfo.StatusId))]
    [MapProperty(nameof(UserPeerEditDetailsModel.LoginStatus), nameof(UserInfo.LoginStatusId))]
    [MapProperty(nameof(UserPeerEditDetailsModel.LoginStatus), nameof(UserInfo.LoginStatus))]
    [MapProperty(nameof(UserPeerEditDetailsModel.UserId), nameof(UserInfo.UserId))]
    [MapProperty(nameof(UserPeerEditDetailsModel.OwnerId), nameof(UserInfo.OwnerId))]
    [MapProperty(nameof(UserPeerEditDetailsModel.IsPeer), nameof(UserInfo.IsPeer))]
    [MapProperty(nameof(UserPeerEditDetailsModel.PeerRole), nameof(UserInfo.PeerRoleId))]
    [MapProperty(nameof(UserPeerEditDetailsModel.LastName), nameof(UserInfo.LastName))]
    [MapProperty(nameof(UserPeerEditDetailsModel.Username), nameof(UserInfo.Username))]
    [MapProperty(nameof(UserPeerEditDetailsModel.FirstName), nameof(UserInfo.FirstName))]
    [MapProperty(nameof(UserPeerEditDetailsModel.Email), nameof(UserInfo.Email))]
    [MapProperty(nameof(UserPeerEditDetailsModel.PrimaryPhone), nameof(UserInfo.PrimaryPhone))]
    [MapProperty(nameof(UserPeerEditDetailsModel.Zip), nameof(UserInfo.Zip))]
    [MapProperty(nameof(UserPeerEditDetailsModel.Fax), nameof(UserInfo.Fax))]
    [MapProperty(nameof(UserPeerEditDetailsModel.MobilePhone), nameof(UserInfo.SecondaryPhone))]
    [MapProperty(nameof(UserPeerEditDetailsModel.SecondaryEmail), nameof(UserInfo.SecondaryEmail))]
    [MapProperty(new[] { nameof(UserPeerEditDetailsModel.Country), nameof(CountryUi.Code) }, nameof(UserInfo.Country))]
    [MapProperty(nameof(UserPeerEditDetailsModel.Address), nameof(UserInfo.Address))]
    [MapProperty(nameof(UserPeerEditDetailsModel.City), nameof(UserInfo.City))]
    [MapProperty(nameof(UserPeerEditDetailsModel.State), nameof(UserInfo.State))]
    [MapProperty(nameof(UserPeerEditDetailsModel.CompanyName), nameof(UserInfo.CompanyName))]
    [MapProperty(nameof(UserPeerEditDetailsModel.SubscriberNumber), nameof(UserInfo.SubscriberNumber))]
    [MapProperty(nameof(UserPeerEditDetailsModel.TwoFactorProvider), nameof(UserInfo.TwoFactorProvider), Use = nameof(ToNullableTwoFactorProviderNameFromNullable))]
    [MapProperty(nameof(UserPeerEditDetailsModel.PhotoFileId), nameof(UserInfo.PhotoFileId))]
    [MapProperty(nameof(UserPeerEditDetailsModel.ThumbnailFileId), nameof(UserInfo.ThumbnailFileId))]
    [MapProperty(nameof(UserPeerEditDetailsModel.RequireExternalLogin), nameof(UserInfo.RequireExternalLogin))]
    [MapProperty(nameof(UserPeerEditDetailsModel.NeedApproving), nameof(UserInfo.NeedApproving))]
    [MapProperty(nameof(UserPeerEditDetailsModel.PAMIdentity), nameof(UserInfo.PAMIdentity))]
    [MapProperty(nameof(UserPeerEditDetailsModel.HasAuthenticatorOtpSecret), nameof(UserInfo.HasAuthenticatorOtpSecret))]
    [MapProperty(nameof(UserPeerEditDetailsModel.RequireAuthorizationForSendingPasswords), nameof(UserInfo.RequireAuthorizationForSendingPasswords))]
    [MapProperty(nameof(UserPeerEditDetailsModel.UseDocNotesInAI), nameof(UserInfo.UseDocNotesInAI))]
    [MapProperty(nameof(UserPeerEditDetailsModel.PAMIdentityGroups), nameof(UserInfo.PAMIdentityGroups), Use = nameof(AsAutoMapper689))]
    [MapProperty(nameof(UserPeerEditDetailsModel.ConnectWiseCompanyId), nameof(UserInfo.ConnectWiseCompanyId))]
    [MapProperty(nameof(UserPeerEditDetailsModel.Username), nameof(UserInfo.UserName))]
    private static partial UserInfo ToUserInfoCore(UserPeerEditDetailsModel source);

    /// <summary>
    /// Extension-method form that turns a detailed peer model back into a UserInfo; everything
    /// except the mail flag comes from the generated Core method.
    /// </summary>
    public static UserInfo ToUserInfo(this UserPeerEditDetailsModel source)
    {
        if (source == null) return null!;
        var result = ToUserInfoCore(source);
        // Only MailFormatUi.Html yields true, so Text or any other enum value stores HtmlMail as
        // false.
        result.HtmlMail = Safe(()=>source.MailFormat == MailFormatUi.Html);

        return result;
    }

    #endregion

    // --- Mapper UserInfo <--> UserEditModel
    #region Mapper ToUserEditModel

    [MapProperty(nameof(UserInfo.UserId), nameof(UserEditModel.UserId))]
    [MapProperty(nameof(UserInfo.Username), nameof(UserEditModel.UserName))]
    [MapProperty(nameof(UserInfo.FirstName), nameof(UserEditModel.FirstName))]
    [MapProperty(nameof(UserInfo.LastName), nameof(UserEditModel.LastName))]
    [MapProperty(nameof(UserInfo.CompanyName), nameof(UserEditModel.CompanyName))]
    [MapProperty(nameof(UserInfo.Email), nameof(UserEditModel.Email))]
    [MapProperty(nameof(UserInfo.Role), nameof(UserEditModel.Role), Use = nameof(ToUserRoleUi))]
    [MapProperty(nameof(UserInfo.Status), nameof(UserEditModel.Status), Use = nameof(ToUserStatusUi))]
    [MapProperty(nameof(UserInfo.Created), nameof(UserEditModel.Created))]
    [MapProperty(nameof(UserInfo.Changed), nameof(UserEditModel.Changed))]
    [MapProperty(nameof(UserInfo.OwnerId), nameof(UserEditModel.OwnerId))]
    [MapProperty(nameof(UserInfo.IsPeer), nameof(UserEditModel.IsPeer))]
    [MapProperty(nameof(UserInfo.PeerRoleId), nameof(UserEditModel.PeerRoleId))]
    [MapProperty(nameof(UserInfo.PhotoFileId), nameof(UserEditModel.PhotoFileId), Use = nameof(IntOrDefault))]
    [MapProperty(nameof(UserInfo.ThumbnailFileId), nameof(UserEditModel.ThumbnailFileId))]
    [MapProperty(nameof(UserInfo.SecondaryEmail), nameof(UserEditModel.SecondaryEmail))]
    [MapProperty(nameof(UserInfo.TwoFactorProvider), nameof(UserEditModel.TwoFactorProvider))]
    [MapProperty(nameof(UserInfo.RequireExternalLogin), nameof(UserEditModel.RequireExternalLogin))]
    [MapProperty(nameof(UserInfo.PAMIdentity), nameof(UserEditModel.PAMIdentity))]
    [MapProperty(nameof(UserInfo.PAMIdentityGroups), nameof(UserEditModel.PAMIdentityGroups))]
    [MapProperty(nameof(UserInfo.HasAuthenticatorOtpSecret), nameof(UserEditModel.HasAuthenticatorOtpSecret))]
    private static partial UserEditModel ToUserEditModelCore(UserInfo source);

    /// <summary>
    /// Builds the plain user edit model. Role and status go through UI converters in the Core
    /// attributes, and the eight flat address and phone fields are then copied by hand into a
    /// nested AddressWithPhonesUi.
    /// </summary>
    public static UserEditModel ToUserEditModel(UserInfo source)
    {
        if (source == null) return null!;
        var result = ToUserEditModelCore(source);

        // Keeps any address object the Core method may have created and creates one only when it
        // is null, so the assignments below always have a target.
        result.Address ??= new AddressWithPhonesUi();
        // Each flat UserInfo field is copied into its nested counterpart; the UI names differ in
        // places, with Zip becoming ZipCode and PrimaryPhone becoming PhoneNumber.
        result.Address.Address = Safe(() => source.Address);
        result.Address.City = Safe(() => source.City);
        result.Address.Country = Safe(() => source.Country);
        result.Address.State = Safe(() => source.State);
        result.Address.ZipCode = Safe(() => source.Zip);
        result.Address.PhoneNumber = Safe(() => source.PrimaryPhone);
        result.Address.SecondaryPhone = Safe(() => source.SecondaryPhone);
        result.Address.Fax = Safe(() => source.Fax);

        // Same HtmlMail to MailFormatUi rule as the peer mappers.
        result.MailFormat = source.HtmlMail ? MailFormatUi.Html : MailFormatUi.Text;

        return result;
    }

    #endregion

    #region Mapper ToUserInfo

    /// <summary>
    /// Reverse of the user edit mapping. Role, status, the two timestamps and the PAM groups go
    /// through the named converters. Only the street line is pulled from the nested path
    /// Address.Address, and the wrapper copies the rest of the address block. UserName fills both
    /// Username and UserName on the domain object.
    /// </summary>
    [MapProperty(nameof(UserEditModel.Role), nameof(UserInfo.Role), Use = nameof(AsAutoMapper127))]
    [MapProperty(nameof(UserEditModel.Status), nameof(UserInfo.Status), Use = nameof(AsAutoMapper128))]
    [MapProperty(nameof(UserEditModel.UserId), nameof(UserInfo.UserId))]
    [MapProperty(nameof(UserEditModel.OwnerId), nameof(UserInfo.OwnerId))]
    [MapProperty(nameof(UserEditModel.IsPeer), nameof(UserInfo.IsPeer))]
    [MapProperty(nameof(UserEditModel.PeerRoleId), nameof(UserInfo.PeerRoleId))]
    [MapProperty(nameof(UserEditModel.Created), nameof(UserInfo.Created), Use = nameof(DateTimeOrDefault))]
    [MapProperty(nameof(UserEditModel.Changed), nameof(UserInfo.Changed), Use = nameof(DateTimeOrDefault))]
    [MapProperty(nameof(UserEditModel.LastName), nameof(UserInfo.LastName))]
    [MapProperty(nameof(UserEditModel.UserName), nameof(UserInfo.Username))]
    [MapProperty(nameof(UserEditModel.FirstName), nameof(UserInfo.FirstName))]
    [MapProperty(nameof(UserEditModel.Email), nameof(UserInfo.Email))]
    [MapProperty(nameof(UserEditModel.SecondaryEmail), nameof(UserInfo.SecondaryEmail))]
    [MapProperty(nameof(UserEditModel.Address) + "." + nameof(AddressUi.Address), nameof(UserInfo.Address))]
    [MapProperty(nameof(UserEditModel.CompanyName), nameof(UserInfo.CompanyName))]
    [MapProperty(nameof(UserEditModel.TwoFactorProvider), nameof(UserInfo.TwoFactorProvider), Use = nameof(ToNullableTwoFactorProviderNameFromNullable))]
    [MapProperty(nameof(UserEditModel.PhotoFileId), nameof(UserInfo.PhotoFileId))]
    [MapProperty(nameof(UserEditModel.ThumbnailFileId), nameof(UserInfo.ThumbnailFileId))]
    [MapProperty(nameof(UserEditModel.RequireExternalLogin), nameof(UserInfo.RequireExternalLogin))]
    [MapProperty(nameof(UserEditModel.PAMIdentity), nameof(UserInfo.PAMIdentity))]
    [MapProperty(nameof(UserEditModel.HasAuthenticatorOtpSecret), nameof(UserInfo.HasAuthenticatorOtpSecret))]
    [MapProperty(nameof(UserEditModel.PAMIdentityGroups), nameof(UserInfo.PAMIdentityGroups), Use = nameof(AsAutoMapper700))]
    [MapProperty(nameof(UserEditModel.UserName), nameof(UserInfo.UserName))]
    private static partial UserInfo ToUserInfoCore(UserEditModel source);

    /// <summary>
    /// Flattens the nested address back onto UserInfo after the Core copy; together with the
    /// Address.Address attribute this covers all eight fields that ToUserEditModel nests.
    /// </summary>
    public static UserInfo ToUserInfo(UserEditModel source)
    {
        if (source == null) return null!;
        var result = ToUserInfoCore(source);
        // Each nested field is read through Safe with a lambda, because source.Address is
        // dereferenced here and is not guarded by the null check above.
        result.Fax = Safe(()=>source.Address.Fax);
        result.PrimaryPhone = Safe(()=>source.Address.PhoneNumber);
        result.SecondaryPhone = Safe(()=>source.Address.SecondaryPhone);
        // ZipCode and PhoneNumber go back to Zip and PrimaryPhone, mirroring the renames in
        // ToUserEditModel.
        result.Zip = Safe(()=>source.Address.ZipCode);
        result.City = Safe(()=>source.Address.City);
        result.State = Safe(()=>source.Address.State);
        result.Country = Safe(()=>source.Address.Country);
        // Only MailFormatUi.Html sets HtmlMail to true, which matches the forward mapping, so Html
        // and Text both survive a round trip.
        result.HtmlMail = Safe(()=>source.MailFormat == MailFormatUi.Html);
        return result;
    }

    #endregion
    
    // UserSettings <-> DisplayPolicyUi
    #region Mapper ToDisplayPolicyUi

    private static partial DisplayPolicyUi ToDisplayPolicyUiCore(UserSettings source);

    /// <summary>
    /// Converts stored user settings into the display policy model. The Core method copies any
    /// same-named members, and the page size is then parsed from the string value kept under the
    /// GRID_ITEMS key.
    /// </summary>
    public static DisplayPolicyUi ToDisplayPolicyUi(UserSettings source)
    {
        if (source == null) return null!;
        var result = ToDisplayPolicyUiCore(source);
        // The page size lives in the settings as text, so it must be parsed here; the Core copy
        // cannot fill it.
        result.GridItemsPerPage = Safe(()=>
        {
            {
                // Parses with the invariant culture so the result does not depend on the server
                // locale. NumberStyles.Integer allows leading and trailing whitespace and a
                // leading sign, so " 25 " gives 25 and "-3" gives -3.
                var ok = int.TryParse(source[UserSettings.GRID_ITEMS], NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsed);
                // Any value that fails to parse, such as a null string, "abc" or a number too
                // large for int, falls back to ITEMS_PER_PAGE_DEFAULT instead of raising an error.
                return ok ? parsed : UserSettings.ITEMS_PER_PAGE_DEFAULT;
            }
        });
        return result;
    }

    #endregion

    #region Mapper ToUserSettings

    /// <summary>
    /// Has no attributes, so Mapperly matches members by name; the grid page size is written
    /// separately by the wrapper below.
    /// </summary>
    private static partial UserSettings ToUserSettingsCore(DisplayPolicyUi source);

    /// <summary>
    /// Reverse of ToDisplayPolicyUi: copies same-named members and then stores the page size back
    /// as a string setting.
    /// </summary>
    public static UserSettings ToUserSettings(DisplayPolicyUi source)
    {
        if (source == null) return null!;
        var result = ToUserSettingsCore(source);
        // Written with the invariant culture so that ToDisplayPolicyUi parses it back unchanged;
        // for example 25 is stored as "25" and read back as 25.
        result[UserSettings.GRID_ITEMS] = source.GridItemsPerPage.ToString(CultureInfo.InvariantCulture);
        return result;
    }

    #endregion
    
    // ServicePAMShadowGroup -> PamShadowGroup
    #region Mapper ToPamShadowGroup

    [MapProperty(nameof(ServicePAMShadowGroup.Id), nameof(PamShadowGroup.Id))]
    [MapProperty(nameof(ServicePAMShadowGroup.ServiceId), nameof(PamShadowGroup.ServiceId))]
    [MapProperty(nameof(ServicePAMShadowGroup.DisplayName), nameof(PamShadowGroup.DisplayName))]
    [MapProperty(nameof(ServicePAMShadowGroup.ShadowGroup), nameof(PamShadowGroup.ShadowGroup))]
    [MapProperty(nameof(ServicePAMShadowGroup.RequiredAuthentication), nameof(PamShadowGroup.RequiredAuthentication))]
    public static partial PamShadowGroup? ToPamShadowGroup(ServicePAMShadowGroup source);

    #endregion
    
    //  PAMServiceModel  -> PamService
    #region MapperToPamService

    [MapProperty(nameof(PAMServiceModel.ServiceId), nameof(PamService.ServiceId))]
    [MapProperty(nameof(PAMServiceModel.ShadowGroups), nameof(PamService.ShadowGroups))]
    public static partial PamService? ToPamService(PAMServiceModel source);

    #endregion
    
    // PeerInvitation -> PeerInvitationUi
    #region Mapper ToPeerInvitationUi

    [MapProperty(nameof(PeerInvitation.Id), nameof(PeerInvitationUi.Id))]
    [MapProperty(nameof(PeerInvitation.UserId), nameof(PeerInvitationUi.UserId))]
    [MapProperty(nameof(PeerInvitation.UserName), nameof(PeerInvitationUi.UserName))]
    [MapProperty(nameof(PeerInvitation.CreatedCode), nameof(PeerInvitationUi.CreatedCode))]
    [MapProperty(nameof(PeerInvitation.ExpiredCode), nameof(PeerInvitationUi.ExpiredCode))]
    [MapProperty(nameof(PeerInvitation.Email), nameof(PeerInvitationUi.Email))]
    [MapProperty(nameof(PeerInvitation.PrimaryPhone), nameof(PeerInvitationUi.PrimaryPhone))]
    [MapProperty(nameof(PeerInvitation.CustomerName), nameof(PeerInvitationUi.CustomerName))]
    public static partial PeerInvitationUi? ToPeerInvitationUi(PeerInvitation source);

    #endregion
    
    
    // --------------------------- ExchangeAccountArchive <-> ExchangeAccountArchiveUi
    #region Mapper ToExchangeAccountArchiveUi

    [MapProperty(nameof(ExchangeAccountArchive.Id), nameof(ExchangeAccountArchiveUi.Id))]
    [MapProperty(nameof(ExchangeAccountArchive.AccountId), nameof(ExchangeAccountArchiveUi.AccountId))]
    [MapProperty(nameof(ExchangeAccountArchive.Name), nameof(ExchangeAccountArchiveUi.Name))]
    [MapProperty(nameof(ExchangeAccountArchive.ArchivePath), nameof(ExchangeAccountArchiveUi.ArchivePath))]
    [MapProperty(nameof(ExchangeAccountArchive.Date), nameof(ExchangeAccountArchiveUi.Date))]
    [MapProperty(nameof(ExchangeAccountArchive.Size), nameof(ExchangeAccountArchiveUi.Size))]
    [MapProperty(nameof(ExchangeAccountArchive.IsAzureBlobLocation), nameof(ExchangeAccountArchiveUi.IsAzureBlobLocation))]
    [MapProperty(nameof(ExchangeAccountArchive.IsMetadataUnavailable), nameof(ExchangeAccountArchiveUi.IsMetadataUnavailable))]
    [MapProperty(nameof(ExchangeAccountArchive.Type), nameof(ExchangeAccountArchiveUi.Type))]
    public static partial ExchangeAccountArchiveUi? ToExchangeAccountArchiveUi(ExchangeAccountArchive? source);

    #endregion

    #region Mapper ToExchangeAccountArchive

    /// <summary>
    /// Reverse of the archive mapping: each attribute pairs a UI property with the same-named
    /// domain property. The nullable parameter and return type let a null archive pass through as
    /// null.
    /// </summary>
    [MapProperty(nameof(ExchangeAccountArchiveUi.Id), nameof(ExchangeAccountArchive.Id))]
    [MapProperty(nameof(ExchangeAccountArchiveUi.AccountId), nameof(ExchangeAccountArchive.AccountId))]
    [MapProperty(nameof(ExchangeAccountArchiveUi.Name), nameof(ExchangeAccountArchive.Name))]
    [MapProperty(nameof(ExchangeAccountArchiveUi.ArchivePath), nameof(ExchangeAccountArchive.ArchivePath))]
    [MapProperty(nameof(ExchangeAccountArchiveUi.Date), nameof(ExchangeAccountArchive.Date))]
    [MapProperty(nameof(ExchangeAccountArchiveUi.Type), nameof(ExchangeAccountArchive.Type))]
    [MapProperty(nameof(ExchangeAccountArchiveUi.Size), nameof(ExchangeAccountArchive.Size))]
    [MapProperty(nameof(ExchangeAccountArchiveUi.IsMetadataUnavailable), nameof(ExchangeAccountArchive.IsMetadataUnavailable))]
    public static partial ExchangeAccountArchive? ToExchangeAccountArchive(ExchangeAccountArchiveUi? source);

    #endregion
    
    // --------------------------- EDiscoverySearchRequest <-> PstSearchFilters
    #region Mapper ToPstSearchFilters

    [MapProperty(nameof(EDiscoverySearchRequestUi.DateFrom), nameof(PstSearchFilters.DateFrom))]
    [MapProperty(nameof(EDiscoverySearchRequestUi.DateTo), nameof(PstSearchFilters.DateTo))]
    [MapProperty(nameof(EDiscoverySearchRequestUi.KeywordRulesRaw), nameof(PstSearchFilters.KeywordRulesRaw))]
    [MapProperty(nameof(EDiscoverySearchRequestUi.FromAddresses), nameof(PstSearchFilters.FromAddresses))]
    [MapProperty(nameof(EDiscoverySearchRequestUi.ToCcAddresses), nameof(PstSearchFilters.ToCcAddresses))]
    public static partial PstSearchFilters? ToPstSearchFilters(EDiscoverySearchRequestUi? source);

    #endregion
}
