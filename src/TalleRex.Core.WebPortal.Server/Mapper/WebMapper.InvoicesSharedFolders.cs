/*
 * Mapperly declarations and hand-written wrappers that convert web portal UI DTOs to and from
 * enterprise server and provider models, covering payment profiles, invoices, balance reports,
 * email approvals, shared folders and permissions. Most methods are partial, and Mapperly
 * generates their bodies from the attributes. Where a value can't be copied by name, a private
 * ...Core partial maps the plain members, and a public wrapper returns null for null input, calls
 * it, and then sets the derived members through Safe. MapProperty renames a member or routes it
 * through a helper; MapperIgnoreSource marks source members that have no target.
 */
using System;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Base.GuardedActions;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.OS;
using Riok.Mapperly.Abstractions;
using FolderQuotaType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.FolderQuotaType;
using WellsFargo = TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    #region EnterpriseServer.Base.Ecommerce
    #region EnterpriseServer.Base.Ecommerce.ApiClients.CustomerPaymentProfile
    /// <summary>
    /// ZipCode goes to Zip and PhoneNumber to Phone. The profile type has no source member, so it
    /// is computed from the whole model by MapEsPaymentProfileType. Its check order means a model
    /// with no payment part filled becomes BankAccount.
    /// </summary>
    [MapProperty(nameof(AddressUi.ZipCode), nameof(CustomerPaymentProfile.Zip))]
    [MapProperty(nameof(AddressWithPhonesUi.PhoneNumber), nameof(CustomerPaymentProfile.Phone))]
    [MapPropertyFromSource(nameof(EsCustomerPaymentProfile.PaymentProfileType), Use = nameof(MapEsPaymentProfileType))]
    public static partial EsCustomerPaymentProfile? ToEsCustomerPaymentProfile(this PaymentProfileModel? source);

    /// <summary>The form says the kind of a new profile by the one payment part it fills (as MapPaymentProfileType reads it back).</summary>
    private static PaymentProfileType MapEsPaymentProfileType(PaymentProfileModel source) =>
        source.CreditAccount is not null ? PaymentProfileType.CreditAccount
        : source.CreditCard is not null ? PaymentProfileType.CreditCard
        : source.ACHBankAccount is not null ? PaymentProfileType.AchBankAccount : PaymentProfileType.BankAccount;

    /// <summary>
    /// Enum-to-enum conversions between the UI, server and WellsFargo client types; Mapperly
    /// generates each one in one direction only.
    /// </summary>
    public static partial PaymentProfileTypeUi ToPaymentProfileTypeUi(this PaymentProfileType source);
    public static partial PaymentProfileType ToPaymentProfileType(PaymentProfileTypeUi source);
    public static partial BankAccountType ToBankAccountType(WellsFargo.BankAccountType source);
    public static partial WellsFargo.BankAccountType ToBankAccountType(BankAccountType source);
    #endregion

    public static partial ProductPriceValueType ToProductPriceValueType(this ProductPriceValueTypeUi source);
    public static partial EsTransactionType ToEsTransactionType(TransactionTypeUi source);
    public static partial TransactionTypeUi ToTransactionTypeUi(EsTransactionType source);

    #region EnterpriseServer.Base.Ecommerce.EcInvoice
    /// <summary>
    /// The invoice pairs map in both directions, and the extended invoice shares InvoiceRow as its
    /// UI shape.
    /// </summary>
    public static partial InvoicePaymentUi? ToInvoicePaymentUi(EcInvoicePayments? source);

    public static partial EcInvoicePayments? ToEcInvoicePayments(InvoicePaymentUi? source);

    public static partial EcInvoice? ToEcInvoice(InvoiceRow? source);

    public static partial InvoiceRow? ToInvoiceRow(EcInvoice? source);

    public static partial EcInvoiceExtended? ToEcInvoiceExtended(InvoiceRow? source);

    public static partial InvoiceRow? ToInvoiceRow(EcInvoiceExtended? source);
    #endregion

    #region EnterpriseServer.Base.Ecommerce.BalanceReportItem
    public static partial BalanceReportItemUi? ToBalanceReportItemUi(BalanceReportItem? source);

    #endregion

    /// <summary>
    /// Builds the UI kind from a stored profile. A Purchase profile is a purchase order whatever
    /// parts it holds; otherwise the first filled part wins, in the order credit card, bank
    /// account, ACH.
    /// </summary>
    private static PaymentProfileTypeUi MapPaymentProfileType(CustomerPaymentProfile paymentProfile)
    {
        if (paymentProfile.ProfileType == ProfileType.Purchase)
        {
            return PaymentProfileTypeUi.PurchaseOrder;
        }

        if (paymentProfile.CreditCard is not null)
        {
            return PaymentProfileTypeUi.CreditCard;
        }

        if (paymentProfile.BankAccount is not null)
        {
            return PaymentProfileTypeUi.BankAccount;
        }

        // A profile with no payment part filled maps to None, not to a default kind.
        return paymentProfile.ACHBankAccount is not null ? PaymentProfileTypeUi.AchBankAccount : PaymentProfileTypeUi.None;
    }

    #region EnterpriseServer.Base.Ecommerce.EcAddonDomainInfo
    /// <summary>
    /// Id and Status exist only on the UI side, so they are left out when building the server
    /// object.
    /// </summary>
    [MapperIgnoreSource(nameof(AddonDomainInfoUi.Id))]
    [MapperIgnoreSource(nameof(AddonDomainInfoUi.Status))]
    public static partial EcAddonDomainInfo? ToEcAddonDomainInfo(AddonDomainInfoUi? source);
    #endregion
    #endregion

    #region EnterpriseServer.Base.GuardedActions
    /// <summary>
    /// Status is excluded from generation because it is set by hand in ToEmailActionApprovalUi.
    /// </summary>
    [MapperIgnoreSource(nameof(EmailActionApprovalInfo.Status))]
    private static partial EmailActionApprovalUi? ToEmailActionApprovalUiCore(EmailActionApprovalInfo? source);
    public static EmailActionApprovalUi? ToEmailActionApprovalUi(EmailActionApprovalInfo? source)
    {
        // This check keeps the later dereference of ui safe, since the Core method is declared
        // nullable.
        if (source is null) return null;

        var ui = ToEmailActionApprovalUiCore(source);
        // Converts the Status enum to its integer value; it runs after the Core call, which would
        // otherwise leave Status at its default.
        ui.Status = Safe(() => (int)source.Status);
        return ui;
    }

    #endregion

    #region Providers.Base.OS.SystemFile
    /// <summary>
    /// ByteDisplayer has no UI counterpart, so it is the only member skipped in this direction.
    /// </summary>
    [MapperIgnoreSource(nameof(SystemFile.ByteDisplayer))]
    public static partial SystemFileUi? ToSystemFileUi(SystemFile? source);

    public static partial SystemFile? ToSystemFile(SystemFileUi? source);

    /// <summary>
    /// FRSMQuotaMB goes to FrsmQuotaMb under its differently cased name. Size, Rules and the other
    /// ignored members are either derived in ToSharedFolderRow or not shown in the row.
    /// </summary>
    [MapProperty(nameof(SystemFile.FRSMQuotaMB), nameof(SharedFolderRow.FrsmQuotaMb))]
    [MapperIgnoreSource(nameof(SystemFile.SizeInBytes))]
    [MapperIgnoreSource(nameof(SystemFile.UncRootPath))]
    [MapperIgnoreSource(nameof(SystemFile.DistinguishedName))]
    [MapperIgnoreSource(nameof(SystemFile.Rules))]
    [MapperIgnoreSource(nameof(SystemFile.FsrmQuotaType))]
    [MapperIgnoreSource(nameof(SystemFile.ByteDisplayer))]
    [MapperIgnoreSource(nameof(SystemFile.ExchangeShareAllow))]
    [MapperIgnoreSource(nameof(SystemFile.ExchangeShareDeny))]
    [MapperIgnoreSource(nameof(SystemFile.IsEmpty))]
    [MapperIgnoreSource(nameof(SystemFile.Created))]
    [MapperIgnoreSource(nameof(SystemFile.Changed))]
    [MapperIgnoreSource(nameof(SystemFile.ResourceName))]
    [MapperIgnoreSource(nameof(SystemFile.PackageId))]
    [MapperIgnoreSource(nameof(SystemFile.PackageName))]
    [MapperIgnoreSource(nameof(SystemFile.HomeFolder))]
    [MapperIgnoreSource(nameof(SystemFile.WebSiteVirtDir))]
    [MapperIgnoreSource(nameof(SystemFile.RuleName))]
    [MapperIgnoreSource(nameof(SystemFile.RuleUser))]
    [MapperIgnoreSource(nameof(SystemFile.RuleAccess))]
    [MapperIgnoreSource(nameof(SystemFile.Rule))]
    private static partial SharedFolderRow? ToSharedFolderRowCore(SystemFile? source);

    public static SharedFolderRow? ToSharedFolderRow(SystemFile? source)
    {
        if (source is null) return null;

        var res = ToSharedFolderRowCore(source);
        // Decimal division avoids integer truncation before scaling; the cast to int then drops
        // the fraction. For example, Size 250 and quota 1000 give 25, and Size 1 with quota 3
        // gives 33.
        res.UsedSpaceInPer = Safe(() =>
        {
            // A zero size or zero quota short-circuits to 0, which also prevents division by zero.
            return source.Size == 0 || source.FRSMQuotaMB == 0
                ? 0
                : (int)((decimal)source.Size / source.FRSMQuotaMB * 100);
        });
        // Each access rule contributes one name: its first user, or its first role when it has no
        // users.
        res.Users = Safe(() => source.Rules.Select(x => x.Users.Any() ? x.Users.First() : x.Roles.First()).ToArray());

        return res;
    }

    [MapperIgnoreSource(nameof(StorageSpaceFolder.StorageSpaceGuid))]
    public static partial StorageSpaceFolderUi? ToStorageSpaceFolderUi(StorageSpaceFolder? source);

    /// <summary>
    /// This keeps fewer members than the row mapping, because quota and size are shown in different
    /// units here and are set by the wrapper.
    /// </summary>
    [MapperIgnoreSource(nameof(SystemFile.FRSMQuotaMB))]
    [MapperIgnoreSource(nameof(SystemFile.SizeInBytes))]
    [MapperIgnoreSource(nameof(SystemFile.UncRootPath))]
    [MapperIgnoreSource(nameof(SystemFile.DistinguishedName))]
    [MapperIgnoreSource(nameof(SystemFile.Rules))]
    [MapperIgnoreSource(nameof(SystemFile.Size))]
    [MapperIgnoreSource(nameof(SystemFile.ByteDisplayer))]
    [MapperIgnoreSource(nameof(SystemFile.ExchangeShareAllow))]
    [MapperIgnoreSource(nameof(SystemFile.ExchangeShareDeny))]
    [MapperIgnoreSource(nameof(SystemFile.IsEmpty))]
    [MapperIgnoreSource(nameof(SystemFile.Created))]
    [MapperIgnoreSource(nameof(SystemFile.Changed))]
    [MapperIgnoreSource(nameof(SystemFile.ResourceName))]
    [MapperIgnoreSource(nameof(SystemFile.PackageId))]
    [MapperIgnoreSource(nameof(SystemFile.PackageName))]
    [MapperIgnoreSource(nameof(SystemFile.HomeFolder))]
    [MapperIgnoreSource(nameof(SystemFile.WebSiteVirtDir))]
    [MapperIgnoreSource(nameof(SystemFile.RuleName))]
    [MapperIgnoreSource(nameof(SystemFile.RuleUser))]
    [MapperIgnoreSource(nameof(SystemFile.RuleAccess))]
    [MapperIgnoreSource(nameof(SystemFile.Rule))]
    [MapperIgnoreSource(nameof(SystemFile.IsDirectory))]
    private static partial SharedFolderEdit? ToSharedFolderEditCore(SystemFile? source);

    public static SharedFolderEdit? ToSharedFolderEdit(SystemFile? source)
    {
        if (source is null) return null;

        var res = ToSharedFolderEditCore(source);
        // Converts the megabyte quota into OneGb units, rounded to two decimals. ToSystemFile
        // multiplies by OneGb again, so a round trip can lose the rounded-off part.
        res.FolderSize = Safe(() => Convert.ToDouble(Math.Round(source.FRSMQuotaMB / (decimal)OneGb, 2)));
        // Dividing twice by 1024 turns bytes into megabytes, so 5,242,880 bytes gives 5. A
        // negative size is reported as 0.
        res.UsedSpace = Safe(() => Convert.ToInt32(source.SizeInBytes >= 0 ? source.SizeInBytes / 1024 / 1024 : 0));

        return res;
    }

    /// <summary>
    /// These members are computed or display-only in the edit form, so the server object gets none
    /// of them.
    /// </summary>
    [MapperIgnoreSource(nameof(SharedFolderEdit.FolderSize))]
    [MapperIgnoreSource(nameof(SharedFolderEdit.UsedSpace))]
    [MapperIgnoreSource(nameof(SharedFolderEdit.Users))]
    [MapperIgnoreSource(nameof(SharedFolderEdit.Url))]
    [MapperIgnoreSource(nameof(SharedFolderEdit.FullName))]
    [MapperIgnoreSource(nameof(SharedFolderEdit.UncPath))]
    private static partial SystemFile? ToSystemFileCore(SharedFolderEdit? source);

    public static SystemFile? ToSystemFile(SharedFolderEdit? source)
    {
        if (source is null) return null;

        var res = ToSystemFileCore(source);
        // Rebuilds the megabyte quota from the edited size; the int cast truncates any fraction
        // left after multiplying.
        res.FRSMQuotaMB = Safe(() => (int)(source.FolderSize * OneGb));

        return res;
    }

    public static partial FolderQuotaType ToFolderQuotaType(QuotaType source);
    #endregion

    #region EnterpriseServer.Base.HostedSolution.EsPermission
    /// <summary>
    /// The Permissions collection goes through AsAutoMapper181 in this direction and through
    /// AsAutoMapper19 in the reverse one.
    /// </summary>
    [MapProperty(nameof(EsPermissionsWithHash.Permissions), nameof(PermissionWithHashUi.Permissions), Use = nameof(AsAutoMapper181))]
    public static partial PermissionWithHashUi? ToPermissionWithHashUi(EsPermissionsWithHash? source);
    [MapProperty(nameof(PermissionWithHashUi.Permissions), nameof(EsPermissionsWithHash.Permissions), Use = nameof(AsAutoMapper19))]
    public static partial EsPermissionsWithHash? ToEsPermissionsWithHash(PermissionWithHashUi? source);

    /// <summary>
    /// Account identity, rights and group details stay on the server model and are not copied into
    /// the UI permission.
    /// </summary>
    [MapperIgnoreSource(nameof(ESPermission.AccountID))]
    [MapperIgnoreSource(nameof(ESPermission.AccessRights))]
    [MapperIgnoreSource(nameof(ESPermission.IsDomainAccountExists))]
    [MapperIgnoreSource(nameof(ESPermission.IsDomainGroupAccountExists))]
    [MapperIgnoreSource(nameof(ESPermission.IsLocalAccount))]
    [MapperIgnoreSource(nameof(ESPermission.GroupType))]
    [MapperIgnoreSource(nameof(ESPermission.PrimaryGroupID))]
    private static partial PermissionUi? ToPermissionUiCore(ESPermission? source);
    #endregion
}
