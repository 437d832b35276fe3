/*
 * Converts mail domains, service items and mail accounts between provider models and web UI DTOs,
 * in both directions. Each public method returns null for null input and lets a Mapperly-generated
 * partial method copy the matching properties. It then fills by hand the members that the partial
 * method is told to skip. Domain settings are stored as strings in the domain's indexer. They are
 * parsed into typed UI fields going out and written back as text coming in, while account names of
 * the form name@domain are split into a PrincipalName for the UI and joined again on the way back.
 */
using System.Diagnostics.CodeAnalysis;
using System.Web;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Web;
using Riok.Mapperly.Abstractions;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// ToMailDomainUiCore copies the plain properties. Each indexer key is then read and parsed
    /// into a nullable bool or integer, and each parse runs in its own Safe call.
    /// </summary>
    public static MailDomainUi? ToMailDomainUi(MailDomain? source)
    {
        if (source == null)
        {
            return null;
        }

        var returnValue = ToMailDomainUiCore(source);
        // LicenseType goes through the bool parser and is stored as that value's text.
        // ToMailDomain does not write it back, so it only flows toward the UI.
        returnValue.LicenseType = Safe(() => GetNullableBoolFromString(source["LicenseType"])?.ToString());
        returnValue.ShowDomainReports = Safe(() => GetNullableBoolFromString(source["ShowDomainReports"]));
        returnValue.EnablePopRetreival = Safe(() => GetNullableBoolFromString(source["EnablePopRetreival"]));
        returnValue.EnableCatchAlls = Safe(() => GetNullableBoolFromString(source["EnableCatchAlls"]));
        returnValue.EnableImapRetreival = Safe(() => GetNullableBoolFromString(source["EnableImapRetreival"]));
        returnValue.EnableMailSigning = Safe(() => GetNullableBoolFromString(source["EnableMailSigning"]));
        returnValue.EnableEmailReports = Safe(() => GetNullableBoolFromString(source["EnableEmailReports"]));
        returnValue.EnableSyncML = Safe(() => GetNullableBoolFromString(source["EnableSyncML"]));
        returnValue.MessagesPerHour = Safe(() => GetNullableIntegerFromString(source["MessagesPerHour"]));
        returnValue.MessagesPerHourEnabled = Safe(() => GetNullableBoolFromString(source["MessagesPerHourEnabled"]));
        returnValue.BandwidthPerHour = Safe(() => GetNullableIntegerFromString(source["BandwidthPerHour"]));
        returnValue.BandwidthPerHourEnabled = Safe(() => GetNullableBoolFromString(source["BandwidthPerHourEnabled"]));
        returnValue.BouncesReceivedPerHour = Safe(() => GetNullableIntegerFromString(source["BouncesReceivedPerHour"]));
        returnValue.BouncesPerHourEnabled = Safe(() => GetNullableBoolFromString(source["BouncesPerHourEnabled"]));
        returnValue.PopRetreivalAccounts = Safe(() => GetNullableIntegerFromString(source["PopRetreivalAccounts"]));
        // The smart host keys come from MailDomain constants rather than literals, and Construct
        // writes them back under the same constants.
        returnValue.SmartHostEnabled = Safe(() => GetNullableBoolFromString(source[MailDomain.MAILEMABLE_SMART_HOST_ENABLED]));
        returnValue.SmartHostAuth = Safe(() => GetNullableBoolFromString(source[MailDomain.MAILEMABLE_SMART_HOST_AUTH]));

        return returnValue;
    }

    /// <summary>
    /// The target ignores keep the generated copy off Items and EnablePOPRetreival, whose value
    /// travels through the "EnablePopRetreival" indexer key instead. The source ignores list every
    /// typed setting that Construct writes as a string, so those fields reach the domain only
    /// through their keys.
    /// </summary>
    [MapperIgnoreTarget(nameof(MailDomain.EnablePOPRetreival))]
    [MapperIgnoreTarget(nameof(MailDomain.ShowDomainWarnings))]
    [MapperIgnoreTarget(nameof(MailDomain.Items))]
    [MapperIgnoreTarget(nameof(MailDomain.DefaultUserMaxMessageSizeMB))]
    [MapperIgnoreSource(nameof(MailDomainUi.EnablePopRetreival))]
    [MapperIgnoreSource(nameof(MailDomainUi.ShowDomainReports))]
    [MapperIgnoreSource(nameof(MailDomainUi.LicenseType))]
    [MapperIgnoreSource(nameof(MailDomainUi.EnableCatchAlls))]
    [MapperIgnoreSource(nameof(MailDomainUi.EnableImapRetreival))]
    [MapperIgnoreSource(nameof(MailDomainUi.EnableMailSigning))]
    [MapperIgnoreSource(nameof(MailDomainUi.EnableEmailReports))]
    [MapperIgnoreSource(nameof(MailDomainUi.EnableSyncML))]
    [MapperIgnoreSource(nameof(MailDomainUi.MessagesPerHour))]
    [MapperIgnoreSource(nameof(MailDomainUi.MessagesPerHourEnabled))]
    [MapperIgnoreSource(nameof(MailDomainUi.BandwidthPerHour))]
    [MapperIgnoreSource(nameof(MailDomainUi.BandwidthPerHourEnabled))]
    [MapperIgnoreSource(nameof(MailDomainUi.BouncesReceivedPerHour))]
    [MapperIgnoreSource(nameof(MailDomainUi.BouncesPerHourEnabled))]
    [MapperIgnoreSource(nameof(MailDomainUi.PopRetreivalAccounts))]
    [MapperIgnoreSource(nameof(MailDomainUi.SmartHostEnabled))]
    [MapperIgnoreSource(nameof(MailDomainUi.SmartHostAuth))]
    private static partial void FillMailDomainCore(MailDomainUi source, MailDomain target);

    /// <summary>
    /// Returns null for null input; otherwise Construct builds and fills the domain, and
    /// FillMailDomainCore is applied to the result again with the same source.
    /// </summary>
    public static MailDomain? ToMailDomain(MailDomainUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var mailDomain = Construct(source);
        FillMailDomainCore(source, mailDomain);
        return mailDomain;


        // Construct copies the mapped properties first and then sets EnableDkim onto EnableDKIM by
        // hand. It stores each typed UI setting as its ToString text under the key that
        // ToMailDomainUi parses.
        static MailDomain Construct(MailDomainUi src)
        {
            var domain = new MailDomain();
            FillMailDomainCore(src, domain);
            domain.EnableDKIM = src.EnableDkim;

            // These keys must match the ones read in ToMailDomainUi character for character,
            // including the "Retreival" spelling. A value stored under any other key would never
            // be read back.
            domain["ShowDomainReports"] = src.ShowDomainReports.ToString();
            domain["EnablePopRetreival"] = src.EnablePopRetreival.ToString();
            domain["EnableCatchAlls"] = src.EnableCatchAlls.ToString();
            domain["EnableImapRetreival"] = src.EnableImapRetreival.ToString();
            domain["EnableMailSigning"] = src.EnableMailSigning.ToString();
            domain["EnableEmailReports"] = src.EnableEmailReports.ToString();
            domain["EnableSyncML"] = src.EnableSyncML.ToString();
            domain["MessagesPerHour"] = src.MessagesPerHour.ToString();
            domain["MessagesPerHourEnabled"] = src.MessagesPerHourEnabled.ToString();
            domain["BandwidthPerHour"] = src.BandwidthPerHour.ToString();
            domain["BandwidthPerHourEnabled"] = src.BandwidthPerHourEnabled.ToString();
            domain["BouncesReceivedPerHour"] = src.BouncesReceivedPerHour.ToString();
            domain["BouncesPerHourEnabled"] = src.BouncesPerHourEnabled.ToString();
            domain["PopRetreivalAccounts"] = src.PopRetreivalAccounts.ToString();
            domain[MailDomain.MAILEMABLE_SMART_HOST_ENABLED] = src.SmartHostEnabled.ToString();
            domain[MailDomain.MAILEMABLE_SMART_HOST_AUTH] = src.SmartHostAuth.ToString();
            return domain;
        }

    }
    #region ServiceProviderItem
    /// <summary>
    /// Copies the item with ToServiceProviderItemUiCore, then builds PrincipalName by splitting the
    /// item's Name at '@'.
    /// </summary>
    public static ServiceProviderItemUi? ToServiceProviderItemUi(ServiceProviderItem? source)
    {
        if (source == null)
        {
            return null;
        }

        var returnValue = ToServiceProviderItemUiCore(source);
        // For "x@y" this gives Name "x" and Domain "y". Only the first two parts are kept, so
        // "a@b@c" yields Domain "b", and a name without '@' makes index 1 out of range inside the
        // Safe lambda.
        returnValue.PrincipalName = Safe(() => new Dto.Shared.PrincipalName { Name = source.Name.Split('@')[0], Domain = source.Name.Split('@')[1] });

        return returnValue;
    }


    /// <summary>
    /// NotNullIfNotNull tells nullable analysis that a non-null source gives a non-null result, so
    /// the caller can assign to returnValue without a null check. PrincipalName is skipped because
    /// it is derived from Name afterward.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapperIgnoreTarget(nameof(ServiceProviderItemUi.PrincipalName))]
    private static partial ServiceProviderItemUi? ToServiceProviderItemUiCore(ServiceProviderItem? source);



    #endregion
    #region MailAccount


    /// <summary>
    /// Builds a MailAccountUi from a generic provider item. PrincipalName is split from Name
    /// exactly as for ServiceProviderItemUi.
    /// </summary>
    public static MailAccountUi? ToMailAccountUi(ServiceProviderItem? source)
    {
        if (source == null)
        {
            return null;
        }

        var returnValue = ToMailAccountUiCore(source);
        returnValue.PrincipalName = Safe(() => new Dto.Shared.PrincipalName { Name = source.Name.Split('@')[0], Domain = source.Name.Split('@')[1] });

        return returnValue;
    }

    /// <summary>
    /// The UI's Name is left unmapped, so the account address reaches the UI only through
    /// PrincipalName.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapperIgnoreTarget(nameof(ServiceProviderItemUi.PrincipalName))]
    [MapperIgnoreTarget(nameof(MailAccountUi.Name))]
    private static partial MailAccountUi? ToMailAccountUiCore(ServiceProviderItem? source);

    /// <summary>
    /// Overload for a full MailAccount. Beyond the split name, a null Password becomes an empty
    /// string, and UnlimitedSize is true only when MaxMailboxSize is 0. For example, 0 gives true
    /// and 500 gives false.
    /// </summary>
    public static Dto.Mail.Accounts.MailAccountUi? ToMailAccountUi(MailAccount? source)
    {
        if (source == null)
        {
            return null;
        }

        var returnValue = ToMailAccountUiCore(source);
        returnValue.PrincipalName = Safe(() => new Dto.Shared.PrincipalName { Name = source.Name.Split('@')[0], Domain = source.Name.Split('@')[1] });
        returnValue.Password = Safe(() => source.Password ?? string.Empty);
        returnValue.UnlimitedSize = Safe(()=> source.MaxMailboxSize == 0);

        return returnValue;
    }

    /// <summary>
    /// Name, FriendlyName and Password are excluded from the generated copy. Password is set by
    /// hand afterward, Name is replaced by PrincipalName, and FriendlyName keeps its default.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapperIgnoreSource(nameof(MailAccountUi.UnlimitedSize))]
    [MapperIgnoreSource(nameof(MailAccountUi.PrincipalName))]
    [MapperIgnoreTarget(nameof(MailAccountUi.Name))]
    [MapperIgnoreTarget(nameof(MailAccountUi.FriendlyName))]
    [MapperIgnoreTarget(nameof(MailAccountUi.Password))]
    [MapperIgnoreTarget(nameof(MailAccount.Items))]
    private static partial MailAccountUi? ToMailAccountUiCore(MailAccount? source);

    /// <summary>
    /// Reverses the UI mapping by joining PrincipalName back into one string. Name "x" and Domain
    /// "y" become "x@y", and a null Password is stored as an empty string.
    /// </summary>
    public static MailAccount? ToMailAccount(MailAccountUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var returnValue = ToMailAccountCore(source);
        returnValue.Password = Safe(() => source.Password ?? string.Empty);
        // A null PrincipalName fails inside this lambda rather than at the call site.
        returnValue.Name = Safe(() => source.PrincipalName.Name + "@" + source.PrincipalName.Domain);
        return returnValue;
    }

    /// <summary>
    /// The generated copy leaves Name and Password for ToMailAccount to set by hand, and does not
    /// touch FriendlyName or Items.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapperIgnoreSource(nameof(MailAccountUi.PrincipalName))]
    [MapperIgnoreTarget(nameof(MailAccount.FriendlyName))]
    [MapperIgnoreTarget(nameof(MailAccount.Items))]
    [MapperIgnoreTarget(nameof(MailAccount.Password))]
    [MapperIgnoreTarget(nameof(MailAccount.Name))]
    private static partial MailAccount? ToMailAccountCore(MailAccountUi? source);



    #endregion
}
