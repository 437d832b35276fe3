/*
 * Converts enterprise-server model arrays and nullable enums into the web portal's UI DTO types,
 * inside the static partial WebMapper class. Each array helper passes every element to a per-item
 * To...Ui converter of the same class and collects the results eagerly into a new array with the
 * same count and order. A null array becomes an empty array rather than null, so callers can
 * iterate the result without a null check. The two enum helpers pass a present value to the
 * generic MapEnum and return the target enum's default when the input is null. No state is kept
 * between calls, so the helpers can run in any order.
 */
using System;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
      /// <summary>
      /// Maps calendar slots to their UI form, for example three slots in give three CalendarSlotUi
      /// out, in the same order, each built by ToCalendarSlotUi.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations.CalendarSlotUi[] AsAutoMapper192(TalleRex.EnterpriseServer.Base.SchedulingInvitations.CalendarSlot[] source)
      {
            // ToArray runs the projection at once, so every element is converted here and the
            // caller gets a finished array rather than a deferred query over the source. Elements
            // are handed to the converter as they are, including any null entries.
            if (source != null) return source.Select(x => ToCalendarSlotUi(x)).ToArray();
            // Array.Empty returns a shared, cached zero-length array, so nothing is allocated for
            // a null input and the result is never null.
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations.CalendarSlotUi>();
      }
      /// <summary>
      /// Has the same body as AsAutoMapper192, so both give equal output for equal input; a change
      /// to one is not picked up by the other.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations.CalendarSlotUi[] AsAutoMapper193(TalleRex.EnterpriseServer.Base.SchedulingInvitations.CalendarSlot[] source)
      {
            if (source != null) return source.Select(x => ToCalendarSlotUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations.CalendarSlotUi>();
      }
      /// <summary>
      /// Maps certification skillset assignments through ToCertificationSkillsetAssignmentUi; a
      /// null array yields an empty one.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions.CertificationSkillsetAssignmentUi[] AsAutoMapper194(TalleRex.EnterpriseServer.Base.SkillsetDefinitions.CertificationSkillsetAssignment[] source)
      {
            if (source != null) return source.Select(x => ToCertificationSkillsetAssignmentUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions.CertificationSkillsetAssignmentUi>();
      }
      /// <summary>
      /// Same body as AsAutoMapper194.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions.CertificationSkillsetAssignmentUi[] AsAutoMapper195(TalleRex.EnterpriseServer.Base.SkillsetDefinitions.CertificationSkillsetAssignment[] source)
      {
            if (source != null) return source.Select(x => ToCertificationSkillsetAssignmentUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions.CertificationSkillsetAssignmentUi>();
      }
      /// <summary>
      /// Maps user skill assignments through ToUserSkillAssignmentUi; AsAutoMapper197 has the same
      /// body.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions.UserSkillAssignmentUi[] AsAutoMapper196(TalleRex.EnterpriseServer.Base.SkillsetDefinitions.UserSkillAssignment[] source)
      {
            if (source != null) return source.Select(x => ToUserSkillAssignmentUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions.UserSkillAssignmentUi>();
      }
      static TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions.UserSkillAssignmentUi[] AsAutoMapper197(TalleRex.EnterpriseServer.Base.SkillsetDefinitions.UserSkillAssignment[] source)
      {
            if (source != null) return source.Select(x => ToUserSkillAssignmentUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions.UserSkillAssignmentUi>();
      }
      /// <summary>
      /// Converts privileged access management requests to PamRequest DTOs one by one, keeping the
      /// input order; a null array gives an empty array.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess.PamRequest[] AsAutoMapper198(TalleRex.EnterpriseServer.Base.System.PrivilegedAccessManagementRequest[] source)
      {
            if (source != null) return source.Select(x => ToPamRequest(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess.PamRequest>();
      }
      /// <summary>
      /// Same body as AsAutoMapper198.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess.PamRequest[] AsAutoMapper199(TalleRex.EnterpriseServer.Base.System.PrivilegedAccessManagementRequest[] source)
      {
            if (source != null) return source.Select(x => ToPamRequest(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess.PamRequest>();
      }
      /// <summary>
      /// Translates a nullable request status into the UI status enum.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess.PamRequestStatusUi AsAutoMapper200(TalleRex.EnterpriseServer.Base.System.PrivilegedAccessManagementRequestStatusEnum? source)
      {
            // Only a present value reaches MapEnum, which receives the unwrapped non-nullable
            // value.
            if (source != null) return MapEnum<TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess.PamRequestStatusUi>(source.Value);
            // A null status becomes default, the enum value whose underlying number is zero, so
            // the caller cannot tell a missing status from that zero value.
            return default;
      }
      /// <summary>
      /// Maps notification group user info to peer DTOs via ToNotificationGroupPeerUi;
      /// AsAutoMapper202 has the same body.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.NotificationGroups.NotificationGroupPeerUi[] AsAutoMapper201(TalleRex.EnterpriseServer.Base.Users.NotificationGroupUserInfo[] source)
      {
            if (source != null) return source.Select(x => ToNotificationGroupPeerUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.NotificationGroups.NotificationGroupPeerUi>();
      }
      static TalleRex.Core.WebPortal.Dto.NotificationGroups.NotificationGroupPeerUi[] AsAutoMapper202(TalleRex.EnterpriseServer.Base.Users.NotificationGroupUserInfo[] source)
      {
            if (source != null) return source.Select(x => ToNotificationGroupPeerUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.NotificationGroups.NotificationGroupPeerUi>();
      }
      /// <summary>
      /// Maps eligible groups via ToUserPimEligibleGroupUi; null input gives an empty array.
      /// AsAutoMapper204 has the same body.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Users.UserPimEligibleGroupUi[] AsAutoMapper203(TalleRex.EnterpriseServer.Base.Users.UserPimEligibleGroup[] source)
      {
            if (source != null) return source.Select(x => ToUserPimEligibleGroupUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Users.UserPimEligibleGroupUi>();
      }
      static TalleRex.Core.WebPortal.Dto.Users.UserPimEligibleGroupUi[] AsAutoMapper204(TalleRex.EnterpriseServer.Base.Users.UserPimEligibleGroup[] source)
      {
            if (source != null) return source.Select(x => ToUserPimEligibleGroupUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Users.UserPimEligibleGroupUi>();
      }
      /// <summary>
      /// Maps eligible roles via ToUserPimEligibleRoleUi with the same null-to-empty rule;
      /// AsAutoMapper206 has the same body.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Users.UserPimEligibleRoleUi[] AsAutoMapper205(TalleRex.EnterpriseServer.Base.Users.UserPimEligibleRole[] source)
      {
            if (source != null) return source.Select(x => ToUserPimEligibleRoleUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Users.UserPimEligibleRoleUi>();
      }
      static TalleRex.Core.WebPortal.Dto.Users.UserPimEligibleRoleUi[] AsAutoMapper206(TalleRex.EnterpriseServer.Base.Users.UserPimEligibleRole[] source)
      {
            if (source != null) return source.Select(x => ToUserPimEligibleRoleUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Users.UserPimEligibleRoleUi>();
      }
      /// <summary>
      /// Maps network adapter IP addresses to their UI form one element at a time; for example two
      /// addresses give a two-element array in the same order.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.NetworkAdapterIPAddressUi[] AsAutoMapper207(TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterIPAddress[] source)
      {
            if (source != null) return source.Select(x => ToNetworkAdapterIPAddressUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.NetworkAdapterIPAddressUi>();
      }
      /// <summary>
      /// Same body as AsAutoMapper207.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.NetworkAdapterIPAddressUi[] AsAutoMapper208(TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterIPAddress[] source)
      {
            if (source != null) return source.Select(x => ToNetworkAdapterIPAddressUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.NetworkAdapterIPAddressUi>();
      }
      /// <summary>
      /// Converts agent application info entries with ToAppUi; a null list gives an empty array.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings.AppUi[] AsAutoMapper209(TalleRex.EnterpriseServer.Base.WindowsAgent.ApplicationInfo[] source)
      {
            if (source != null) return source.Select(x => ToAppUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings.AppUi>();
      }
      /// <summary>
      /// Same body as AsAutoMapper209.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings.AppUi[] AsAutoMapper210(TalleRex.EnterpriseServer.Base.WindowsAgent.ApplicationInfo[] source)
      {
            if (source != null) return source.Select(x => ToAppUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings.AppUi>();
      }
      /// <summary>
      /// Translates a nullable cloud update mode into the UI enum through MapEnum.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.CloudUpdateModeEnumUi AsAutoMapper211(TalleRex.EnterpriseServer.Base.WindowsAgent.Base.CloudUpdateModeEnum? source)
      {
            if (source != null) return MapEnum<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.CloudUpdateModeEnumUi>(source.Value);
            // A missing mode maps to the UI enum's zero value, following the same rule as
            // AsAutoMapper200.
            return default;
      }
      /// <summary>
      /// Maps per-core CPU statistics with ToCpuCoreStatsUi; a device reporting four cores gives
      /// four entries in the same order. AsAutoMapper213 has the same body.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.CpuCoreStatsUi[] AsAutoMapper212(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.CpuCoreStats[] source)
      {
            if (source != null) return source.Select(x => ToCpuCoreStatsUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.CpuCoreStatsUi>();
      }
      static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.CpuCoreStatsUi[] AsAutoMapper213(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.CpuCoreStats[] source)
      {
            if (source != null) return source.Select(x => ToCpuCoreStatsUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.CpuCoreStatsUi>();
      }
      /// <summary>
      /// Maps daily device statistics points with ToDeviceStatsDailyPointUi, keeping the input
      /// order as given; AsAutoMapper215 has the same body.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceStatsDailyPointUi[] AsAutoMapper214(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DeviceStatsDailyPoint[] source)
      {
            if (source != null) return source.Select(x => ToDeviceStatsDailyPointUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceStatsDailyPointUi>();
      }
      static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceStatsDailyPointUi[] AsAutoMapper215(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DeviceStatsDailyPoint[] source)
      {
            if (source != null) return source.Select(x => ToDeviceStatsDailyPointUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceStatsDailyPointUi>();
      }
      /// <summary>
      /// Maps monthly device statistics points with ToDeviceStatsMonthlyPointUi; a null array
      /// yields an empty one, so the result is never null.
      /// </summary>
      static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceStatsMonthlyPointUi[] AsAutoMapper216(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DeviceStatsMonthlyPoint[] source)
      {
            if (source != null) return source.Select(x => ToDeviceStatsMonthlyPointUi(x)).ToArray();
            return Array.Empty<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceStatsMonthlyPointUi>();
      }
}
