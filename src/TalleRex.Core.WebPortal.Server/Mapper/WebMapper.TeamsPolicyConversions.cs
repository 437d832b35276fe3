/*
 * Converts provider-side objects from the Teams, SharePoint, remote desktop, virtualization,
 * statistics and web namespaces into the portal's Ui transfer types, with one private helper per
 * source shape. Each helper only checks for null and then hands the field-by-field work to a To...
 * method of the same partial class. Array helpers send every element through that method into a
 * new array and turn a null array into an empty one. Single-object helpers return null for null.
 * No helper keeps state, so the order of calls does not matter.
 */
using System.Linq;
namespace TalleRex.Core.WebPortal.Server.Mapper;
public static partial class WebMapper
{
    /// <summary>
    /// For library permissions, a null input gives an empty array rather than null, so callers can
    /// loop over the result without a check. For example, null gives length 0, and three
    /// permissions give three Ui items in the same order.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[] AsAutoMapper293(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.LibraryUserPermission[] source)
    {
        // The null test must come first because Select on a null array throws
        // ArgumentNullException instead of producing the empty result.
        if ((source is not null))
        {
            // The spread in the collection expression enumerates the Select at once, so
            // ToLibraryUserPermissionUi runs for every element here rather than later. An element
            // that is itself null is passed to that method as it is, and whatever comes back is
            // stored.
            return [.. source.Select<TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.LibraryUserPermission, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi>((TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.LibraryUserPermission x) => ToLibraryUserPermissionUi(x))];
        }

        // Target-typed empty collection expression; with an array return type it is a zero-length
        // array, never null.
        return [];
    }

    /// <summary>
    /// Unlike the array helpers, this single-object helper maps a null policy to null, so code that
    /// reads the Ui result must still test for null.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.CallerIdPolicyUi AsAutoMapper294(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.CallerIdPolicy source)
    {
        // The guard means ToCallerIdPolicyUi is never called with null from this helper.
        if ((source is not null))
        {
            return ToCallerIdPolicyUi(source);
        }

        // Null out mirrors null in, so an absent policy stays absent in the Ui model instead of
        // becoming a default object.
        return null;
    }

    /// <summary>
    /// Calling policies follow the same null-preserving rule; the converted object comes entirely
    /// from ToCallingPolicyUi.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.CallingPolicyUi AsAutoMapper295(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.CallingPolicy source)
    {
        if ((source is not null))
        {
            return ToCallingPolicyUi(source);
        }

        return null;
    }

    /// <summary>
    /// Call park policies: null gives null, and any other value goes through ToCallParkPolicyUi.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.CallParkPolicyUi AsAutoMapper296(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.CallParkPolicy source)
    {
        if ((source is not null))
        {
            return ToCallParkPolicyUi(source);
        }

        return null;
    }

    /// <summary>
    /// Channels policies: ToChannelsPolicyUi is called only for a non-null source.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.ChannelsPolicyUi AsAutoMapper297(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.ChannelsPolicy source)
    {
        if ((source is not null))
        {
            return ToChannelsPolicyUi(source);
        }

        return null;
    }

    /// <summary>
    /// Dial plans: a null dial plan gives null, not an empty DialPlanUi.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.DialPlanUi AsAutoMapper298(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.DialPlan source)
    {
        if ((source is not null))
        {
            return ToDialPlanUi(source);
        }

        return null;
    }

    /// <summary>
    /// Emergency calling policies are converted by ToEmergencyCallingPolicyUi when present.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.EmergencyCallingPolicyUi AsAutoMapper299(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.EmergencyCallingPolicy source)
    {
        if ((source is not null))
        {
            return ToEmergencyCallingPolicyUi(source);
        }

        return null;
    }

    /// <summary>
    /// Emergency call routing policies are a separate type from the emergency calling policies
    /// above, with their own converter, so changing one does not change the other.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.EmergencyCallRoutingPolicyUi AsAutoMapper300(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.EmergencyCallRoutingPolicy source)
    {
        if ((source is not null))
        {
            return ToEmergencyCallRoutingPolicyUi(source);
        }

        return null;
    }

    /// <summary>
    /// Meeting broadcast policies: null stays null, and anything else goes to
    /// ToMeetingBroadcastPolicyUi.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.MeetingBroadcastPolicyUi AsAutoMapper301(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.MeetingBroadcastPolicy source)
    {
        if ((source is not null))
        {
            return ToMeetingBroadcastPolicyUi(source);
        }

        return null;
    }

    /// <summary>
    /// Meeting policies: the result is whatever ToMeetingPolicyUi builds, or null when there is no
    /// source.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.MeetingPolicyUi AsAutoMapper302(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.MeetingPolicy source)
    {
        if ((source is not null))
        {
            return ToMeetingPolicyUi(source);
        }

        return null;
    }

    /// <summary>
    /// Messaging policies follow the same null-in, null-out rule through ToMessagingPolicyUi.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.MessagingPolicyUi AsAutoMapper303(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.MessagingPolicy source)
    {
        if ((source is not null))
        {
            return ToMessagingPolicyUi(source);
        }

        return null;
    }

    /// <summary>
    /// Online voice routing policies are converted by ToOnlineVoiceRoutingPolicyUi when the source
    /// exists.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.OnlineVoiceRoutingPolicyUi AsAutoMapper304(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.OnlineVoiceRoutingPolicy source)
    {
        if ((source is not null))
        {
            return ToOnlineVoiceRoutingPolicyUi(source);
        }

        return null;
    }

    /// <summary>
    /// Update management policies use the single-object rule through ToUpdateManagementPolicyUi.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.UpdateManagementPolicyUi AsAutoMapper305(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.UpdateManagementPolicy source)
    {
        if ((source is not null))
        {
            return ToUpdateManagementPolicyUi(source);
        }

        return null;
    }

    /// <summary>
    /// Document arrays: the declared element type is TeamChannelDocumentUi, and each slot holds
    /// whatever ToTeamChannelDocumentUiByRuntimeType returns for that element.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Documentation.Documents.TeamChannelDocumentUi[] AsAutoMapper306(TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments.TeamChannelDocument[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments.TeamChannelDocument, TalleRex.Core.WebPortal.Dto.Documentation.Documents.TeamChannelDocumentUi>((TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments.TeamChannelDocument x) => ToTeamChannelDocumentUiByRuntimeType(x))];
        }

        return [];
    }

    /// <summary>
    /// This body is the same as AsAutoMapper306, but the two are separate methods, so a change to
    /// one must be copied to the other to keep their results alike.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Documentation.Documents.TeamChannelDocumentUi[] AsAutoMapper307(TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments.TeamChannelDocument[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments.TeamChannelDocument, TalleRex.Core.WebPortal.Dto.Documentation.Documents.TeamChannelDocumentUi>((TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments.TeamChannelDocument x) => ToTeamChannelDocumentUiByRuntimeType(x))];
        }

        return [];
    }

    /// <summary>
    /// RDS collection settings use the single-object rule even though array helpers surround them:
    /// null stays null instead of becoming empty.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsCollectionSettingsUi AsAutoMapper308(TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionSettings source)
    {
        if ((source is not null))
        {
            return ToRdsCollectionSettingsUi(source);
        }

        return null;
    }

    /// <summary>
    /// Network adapter arrays keep the count and order of the source; for example, two adapters
    /// give two Ui items at indexes 0 and 1.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsNetworkAdapterInfoUi[] AsAutoMapper309(TalleRex.Providers.Base.RemoteDesktopServices.RdsNetworkAdapterInfo[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.RemoteDesktopServices.RdsNetworkAdapterInfo, TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsNetworkAdapterInfoUi>((TalleRex.Providers.Base.RemoteDesktopServices.RdsNetworkAdapterInfo x) => ToRdsNetworkAdapterInfoUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Same mapping as AsAutoMapper309 through ToRdsNetworkAdapterInfoUi; keep the two in step when
    /// editing.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsNetworkAdapterInfoUi[] AsAutoMapper310(TalleRex.Providers.Base.RemoteDesktopServices.RdsNetworkAdapterInfo[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.RemoteDesktopServices.RdsNetworkAdapterInfo, TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsNetworkAdapterInfoUi>((TalleRex.Providers.Base.RemoteDesktopServices.RdsNetworkAdapterInfo x) => ToRdsNetworkAdapterInfoUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Server drive arrays: each drive goes through ToRdsServerDriveInfoUi, and a null array gives
    /// zero drives rather than null.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsServerDriveInfoUi[] AsAutoMapper311(TalleRex.Providers.Base.RemoteDesktopServices.RdsServerDriveInfo[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.RemoteDesktopServices.RdsServerDriveInfo, TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsServerDriveInfoUi>((TalleRex.Providers.Base.RemoteDesktopServices.RdsServerDriveInfo x) => ToRdsServerDriveInfoUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Twin of AsAutoMapper311 with the same null rule and the same per-element converter.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsServerDriveInfoUi[] AsAutoMapper312(TalleRex.Providers.Base.RemoteDesktopServices.RdsServerDriveInfo[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.RemoteDesktopServices.RdsServerDriveInfo, TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsServerDriveInfoUi>((TalleRex.Providers.Base.RemoteDesktopServices.RdsServerDriveInfo x) => ToRdsServerDriveInfoUi(x))];
        }

        return [];
    }

    /// <summary>
    /// WordPress plugin status arrays: ToWordpressPluginStatusUi is called once per element, in
    /// source order.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Web.WordpressPluginStatusUi[] AsAutoMapper313(TalleRex.Providers.Base.ResultObjects.WordpressPluginStatus[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.ResultObjects.WordpressPluginStatus, TalleRex.Core.WebPortal.Dto.Web.WordpressPluginStatusUi>((TalleRex.Providers.Base.ResultObjects.WordpressPluginStatus x) => ToWordpressPluginStatusUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Matches AsAutoMapper313; both return an empty array for a null input.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Web.WordpressPluginStatusUi[] AsAutoMapper314(TalleRex.Providers.Base.ResultObjects.WordpressPluginStatus[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.ResultObjects.WordpressPluginStatus, TalleRex.Core.WebPortal.Dto.Web.WordpressPluginStatusUi>((TalleRex.Providers.Base.ResultObjects.WordpressPluginStatus x) => ToWordpressPluginStatusUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Statistics user arrays are converted element by element with ToStatsUserUi, and the whole
    /// array is built before returning.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Web.StatsUserUi[] AsAutoMapper315(TalleRex.Providers.Base.Statistics.StatsUser[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Statistics.StatsUser, TalleRex.Core.WebPortal.Dto.Web.StatsUserUi>((TalleRex.Providers.Base.Statistics.StatsUser x) => ToStatsUserUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Same body as AsAutoMapper315, so both give equal results for equal input.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Web.StatsUserUi[] AsAutoMapper316(TalleRex.Providers.Base.Statistics.StatsUser[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Statistics.StatsUser, TalleRex.Core.WebPortal.Dto.Web.StatsUserUi>((TalleRex.Providers.Base.Statistics.StatsUser x) => ToStatsUserUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Virtual hard disk arrays: every disk passes through ToVirtualHardDiskInfoUi, and the result
    /// length equals the input length.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualHardDiskInfoUi[] AsAutoMapper317(TalleRex.Providers.Base.Virtualization.VirtualHardDiskInfo[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Virtualization.VirtualHardDiskInfo, TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualHardDiskInfoUi>((TalleRex.Providers.Base.Virtualization.VirtualHardDiskInfo x) => ToVirtualHardDiskInfoUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Twin of AsAutoMapper317; a null disk list becomes an empty array here too.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualHardDiskInfoUi[] AsAutoMapper318(TalleRex.Providers.Base.Virtualization.VirtualHardDiskInfo[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Virtualization.VirtualHardDiskInfo, TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualHardDiskInfoUi>((TalleRex.Providers.Base.Virtualization.VirtualHardDiskInfo x) => ToVirtualHardDiskInfoUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Virtual machine network adapter arrays are converted by ToVirtualMachineNetworkAdapterUi
    /// into a new array.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualMachineNetworkAdapterUi[] AsAutoMapper319(TalleRex.Providers.Base.Virtualization.VirtualMachineNetworkAdapter[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Virtualization.VirtualMachineNetworkAdapter, TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualMachineNetworkAdapterUi>((TalleRex.Providers.Base.Virtualization.VirtualMachineNetworkAdapter x) => ToVirtualMachineNetworkAdapterUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Same as AsAutoMapper319, including the empty array for null.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualMachineNetworkAdapterUi[] AsAutoMapper320(TalleRex.Providers.Base.Virtualization.VirtualMachineNetworkAdapter[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Virtualization.VirtualMachineNetworkAdapter, TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualMachineNetworkAdapterUi>((TalleRex.Providers.Base.Virtualization.VirtualMachineNetworkAdapter x) => ToVirtualMachineNetworkAdapterUi(x))];
        }

        return [];
    }

    /// <summary>
    /// HTTP error arrays: each entry goes through ToHttpErrorUi, keeping its position, so index 0
    /// of the input maps to index 0 of the output.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Web.HttpErrorUi[] AsAutoMapper321(TalleRex.Providers.Base.Web.HttpError[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Web.HttpError, TalleRex.Core.WebPortal.Dto.Web.HttpErrorUi>((TalleRex.Providers.Base.Web.HttpError x) => ToHttpErrorUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Matches AsAutoMapper321, with the same converter and the same null rule.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Web.HttpErrorUi[] AsAutoMapper322(TalleRex.Providers.Base.Web.HttpError[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Web.HttpError, TalleRex.Core.WebPortal.Dto.Web.HttpErrorUi>((TalleRex.Providers.Base.Web.HttpError x) => ToHttpErrorUi(x))];
        }

        return [];
    }

    /// <summary>
    /// HTTP header arrays are converted by ToWebHttpHeaderUi, not by a method named after the
    /// HttpHeader type, so search for that name when tracing header conversion.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Web.HttpHeaderUi[] AsAutoMapper323(TalleRex.Providers.Base.Web.HttpHeader[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Web.HttpHeader, TalleRex.Core.WebPortal.Dto.Web.HttpHeaderUi>((TalleRex.Providers.Base.Web.HttpHeader x) => ToWebHttpHeaderUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Twin of AsAutoMapper323 that uses the same ToWebHttpHeaderUi converter.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Web.HttpHeaderUi[] AsAutoMapper324(TalleRex.Providers.Base.Web.HttpHeader[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Web.HttpHeader, TalleRex.Core.WebPortal.Dto.Web.HttpHeaderUi>((TalleRex.Providers.Base.Web.HttpHeader x) => ToWebHttpHeaderUi(x))];
        }

        return [];
    }

    /// <summary>
    /// MIME map arrays: each mapping is converted by ToMimeMapUi, and a null list gives zero
    /// entries.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Web.MimeMapUi[] AsAutoMapper325(TalleRex.Providers.Base.Web.MimeMap[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Web.MimeMap, TalleRex.Core.WebPortal.Dto.Web.MimeMapUi>((TalleRex.Providers.Base.Web.MimeMap x) => ToMimeMapUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Same body as AsAutoMapper325.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Web.MimeMapUi[] AsAutoMapper326(TalleRex.Providers.Base.Web.MimeMap[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Web.MimeMap, TalleRex.Core.WebPortal.Dto.Web.MimeMapUi>((TalleRex.Providers.Base.Web.MimeMap x) => ToMimeMapUi(x))];
        }

        return [];
    }

    /// <summary>
    /// URL rewrite condition arrays are converted in order by ToUrlRewriteConditionUi, so condition
    /// order in the Ui matches the source order.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Web.UrlRewriteConditionUi[] AsAutoMapper327(TalleRex.Providers.Base.Web.UrlRewriteCondition[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Web.UrlRewriteCondition, TalleRex.Core.WebPortal.Dto.Web.UrlRewriteConditionUi>((TalleRex.Providers.Base.Web.UrlRewriteCondition x) => ToUrlRewriteConditionUi(x))];
        }

        return [];
    }

    /// <summary>
    /// Twin of AsAutoMapper327, converting through the same ToUrlRewriteConditionUi.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Web.UrlRewriteConditionUi[] AsAutoMapper328(TalleRex.Providers.Base.Web.UrlRewriteCondition[] source)
    {
        if ((source is not null))
        {
            return [.. source.Select<TalleRex.Providers.Base.Web.UrlRewriteCondition, TalleRex.Core.WebPortal.Dto.Web.UrlRewriteConditionUi>((TalleRex.Providers.Base.Web.UrlRewriteCondition x) => ToUrlRewriteConditionUi(x))];
        }

        // An empty array rather than null, as with every other array helper here.
        return [];
    }
}
