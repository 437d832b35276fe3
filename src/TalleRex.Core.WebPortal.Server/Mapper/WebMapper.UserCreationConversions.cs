/*
 * Converts lists of web-portal creation and settings models into server-side types for remote AD
 * users, task groups, Exchange and Exchange Online forwarding, Exchange Online addresses, Intune
 * profiles and settings, Office 365 service plans and RDS collection settings. Each helper maps
 * element by element through a single-item converter elsewhere in the WebMapper partial class. A
 * null input list yields an empty list rather than null. Most helpers come in pairs where the
 * second only forwards to the first. None hold state, so they can be called in any order.
 */
#nullable enable
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.RemoteDesktopServices;
using System.Collections.Generic;
using System.Linq;
using CreateUserTaskGroupsDataModel = TalleRex.EnterpriseServer.Base.Scheduling.Models.CreateUserTaskGroupsDataModel;
using ExchangeOnlineEmailAddressUi = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ExchangeOnlineEmailAddressUi;
using UserRemoteAdUserCreationModel = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser.UserRemoteAdUserCreationModel;
using UserTaskGroupsCreationModel = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser.UserTaskGroupsCreationModel;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Maps each remote AD user creation model with ToRemoteAdUser in input order. For example, a
    /// three-item list gives three RemoteAdUser items and null gives an empty list, so callers can
    /// use the result without a null check.
    /// </summary>
    private static List<RemoteAdUser> AsAutoMapper413(List<UserRemoteAdUserCreationModel>? source)
    {
        // ToList enumerates the projection immediately, so adding or removing items in the source
        // list afterwards does not change the returned list's membership.
        return source != null ? source.Select(x => ToRemoteAdUser(x)).ToList() : new List<RemoteAdUser>();
    }

    /// <summary>
    /// Gives the same result as AsAutoMapper413 for every input, null included, so changing 413
    /// changes this one too.
    /// </summary>
    private static List<RemoteAdUser> AsAutoMapper414(List<UserRemoteAdUserCreationModel>? source) => AsAutoMapper413(source);

    /// <summary>
    /// Converts task group creation models one per element with ToCreateUserTaskGroupsDataModel; an
    /// empty input list and a null one both end up as an empty list.
    /// </summary>
    private static List<CreateUserTaskGroupsDataModel> AsAutoMapper415(List<UserTaskGroupsCreationModel>? source)
    {
        return source != null ? source.Select(x => ToCreateUserTaskGroupsDataModel(x)).ToList() : new List<CreateUserTaskGroupsDataModel>();
    }

    /// <summary>
    /// Forwards to AsAutoMapper415, so the two stay interchangeable.
    /// </summary>
    private static List<CreateUserTaskGroupsDataModel> AsAutoMapper416(List<UserTaskGroupsCreationModel>? source) => AsAutoMapper415(source);

    /// <summary>
    /// The result count equals the input count, because Select neither filters nor merges items.
    /// </summary>
    private static List<ExchangeMailForwarding> AsAutoMapper417(List<ExchangeMailForwardingModel>? source)
    {
        return source != null ? source.Select(x => ToExchangeMailForwarding(x)).ToList() : new List<ExchangeMailForwarding>();
    }

    private static List<ExchangeMailForwarding> AsAutoMapper418(List<ExchangeMailForwardingModel>? source) => AsAutoMapper417(source);

    /// <summary>
    /// Null gives an empty list; otherwise there is one ExchangeOnlineMailForwarding per model, in
    /// the same order.
    /// </summary>
    private static List<ExchangeOnlineMailForwarding> AsAutoMapper419(List<ExchangeOnlineMailForwardingModel>? source)
    {
        return source != null ? source.Select(x => ToExchangeOnlineMailForwarding(x)).ToList() : new List<ExchangeOnlineMailForwarding>();
    }

    private static List<ExchangeOnlineMailForwarding> AsAutoMapper420(List<ExchangeOnlineMailForwardingModel>? source) => AsAutoMapper419(source);

    /// <summary>
    /// Null entries inside a non-null list are passed as they are to ToExchangeOnlineEmailAddress,
    /// since nothing here filters them.
    /// </summary>
    private static List<ExchangeOnlineEmailAddress> AsAutoMapper421(List<ExchangeOnlineEmailAddressUi>? source)
    {
        return source != null ? source.Select(x => ToExchangeOnlineEmailAddress(x)).ToList() : new List<ExchangeOnlineEmailAddress>();
    }

    private static List<ExchangeOnlineEmailAddress> AsAutoMapper422(List<ExchangeOnlineEmailAddressUi>? source) => AsAutoMapper421(source);

    /// <summary>
    /// Maps Intune ESP organization profiles one to one; AsAutoMapper424 returns the same result.
    /// </summary>
    private static List<IntuneEspOrganizationProfile> AsAutoMapper423(List<IntuneEspOrganizationProfileUi>? source)
    {
        return source != null ? source.Select(x => ToIntuneEspOrganizationProfile(x)).ToList() : new List<IntuneEspOrganizationProfile>();
    }

    private static List<IntuneEspOrganizationProfile> AsAutoMapper424(List<IntuneEspOrganizationProfileUi>? source) => AsAutoMapper423(source);

    /// <summary>
    /// Profile assignments follow the same null-to-empty, order-preserving rule.
    /// </summary>
    private static List<IntuneEspProfileAssignment> AsAutoMapper425(List<IntuneEspProfileAssignmentUi>? source)
    {
        return source != null ? source.Select(x => ToIntuneEspProfileAssignment(x)).ToList() : new List<IntuneEspProfileAssignment>();
    }

    private static List<IntuneEspProfileAssignment> AsAutoMapper426(List<IntuneEspProfileAssignmentUi>? source) => AsAutoMapper425(source);

    /// <summary>
    /// Each device profile setting is converted on its own by ToIntuneDeviceProfileSetting.
    /// </summary>
    private static List<IntuneDeviceProfileSetting> AsAutoMapper427(List<IntuneDeviceProfileSettingUi>? source)
    {
        return source != null ? source.Select(x => ToIntuneDeviceProfileSetting(x)).ToList() : new List<IntuneDeviceProfileSetting>();
    }

    private static List<IntuneDeviceProfileSetting> AsAutoMapper428(List<IntuneDeviceProfileSettingUi>? source) => AsAutoMapper427(source);

    private static List<IntuneSimpleSettingValue> AsAutoMapper429(List<IntuneSimpleSettingValueUi>? source)
    {
        return source != null ? source.Select(x => ToIntuneSimpleSettingValue(x)).ToList() : new List<IntuneSimpleSettingValue>();
    }

    private static List<IntuneSimpleSettingValue> AsAutoMapper430(List<IntuneSimpleSettingValueUi>? source) => AsAutoMapper429(source);

    /// <summary>
    /// Maps Office 365 license service plans one per element, keeping order.
    /// </summary>
    private static List<O365LicenseServicePlan> AsAutoMapper431(List<O365LicenseServicePlanUi>? source)
    {
        return source != null ? source.Select(x => ToO365LicenseServicePlan(x)).ToList() : new List<O365LicenseServicePlan>();
    }

    private static List<O365LicenseServicePlan> AsAutoMapper432(List<O365LicenseServicePlanUi>? source) => AsAutoMapper431(source);

    /// <summary>
    /// Unlike the others, the RDS custom setting helper has no forwarding twin; it keeps the same
    /// null-to-empty rule.
    /// </summary>
    private static List<RdsCollectionCustomSetting> AsAutoMapper433(List<RdsCollectionCustomSettingUi>? source)
    {
        return source != null ? source.Select(x => ToRdsCollectionCustomSetting(x)).ToList() : new List<RdsCollectionCustomSetting>();
    }
}
