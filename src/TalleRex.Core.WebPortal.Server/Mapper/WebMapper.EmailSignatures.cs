/*
 * Converts between web-portal DTOs and server or provider models for Hyper-V VPS policies, library
 * items, email security results and routes, email signatures, signature groups and settings, peer
 * locations and mail domains. Where a mapping needs derived values, a public method null-checks
 * the source, calls a private Core method that copies the plain properties, and then sets the
 * derived fields inside Safe(...) calls. Collection properties are handed to numbered AsAutoMapper
 * helpers, and the VPS policy is flattened into keyed UserSettings entries, with library lists
 * stored as ConfigFile XML. Paired methods are not exact inverses: SysprepFiles is joined and
 * split on ';', -1 marks an unlimited route message size, and a missing AutoSignatureEnabled reads
 * back as true.
 */
namespace TalleRex.Core.WebPortal.Server.Mapper;

#region Usings

using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using TalleRex.EnterpriseServer.Base.Users;

#endregion

public static partial class WebMapper
{
    #region Methods

    /// <summary>
    /// Flattens a VPS policy model into a UserSettings bag with one entry per policy field. Enums
    /// are stored as their integer text, the disk type as a lowercase word, and the library lists
    /// as XML strings. A null source returns null before anything is built, and
    /// FillUserSettingsTypeCore runs on the result only after Construct has set every key.
    /// </summary>
    public static UserSettings ToUserSettings(VirtualPrivateServersPolicyModel? source)
    {
        // Construct dereferences src without a check, so it relies on the null test at the bottom
        // of the outer method, which runs before it is called.
        UserSettings? Construct(VirtualPrivateServersPolicyModel? src)
        {
            var s = new UserSettings();

            // The password policy is first converted to its extended form and then formatted into
            // a single string by UserPasswordPolicyHelper, with all three flags passed as false.
            s[UserSettings.VPS_POLICY_ADMINISTRATOR_PASSWORD] = UserPasswordPolicyHelper.FormatUserPasswordPolicy(ToUserPasswordPolicyExtended(src.PasswordPolicy), false, false, false);
            s[UserSettings.VPS_POLICY_CPU_LIMIT] = src.CpuLimit;
            s[UserSettings.VPS_POLICY_CPU_RESERVE] = src.CpuReserve;
            s[UserSettings.VPS_POLICY_CPU_WEIGHT] = src.CpuWeight;
            s[UserSettings.VPS_POLICY_OS_TEMPLATES_PATH] = src.OsTemplatesPath;
            // Each OS template is mapped with ToLibraryItem into a provider array, and that array
            // is wrapped in a ConfigFile so that only its Xml text is stored under the key.
            s[UserSettings.VPS_POLICY_OS_TEMPLATES] = new TalleRex.Providers.Base.Virtualization.Config.ConfigFile(ToArray<LibraryItemUi, TalleRex.Providers.Base.Virtualization.Config.LibraryItem>(src.OsTemplates, ToLibraryItem)).Xml;
            // Only Dynamic and Fixed give "dynamic" or "fixed"; any other enum value stores null
            // under this key.
            s[UserSettings.VPS_POLICY_VIRTUAL_DISK_TYPE] = ConvertVirtualDiskTypeToString(src.VirtualDiskType);
            s[UserSettings.VPS_POLICY_HOSTNAME_PATTERN] = src.HostnamePattern;
            // The action is stored as its underlying number, so a member whose value is 2 becomes
            // "2", and reading it back needs an int parse followed by a cast.
            s[UserSettings.VPS_POLICY_START_ACTION] = ((int)src.StartAction).ToString();
            s[UserSettings.VPS_POLICY_STARTUP_DELAY] = src.StartupDelay.ToString();
            s[UserSettings.VPS_POLICY_STOP_ACTION] = ((int)src.StopAction).ToString();
            // The DVD library goes through the same XML wrapping as the OS templates, using its
            // own key.
            s[UserSettings.VPS_POLICY_DVD_LIBRARY] = new TalleRex.Providers.Base.Virtualization.Config.ConfigFile(ToArray<LibraryItemUi, TalleRex.Providers.Base.Virtualization.Config.LibraryItem>(src.DvdLibrary, ToLibraryItem)).Xml;
            s[UserSettings.VPS_POLICY_DVD_LIBRARY_PATH] = src.DvdLibraryPath;
            // The SCVMM DVD library is serialised in the same way, under a separate key from the
            // plain DVD library.
            s[UserSettings.VPS_POLICY_SCVMM_DVD_LIBRARY] = new TalleRex.Providers.Base.Virtualization.Config.ConfigFile(ToArray<LibraryItemUi, TalleRex.Providers.Base.Virtualization.Config.LibraryItem>(src.ScvmmDvdLibrary, ToLibraryItem)).Xml;

            return s;
        }

        // This check has to come before Construct because Construct reads src.PasswordPolicy and
        // the other fields directly.
        if (source == null)
            return null;

        UserSettings? dest = Construct(source);
        FillUserSettingsTypeCore(source, dest);
        return dest;
    }

    #region Manually Mapped Methods


    #region ConfigFile To Array

    /// <summary>
    /// NotNullIfNotNull tells nullable analysis that a non-null source gives a non-null result,
    /// which lets ToLibraryItemUi dereference dest without a warning.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    private static TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.LibraryItemUi? ToLibraryItemUiCore(TalleRex.Providers.Base.Virtualization.Config.LibraryItem? source)
    {
        if (source == null)
            return null;
        
        // SysprepFiles is left unset here; the public ToLibraryItemUi wrapper fills it in after
        // this returns.
        var dest = new TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.LibraryItemUi
        {
            Id = source.Id,
            Name = source.Name,
            Description = source.Description,
            Path = source.Path,
            ProcessVolume = source.ProcessVolume.ToString(),
            IsDisabled = source.IsDisabled,
            LegacyNetworkAdapter = source.LegacyNetworkAdapter,
            ProvisionComputerName = source.ProvisionComputerName,
            ProvisionAdministratorPassword = source.ProvisionAdministratorPassword,
            ProvisionNetworkAdapters = source.ProvisionNetworkAdapters,
            GroupId = source.GroupId
        };
        
        return dest;
    }
    /// <summary>
    /// Builds the UI item from the Core copy and then adds SysprepFiles as a single ';'-joined
    /// string.
    /// </summary>
    public static LibraryItemUi? ToLibraryItemUi(TalleRex.Providers.Base.Virtualization.Config.LibraryItem? source)
    {
        if (source == null)
            return null;
        LibraryItemUi? dest = ToLibraryItemUiCore(source);
        // For example, ["a.xml", "b.xml"] becomes "a.xml;b.xml", and a null array becomes an empty
        // string.
        dest.SysprepFiles = Safe(() => source.SysprepFiles != null ? string.Join(";", source.SysprepFiles) : string.Empty);

        return dest;
    }

    /// <summary>
    /// Maps the UI item back to the provider item; unlike the other properties, ProcessVolume needs
    /// parsing rather than a plain copy.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    private static TalleRex.Providers.Base.Virtualization.Config.LibraryItem? ToLibraryItemCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.LibraryItemUi? source)
    {
        if (source == null)
            return null;
        
        var dest = new TalleRex.Providers.Base.Virtualization.Config.LibraryItem
        {
            Id = source.Id,
            GroupId = source.GroupId,
            Path = source.Path,
            Name = source.Name,
            Description = source.Description,
            LegacyNetworkAdapter = source.LegacyNetworkAdapter,
            ProvisionAdministratorPassword = source.ProvisionAdministratorPassword,
            ProvisionComputerName = source.ProvisionComputerName,
            ProvisionNetworkAdapters = source.ProvisionNetworkAdapters,
            IsDisabled = source.IsDisabled
        };

        // A null ProcessVolume leaves the provider default in place. Any other string goes to
        // int.Parse, which throws FormatException for text that is not an integer, including "".
        if (source.ProcessVolume is not null)
            dest.ProcessVolume = int.Parse(source.ProcessVolume);

        return dest;
    }
    /// <summary>
    /// This is the converter that ToUserSettings passes to ToArray for each library list.
    /// </summary>
    public static TalleRex.Providers.Base.Virtualization.Config.LibraryItem? ToLibraryItem(LibraryItemUi? source)
    {
        if (source == null)
            return null;

        // The Core copy handles the scalar properties and ProcessVolume, and SysprepFiles is set
        // just below. Because empty entries are dropped, ["a.xml", ""] goes out as "a.xml;" and
        // comes back as ["a.xml"].
        TalleRex.Providers.Base.Virtualization.Config.LibraryItem? dest = ToLibraryItemCore(source);
        // Split drops empty entries, so "" becomes an empty array, and "a.xml;;b.xml" yields two
        // entries. A null string also gives an empty array.
        dest.SysprepFiles = Safe(() => source.SysprepFiles != null ? source.SysprepFiles.Split(";", System.StringSplitOptions.RemoveEmptyEntries) : System.Array.Empty<string>());

        return dest;
    }

    #endregion

    #region Enum To String

    /// <summary>
    /// The match is exact and case-sensitive, so "Fixed", "" or null all fall through to Dynamic.
    /// </summary>
    private static VirtualDiskType ConvertStringToVirtualDiskType(string value)
    {
        return value switch
        {
            "dynamic" => VirtualDiskType.Dynamic,
            "fixed" => VirtualDiskType.Fixed,
            _ => VirtualDiskType.Dynamic
        };
    }

    /// <summary>
    /// Inverse of ConvertStringToVirtualDiskType, except that an undefined enum value gives null
    /// instead of a default.
    /// </summary>
    private static string? ConvertVirtualDiskTypeToString(VirtualDiskType value)
    {
        return value switch
        {
            VirtualDiskType.Dynamic => "dynamic",
            VirtualDiskType.Fixed => "fixed",
            _ => null
        };
    }

    #endregion

    #endregion


    #region Automapper Injections

    /// <summary>
    /// Copies the user id and the all-locations flag. The location id collection is converted by
    /// AsAutoMapper710.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static TalleRex.EnterpriseServer.Base.Users.UserPeerLocationsInfo? ToUserPeerLocationsInfo(TalleRex.Core.WebPortal.Dto.Users.PeerLocations.LocationSubmitModel? source)
    {
        if (source == null) return null;

        var dest = new TalleRex.EnterpriseServer.Base.Users.UserPeerLocationsInfo
        {
            UserId = source.UserId,
            AllLocations = source.AllLocations,
            LocationIds = AsAutoMapper710(source.LocationIds)
        };

        return dest;
    }


    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSecurityResultUi? ToEmailSecurityResultUi(TalleRex.Providers.Base.EmailSecurity.EmailSecurityResult? source)
    {
        if (source == null) return null;

        var dest = new TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSecurityResultUi
        {
            Result = source.Result,
            Status = (global::TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSecurityStatusUi?)(source.Status)
        };

        return dest;
    }


    /// <summary>
    /// An extension-method cast by underlying value. A number that is not defined in the UI enum
    /// passes through unchanged rather than failing.
    /// </summary>
    public static TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSecurityRecipientProtectionReportFrequencyEnumUi ToEmailSecurityRecipientProtectionReportFrequencyEnumUi(this TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum source)
    {
        
        var dest = (TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSecurityRecipientProtectionReportFrequencyEnumUi)(source);
        
        return dest;
    }


    /// <summary>
    /// Reverse of the cast above. It is a plain static method, not an extension.
    /// </summary>
    public static TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum ToEmailSecurityRecipientProtectionReportFrequencyEnum(TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSecurityRecipientProtectionReportFrequencyEnumUi source)
    {
        
        var dest = (TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum)(source);
        
        return dest;
    }


    /// <summary>
    /// The provider's ItemID appears as OrgItemID on the UI side. Exchange accounts are converted
    /// by AsAutoMapper621.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSignatureUi? ToEmailSignatureUi(TalleRex.Providers.Base.HostedSolution.EmailSignature? source)
    {
        if (source == null) return null;

        var dest = new TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSignatureUi
        {
            ID = source.ID,
            OrgItemID = source.ItemID,
            Name = source.Name,
            Html = source.Html,
            Text = source.Text,
            QrCodeFields = source.QrCodeFields,
            QrCodeSize = source.QrCodeSize,
            QrCodeColor = source.QrCodeColor,
            QrCodeSecondaryColor = source.QrCodeSecondaryColor,
            QrCodeTransparent = source.QrCodeTransparent,
            AccountId = source.AccountId,
            UsersEnabled = source.UsersEnabled,
            ExchangeAccounts = AsAutoMapper621(source.ExchangeAccounts)
        };

        return dest;
    }


    /// <summary>
    /// Reverses ToEmailSignatureUi: OrgItemID goes back to ItemID, QrCodeSize goes through
    /// IntOrDefault, and the accounts use a different helper, AsAutoMapper80.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static TalleRex.Providers.Base.HostedSolution.EmailSignature? ToEmailSignature(TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSignatureUi? source)
    {
        if (source == null) return null;

        var dest = new TalleRex.Providers.Base.HostedSolution.EmailSignature
        {
            ID = source.ID,
            ItemID = source.OrgItemID,
            AccountId = source.AccountId,
            Name = source.Name,
            Html = source.Html,
            Text = source.Text,
            QrCodeFields = source.QrCodeFields,
            QrCodeSize = IntOrDefault(source.QrCodeSize),
            QrCodeColor = source.QrCodeColor,
            QrCodeSecondaryColor = source.QrCodeSecondaryColor,
            QrCodeTransparent = source.QrCodeTransparent,
            UsersEnabled = source.UsersEnabled,
            ExchangeAccounts = AsAutoMapper80(source.ExchangeAccounts)
        };

        return dest;
    }


    /// <summary>
    /// Both signature ids go through IntOrDefault. AutoSignatureEnabled is copied as it is here,
    /// while the reverse mapping turns a missing value into true.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static TalleRex.Providers.Base.HostedSolution.EmailSignatureSettings? ToEmailSignatureSettings(TalleRex.Core.WebPortal.Dto.Organizations.Organization.EmailSignatureSettingsUi? source)
    {
        if (source == null) return null;

        var dest = new TalleRex.Providers.Base.HostedSolution.EmailSignatureSettings
        {
            AllowUserControl = source.AllowUserControl,
            SignatureId = IntOrDefault(source.SignatureId),
            ReplySignatureId = IntOrDefault(source.ReplySignatureId),
            BlockLocalSignatures = source.BlockLocalSignatures,
            AutoSignatureEnabled = source.AutoSignatureEnabled
        };

        return dest;
    }

    /// <summary>
    /// The Core copy leaves out AutoSignatureEnabled, which ToEmailSignatureSettingsUi sets with
    /// its defaulting rule.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    private static TalleRex.Core.WebPortal.Dto.Organizations.Organization.EmailSignatureSettingsUi? ToEmailSignatureSettingsUiCore(TalleRex.Providers.Base.HostedSolution.EmailSignatureSettings? source)
    {
        if (source == null)
            return null;
        
        var dest = new TalleRex.Core.WebPortal.Dto.Organizations.Organization.EmailSignatureSettingsUi
        {
            AllowUserControl = source.AllowUserControl,
            SignatureId = source.SignatureId,
            ReplySignatureId = source.ReplySignatureId,
            BlockLocalSignatures = source.BlockLocalSignatures
        };
        
        return dest;
    }
    public static TalleRex.Core.WebPortal.Dto.Organizations.Organization.EmailSignatureSettingsUi? ToEmailSignatureSettingsUi(TalleRex.Providers.Base.HostedSolution.EmailSignatureSettings? source)
    {
        if (source == null)
            return null;
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.EmailSignatureSettingsUi? dest = ToEmailSignatureSettingsUiCore(source);
        // GetValueOrDefault(true) maps null to true, while a stored false stays false.
        dest.AutoSignatureEnabled = Safe(() => source.AutoSignatureEnabled.GetValueOrDefault(true));

        return dest;
    }

    /// <summary>
    /// Copies the group's scalar fields. The accounts and the signatures are converted by two
    /// separate helpers, AsAutoMapper256 and AsAutoMapper260.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSignatureGroupUi? ToEmailSignatureGroupUi(TalleRex.Providers.Base.HostedSolution.EmailSignatureGroup? source)
    {
        if (source == null) return null;

        var dest = new TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSignatureGroupUi
        {
            Id = source.Id,
            Name = source.Name,
            Description = source.Description,
            OrgItemId = source.OrgItemId,
            Accounts = AsAutoMapper256(source.Accounts),
            EmailSignatures = AsAutoMapper260(source.EmailSignatures)
        };

        return dest;
    }

    /// <summary>
    /// Reverse of ToEmailSignatureGroupUi, using a different pair of helpers, AsAutoMapper38 and
    /// AsAutoMapper124, for the two collections.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static TalleRex.Providers.Base.HostedSolution.EmailSignatureGroup? ToEmailSignatureGroup(TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSignatureGroupUi? source)
    {
        if (source == null) return null;

        var dest = new TalleRex.Providers.Base.HostedSolution.EmailSignatureGroup
        {
            Id = source.Id,
            Name = source.Name,
            Description = source.Description,
            OrgItemId = source.OrgItemId,
            Accounts = AsAutoMapper38(source.Accounts),
            EmailSignatures = AsAutoMapper124(source.EmailSignatures)
        };

        return dest;
    }


    /// <summary>
    /// ID is renamed to Id, and both enums are cast by underlying value into the UI enum types.
    /// MaxMessageSize and AuthPassword are copied as they are, so -1 reaches the UI unchanged.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    private static TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailRouteUi? ToEmailRouteUiCore(TalleRex.EnterpriseServer.Base.EmailSecurity.EmailSecurityRoute? source)
    {
        if (source == null) return null;

        var dest = new TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailRouteUi
        {
            Id = source.ID,
            Name = source.Name,
            Type = source.Type,
            Route = source.Route,
            UserId = source.UserId,
            RouteType = (global::TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSecurityType)(source.RouteType),
            SmartHostAuthMechanism = (global::TalleRex.Core.WebPortal.Dto.Shared.AuthMechanismsUi)(source.SmartHostAuthMechanism),
            RequireTls = source.RequireTls,
            AuthUsername = source.AuthUsername,
            AuthPassword = source.AuthPassword,
            Port = source.Port,
            MaxMessageSize = source.MaxMessageSize,
            MxHosts = source.MxHosts,
            EnableSpamExperts = source.EnableSpamExperts
        };

        return dest;
    }
    /// <summary>
    /// Adds three UI flags that are derived from the route rather than stored on it.
    /// </summary>
    public static TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailRouteUi? ToEmailRouteUi(TalleRex.EnterpriseServer.Base.EmailSecurity.EmailSecurityRoute? source)
    {
        if (source == null)
            return null;
        TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailRouteUi? dest = ToEmailRouteUiCore(source);
        // -1 is the marker for no size limit, so a route with MaxMessageSize -1 sets
        // IsSizeUnlimited to true.
        dest.IsSizeUnlimited = Safe(() => source.MaxMessageSize == -1);
        // A username that is only whitespace, such as "  ", counts as no authentication.
        dest.IsRequireAuth = Safe(() => !string.IsNullOrWhiteSpace(source.AuthUsername));
        // The flag is true when the route already asks to reuse its password, or when a non-empty
        // password came back with it.
        dest.UseExistingAuthPassword = Safe(() => source.UseExistingAuthPassword || !string.IsNullOrEmpty(source.AuthPassword));

        return dest;
    }

    /// <summary>
    /// Core copies neither AuthPassword nor MaxMessageSize; ToEmailSecurityRoute sets both
    /// afterwards. UserId and Port pass through IntOrDefault.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    private static TalleRex.EnterpriseServer.Base.EmailSecurity.EmailSecurityRoute? ToEmailSecurityRouteCore(TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailRouteUi? source)
    {
        if (source == null)
            return null;
        
        var dest = new TalleRex.EnterpriseServer.Base.EmailSecurity.EmailSecurityRoute
        {
            ID = source.Id,
            Name = source.Name,
            Type = source.Type,
            Route = source.Route,
            UserId = IntOrDefault(source.UserId),
            RouteType = (global::TalleRex.EnterpriseServer.Base.EmailSecurity.EmailSecurityType)(source.RouteType),
            SmartHostAuthMechanism = (global::TalleRex.Providers.Base.HostedSolution.Journaling.AuthMechanisms)(source.SmartHostAuthMechanism),
            RequireTls = source.RequireTls,
            AuthUsername = source.AuthUsername,
            UseExistingAuthPassword = source.UseExistingAuthPassword,
            Port = IntOrDefault(source.Port),
            MxHosts = source.MxHosts,
            EnableSpamExperts = source.EnableSpamExperts
        };
        
        return dest;
    }
    /// <summary>
    /// An extension method on EmailRouteUi that turns the UI's unlimited flag back into the -1
    /// marker.
    /// </summary>
    public static TalleRex.EnterpriseServer.Base.EmailSecurity.EmailSecurityRoute? ToEmailSecurityRoute(this TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailRouteUi? source)
    {
        if (source == null)
            return null;
        TalleRex.EnterpriseServer.Base.EmailSecurity.EmailSecurityRoute? dest = ToEmailSecurityRouteCore(source);
        // A null password is stored as an empty string, never as null.
        dest.AuthPassword = Safe(() => source.AuthPassword ?? string.Empty);
        // If IsSizeUnlimited is set the size is -1; otherwise the nullable size is used, with null
        // giving 0. For example, false with 25 gives 25, and false with null gives 0.
        dest.MaxMessageSize = Safe(() => (source.IsSizeUnlimited ? -1 : source.MaxMessageSize).GetValueOrDefault());

        return dest;
    }

    /// <summary>
    /// A one-to-one copy of the mail domain into its UI form. EnableDKIM becomes EnableDkim,
    /// BlackList is converted by AsAutoMapper715, ListCommandAddress passes through StringAsIs, and
    /// the admin password is copied as it is.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    private static TalleRex.Core.WebPortal.Dto.Web.MailDomainUi? ToMailDomainUiCore(TalleRex.Providers.Base.Mail.MailDomain? source)
    {
        if (source == null) return null;

        var dest = new TalleRex.Core.WebPortal.Dto.Web.MailDomainUi
        {
            Id = source.Id,
            Name = source.Name,
            PackageId = source.PackageId,
            RedirectionHosts = source.RedirectionHosts,
            BlackList = AsAutoMapper715(source.BlackList),
            CatchAllAccount = source.CatchAllAccount,
            AbuseAccount = source.AbuseAccount,
            RedirectionActive = source.RedirectionActive,
            Enabled = source.Enabled,
            PostmasterAccount = source.PostmasterAccount,
            MaxPopRetrievalAccounts = source.MaxPopRetrievalAccounts,
            PrimaryDomainAdminUserName = source.PrimaryDomainAdminUserName,
            PrimaryDomainAdminPassword = source.PrimaryDomainAdminPassword,
            PrimaryDomainAdminFirstName = source.PrimaryDomainAdminFirstName,
            PrimaryDomainAdminLastName = source.PrimaryDomainAdminLastName,
            ServerIP = source.ServerIP,
            Path = source.Path,
            ImapPort = source.ImapPort,
            PopPort = source.PopPort,
            SmtpPort = source.SmtpPort,
            SmtpPortAlt = source.SmtpPortAlt,
            LdapPort = source.LdapPort,
            MaxAliases = source.MaxAliases,
            MaxDomainAliases = source.MaxDomainAliases,
            MaxLists = source.MaxLists,
            MaxDomainSizeInMB = source.MaxDomainSizeInMB,
            MaxDomainUsers = source.MaxDomainUsers,
            MaxMailboxSizeInMB = source.MaxMailboxSizeInMB,
            MaxMessageSize = source.MaxMessageSize,
            MaxRecipients = source.MaxRecipients,
            RequireSmtpAuthentication = source.RequireSmtpAuthentication,
            ListCommandAddress = StringAsIs(source.ListCommandAddress),
            IsGlobalAddressList = source.IsGlobalAddressList,
            SharedContacts = source.SharedContacts,
            SharedNotes = source.SharedNotes,
            SharedCalendars = source.SharedCalendars,
            SharedFolders = source.SharedFolders,
            SharedTasks = source.SharedTasks,
            BypassForwardBlackList = source.BypassForwardBlackList,
            ShowsStatsMenu = source.ShowsStatsMenu,
            ShowSpamMenu = source.ShowSpamMenu,
            ShowListMenu = source.ShowListMenu,
            ShowDomainAliasMenu = source.ShowDomainAliasMenu,
            ShowContentFilteringMenu = source.ShowContentFilteringMenu,
            EnableDkim = source.EnableDKIM,
            UseDomainDiskQuota = source.UseDomainDiskQuota,
            UseDomainLimits = source.UseDomainLimits,
            UseUserLimits = source.UseUserLimits,
            MegaByteSendLimit = source.MegaByteSendLimit,
            NumberSendLimit = source.NumberSendLimit,
            DefaultUserQuotaInMB = source.DefaultUserQuotaInMB,
            DefaultUserMaxMessageSizeMegaByte = source.DefaultUserMaxMessageSizeMegaByte,
            DefaultUserMegaByteSendLimit = source.DefaultUserMegaByteSendLimit,
            DefaultUserNumberSendLimit = source.DefaultUserNumberSendLimit
        };

        return dest;
    }
    #endregion

    #endregion
}
