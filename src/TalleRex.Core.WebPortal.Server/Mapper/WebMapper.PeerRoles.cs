/*
 * Converts between web portal user and peer role DTOs and enterprise server types, using partial
 * methods whose bodies the Mapperly source generator writes from the attributes. For several
 * conversions, a private generated "Core" method copies the matching properties. A public wrapper
 * then checks for null, calls it, and fills the members the generator was told to ignore. On the
 * UI side, identity ids are one mixed string list. On the server side they are two lists, strings
 * and integers, split in the ToUserInfo overloads and merged in ToUserPeerCreationModel. Address
 * fields nested under UserAddress in the DTOs are flattened into UserInfo and rebuilt through
 * ToAddressWithPhonesUi.
 */
using System.Diagnostics.CodeAnalysis;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using Riok.Mapperly.Abstractions;
using System;
using System.Globalization;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// RequiredMappingStrategy.None stops Mapperly reporting unmapped members, so members
        /// without a match are left at their defaults. Country is skipped here because the wrapper
        /// sets it from the DTO's country code.
        /// </summary>
        [return: NotNullIfNotNull(nameof(source))]
        [MapperRequiredMapping(RequiredMappingStrategy.None)]
        [MapperIgnoreTarget("Country")]
        private static partial TalleRex.EnterpriseServer.Base.Users.UserInfo ToUserInfoCore(TalleRex.Core.WebPortal.Dto.Users.UserCreationModel? source);

        public static TalleRex.EnterpriseServer.Base.Users.UserInfo? ToUserInfo(TalleRex.Core.WebPortal.Dto.Users.UserCreationModel? source)
        {
            if (source == null)
                return null;
            var ret = ToUserInfoCore(source);
            ret.Country = Safe(() => source.Country.Code);
            // HtmlMail is true only when the UI format is Html; every other MailFormatUi value
            // gives false.
            ret.HtmlMail = Safe(() => source.MailFormat == MailFormatUi.Html);
            return ret;
        }

        /// <summary>
        /// None becomes null; any other value becomes its enum member name through ToString.
        /// </summary>
        public static string? ToNullableTwoFactorProviderName(TwoFactorProviderUi src)
        {
            if (src == TwoFactorProviderUi.None)
                return null;

            return src.ToString();
        }

        /// <summary>
        /// The source Username feeds the target UserName. FullName is filled by the ToPeerRow
        /// wrapper.
        /// </summary>
        [return: NotNullIfNotNull(nameof(source))]
        [MapperRequiredMapping(RequiredMappingStrategy.None)]
        [MapProperty("Username", "UserName")]
        private static partial TalleRex.Core.WebPortal.Dto.Users.PeerRow ToPeerRowCore(TalleRex.EnterpriseServer.Base.Users.UserInfo? source);

        public static TalleRex.Core.WebPortal.Dto.Users.PeerRow? ToPeerRow(TalleRex.EnterpriseServer.Base.Users.UserInfo? source)
        {
            if (source == null)
                return null;
            var ret = ToPeerRowCore(source);
            // String concatenation treats a null name as empty, and Trim removes the stray space.
            // For example, FirstName "Ann" with a null LastName gives "Ann " and then "Ann"; both
            // null gives "".
            ret.FullName = Safe(() => (source.FirstName + " " + source.LastName).Trim());
            return ret;
        }

        [return: NotNullIfNotNull(nameof(source))]
        [MapperRequiredMapping(RequiredMappingStrategy.None)]
        public static partial TalleRex.Core.WebPortal.Dto.Users.PeerRoleRow? ToPeerRoleRow(TalleRex.EnterpriseServer.Base.Users.PeerRoles.PeerRole? source);

        /// <summary>
        /// Same target as the PeerRole overload, but the tiny view carries a PeersCount that feeds
        /// UsersCount.
        /// </summary>
        [return: NotNullIfNotNull(nameof(source))]
        [MapperRequiredMapping(RequiredMappingStrategy.None)]
        [MapProperty("PeersCount", "UsersCount")]
        public static partial TalleRex.Core.WebPortal.Dto.Users.PeerRoleRow? ToPeerRoleRow(TalleRex.EnterpriseServer.Base.Users.PeerRoles.PeerRoleViewTiny? source);

        [return: NotNullIfNotNull(nameof(source))]
        [MapperRequiredMapping(RequiredMappingStrategy.None)]
        public static partial TalleRex.EnterpriseServer.Base.Users.PeerRoles.PeerRole? ToPeerRole(TalleRex.Core.WebPortal.Dto.Users.PeerRoleUi? source);

        [return: NotNullIfNotNull(nameof(source))]
        [MapperRequiredMapping(RequiredMappingStrategy.None)]
        public static partial TalleRex.EnterpriseServer.Base.Users.PeerRoles.PeerRole? ToPeerRole(TalleRex.Core.WebPortal.Dto.Users.PeerRoleRow? source);

        [return: NotNullIfNotNull(nameof(source))]
        [MapperRequiredMapping(RequiredMappingStrategy.None)]
        [MapProperty("Id", "Id")]
        [MapProperty("Page", "Page")]
        [MapProperty("Control", "Control")]
        [MapProperty("AccessType", "AccessType")]
        public static partial TalleRex.EnterpriseServer.Base.Users.PeerRoles.PeerRoleModule? ToPeerRoleModule(TalleRex.Core.WebPortal.Dto.Users.PeerRoleModuleUi? source);

        /// <summary>
        /// Page goes through StringAsIs while the other three properties use Mapperly's default
        /// conversion. PageControlName is computed in the wrapper.
        /// </summary>
        [return: NotNullIfNotNull(nameof(source))]
        [MapperRequiredMapping(RequiredMappingStrategy.None)]
        [MapProperty("Id", "Id")]
        [MapProperty("Page", "Page", Use = nameof(StringAsIs))]
        [MapProperty("Control", "Control")]
        [MapProperty("AccessType", "AccessType")]
        private static partial TalleRex.Core.WebPortal.Dto.Users.PeerRoleModuleUi? ToPeerRoleModuleUiCore(TalleRex.EnterpriseServer.Base.Users.PeerRoles.PeerRoleModule? source);

        public static TalleRex.Core.WebPortal.Dto.Users.PeerRoleModuleUi? ToPeerRoleModuleUi(TalleRex.EnterpriseServer.Base.Users.PeerRoles.PeerRoleModule? source)
        {
            if (source == null)
                return null;
            var ret = ToPeerRoleModuleUiCore(source);
            // Control is appended with a dot only when it is non-empty. Page "Users" with Control
            // "Edit" gives "Users.Edit"; with a null or empty Control it gives "Users".
            ret.PageControlName = string.IsNullOrEmpty(source.Control) ? source.Page : source.Page + "." + source.Control;
            return ret;
        }

        /// <summary>
        /// UserAddress is ignored because the wrapper flattens its fields into UserInfo. The two
        /// identity lists are ignored because the wrapper builds them. The other ignored targets
        /// keep their defaults.
        /// </summary>
        [return: NotNullIfNotNull(nameof(source))]
        [MapperRequiredMapping(RequiredMappingStrategy.None)]
        [MapProperty("PeerRole", "PeerRoleId")]
        [MapProperty("LoginStatus", "LoginStatusId")]
        [MapperIgnoreSource("UserAddress")]
        [MapperIgnoreTarget("BRILALINDedicatedPackagesAccess")]
        [MapperIgnoreTarget("BRILALINExchangePackagesAccess")]
        [MapperIgnoreTarget("PimEligibleRolesAndGroups")]
        [MapperIgnoreTarget("PAMIdentityGroups")]
        [MapperIgnoreTarget("InitialIsPasswordMustResetInNextLogin")]
        private static partial TalleRex.EnterpriseServer.Base.Users.UserInfo ToUserInfoCore(TalleRex.Core.WebPortal.Dto.Users.UserPeerCreationModel? source);

        public static TalleRex.EnterpriseServer.Base.Users.UserInfo? ToUserInfo(TalleRex.Core.WebPortal.Dto.Users.UserPeerCreationModel? source)
        {
            if (source == null)
                return null;
            var ret = ToUserInfoCore(source);
            // Entries that GuiRegex matches go to PimEligibleRolesAndGroups. If
            // PamAndPimIdentitiesIds is null, the null-conditional leaves both lists null.
            ret.PimEligibleRolesAndGroups = Safe(() => source.PamAndPimIdentitiesIds?.Where(i => GuiRegex().IsMatch(i)).Select(i => i).ToList());
            // The remaining entries count as group ids only if they parse under NumberStyles.None,
            // which allows digits alone. "12" is kept, while "-3", " 7", "1,000" and values beyond
            // int range are dropped. The second parse repeats the TryParse that already succeeded,
            // so it cannot fail here.
            ret.PAMIdentityGroups = Safe(() => source.PamAndPimIdentitiesIds?.Where(i => !GuiRegex().IsMatch(i) && int.TryParse(i, NumberStyles.None, CultureInfo.InvariantCulture, out _)).Select(i => int.Parse(i, NumberStyles.None, CultureInfo.InvariantCulture)).ToList());
            ret.HtmlMail = Safe(() => source.MailFormat == MailFormatUi.Html);
            // These assignments flatten UserAddress into the flat UserInfo fields, with the
            // PhoneNumber and ZipCode names mapped back to PrimaryPhone and Zip.
            ret.PrimaryPhone = Safe(() => source.UserAddress.PhoneNumber);
            ret.Zip = Safe(() => source.UserAddress.ZipCode);
            ret.Fax = Safe(() => source.UserAddress.Fax);
            ret.SecondaryPhone = Safe(() => source.UserAddress.SecondaryPhone);
            ret.Country = Safe(() => source.UserAddress.Country);
            ret.Address = Safe(() => source.UserAddress.Address);
            ret.City = Safe(() => source.UserAddress.City);
            ret.State = Safe(() => source.UserAddress.State);
            return ret;
        }

        /// <summary>
        /// Reverse of the creation mapping. The two server identity lists are ignored as sources
        /// because the wrapper merges them into PamAndPimIdentitiesIds.
        /// </summary>
        [return: NotNullIfNotNull(nameof(source))]
        [MapperRequiredMapping(RequiredMappingStrategy.None)]
        [MapProperty("PeerRoleId", "PeerRole")]
        [MapProperty("LoginStatusId", "LoginStatus")]
        [MapperIgnoreSource("PimEligibleRolesAndGroups")]
        [MapperIgnoreSource("PAMIdentityGroups")]
        [MapperIgnoreTarget("InitialIsPasswordMustResetInNextLogin")]
        [MapperIgnoreTarget("CreatePeerRolePermissionsFromTalleRexAdministratorsRole")]
        private static partial TalleRex.Core.WebPortal.Dto.Users.UserPeerCreationModel? ToUserPeerCreationModelCore(TalleRex.EnterpriseServer.Base.Users.UserInfo? source);

        public static TalleRex.Core.WebPortal.Dto.Users.UserPeerCreationModel? ToUserPeerCreationModel(TalleRex.EnterpriseServer.Base.Users.UserInfo? source)
        {
            if (source == null)
                return null;
            var ret = ToUserPeerCreationModelCore(source);
            // Group ids are formatted as strings, null PIM entries become "", and a null list
            // contributes nothing through ?? []. Union drops duplicates, so groups [3, 5] with PIM
            // ["abc", "3"] give "3", "5", "abc".
            ret.PamAndPimIdentitiesIds = Safe(() => ToList(
                (source.PAMIdentityGroups?.Select(p => $"{p}") ?? [])
                    .Union(source.PimEligibleRolesAndGroups?.Select(p => p ?? "") ?? []),
                x => x));
            // The address block is rebuilt from the same flat UserInfo fields that the ToUserInfo
            // overloads fill, so the two directions round-trip.
            ret.UserAddress = Safe(() => ToAddressWithPhonesUi(source));
            // Unlike the other wrapper assignments, this is not passed through Safe, and any false
            // HtmlMail gives PlainText.
            ret.MailFormat = source.HtmlMail ? MailFormatUi.Html : MailFormatUi.PlainText;
            return ret;
        }

        /// <summary>
        /// Renames PrimaryPhone to PhoneNumber and Zip to ZipCode. Fax and both phone fields go
        /// through StringAsIs.
        /// </summary>
        [return: NotNullIfNotNull(nameof(source))]
        [MapperRequiredMapping(RequiredMappingStrategy.None)]
        [MapProperty("Fax", "Fax", Use = nameof(StringAsIs))]
        [MapProperty("SecondaryPhone", "SecondaryPhone", Use = nameof(StringAsIs))]
        [MapProperty("PrimaryPhone", "PhoneNumber", Use = nameof(StringAsIs))]
        [MapProperty("Zip", "ZipCode")]
        public static partial TalleRex.Core.WebPortal.Dto.Shared.Address.AddressWithPhonesUi? ToAddressWithPhonesUi(TalleRex.EnterpriseServer.Base.Users.UserInfo? source);

        /// <summary>
        /// This mapping has no MapperRequiredMapping attribute, so Mapperly's default
        /// required-mapping strategy applies to it.
        /// </summary>
        [return: NotNullIfNotNull(nameof(source))]
        [MapProperty("PhoneNumber", "PrimaryPhone")]
        [MapProperty("ZipCode", "Zip")]
        public static partial TalleRex.EnterpriseServer.Base.Users.UserInfo? ToUserInfo(TalleRex.Core.WebPortal.Dto.Shared.Address.AddressWithPhonesUi? source);

        /// <summary>
        /// The edit model differs from the creation model in that TwoFactorProvider goes through a
        /// separate converter, PamIdentity feeds PAMIdentity, and FirstEntityColumns is not copied.
        /// </summary>
        [return: NotNullIfNotNull(nameof(source))]
        [MapperRequiredMapping(RequiredMappingStrategy.None)]
        [MapProperty("PeerRole", "PeerRoleId")]
        [MapProperty("LoginStatus", "LoginStatusId")]
        [MapProperty("TwoFactorProvider", "TwoFactorProvider", Use = nameof(ToNullableTwoFactorProviderNameFromNullable))]
        [MapProperty("PamIdentity", "PAMIdentity")]
        [MapperIgnoreTarget("PimEligibleRolesAndGroups")]
        [MapperIgnoreTarget("PAMIdentityGroups")]
        [MapperIgnoreSource("FirstEntityColumns")]
        private static partial TalleRex.EnterpriseServer.Base.Users.UserInfo ToUserInfoCore(TalleRex.Core.WebPortal.Dto.Users.UserPeerEditModel source);

        /// <summary>
        /// The parameter is declared non-nullable, yet a null argument is still checked and gives
        /// null.
        /// </summary>
        public static TalleRex.EnterpriseServer.Base.Users.UserInfo? ToUserInfo(TalleRex.Core.WebPortal.Dto.Users.UserPeerEditModel source)
        {
            if (source == null)
                return null;
            var ret = ToUserInfoCore(source);
            // Splits PamAndPimIdentitiesIds by the same GuiRegex and NumberStyles.None rules as
            // the creation overload. Entries that fit neither rule are dropped.
            ret.PimEligibleRolesAndGroups = Safe(() => source.PamAndPimIdentitiesIds?.Where(i => GuiRegex().IsMatch(i)).Select(i => i).ToList());
            ret.PAMIdentityGroups = Safe(() => source.PamAndPimIdentitiesIds?.Where(i => !GuiRegex().IsMatch(i) && int.TryParse(i, NumberStyles.None, CultureInfo.InvariantCulture, out _)).Select(i => int.Parse(i, NumberStyles.None, CultureInfo.InvariantCulture)).ToList());
            ret.HtmlMail = Safe(() => source.MailFormat == MailFormatUi.Html);
            ret.PrimaryPhone = Safe(() => source.UserAddress.PhoneNumber);
            ret.Zip = Safe(() => source.UserAddress.ZipCode);
            ret.Fax = Safe(() => source.UserAddress.Fax);
            ret.SecondaryPhone = Safe(() => source.UserAddress.SecondaryPhone);
            ret.Country = Safe(() => source.UserAddress.Country);
            ret.Address = Safe(() => source.UserAddress.Address);
            ret.City = Safe(() => source.UserAddress.City);
            ret.State = Safe(() => source.UserAddress.State);
            return ret;
        }
    }
}
