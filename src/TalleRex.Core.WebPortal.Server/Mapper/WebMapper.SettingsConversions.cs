/*
 * Converts web portal settings and user DTO values into their server-side counterparts, with one
 * small helper for each shape. A nullable DTO enum goes through MapEnum to the target enum, and a
 * null input gives that enum's default (zero) value instead of failing. A DTO array is converted
 * element by element through MapEnum or a To... converter and built at once into an array or List.
 * A null array gives an empty collection, so callers never receive null. The helpers hold no state
 * and can be called in any order.
 */
using System.Collections.Concurrent;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Providers.Base.Virtualization.Replication;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using TalleRex.Providers.Base.HostedSolution.Journaling;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations;
using TalleRex.EnterpriseServer.Base.AgentModel;
using TalleRex.Core.WebPortal.Dto.Settings.AgentModels;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;
using TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Null gives an empty array. Otherwise each endpoint goes through ToAgentModelEndpoint in
    /// order, and ToArray runs the conversions right away, so an exception from the converter
    /// surfaces here rather than later. Null elements are passed to the converter unchanged.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.AgentModel.AgentModelEndpoint[] AsAutoMapper98(Dto.Settings.AgentModels.AgentModelEndpoint[] source)
    {
        return source == null ? [] : source.Select(x => ToAgentModelEndpoint(x)).ToArray();
    }

    /// <summary>
    /// A null provider maps to default, the target enum's zero value, so an unset field and a value
    /// that maps to zero look the same afterwards. Example: null gives (AgentModelProvider)0.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.AgentModel.AgentModelProvider AsAutoMapper99(Dto.Settings.AgentModels.AgentModelProvider? source)
    {
        return source is not null ? MapEnum<TalleRex.EnterpriseServer.Base.AgentModel.AgentModelProvider>(source.Value) : default;
    }

    /// <summary>
    /// Uses the same null-to-default rule as the provider mapping. A set value is unwrapped with
    /// .Value and passed to MapEnum with the target type named explicitly.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.AgentModel.AgentModelType AsAutoMapper100(Dto.Settings.AgentModels.AgentModelType? source)
    {
        return source is not null ? MapEnum<TalleRex.EnterpriseServer.Base.AgentModel.AgentModelType>(source.Value) : default;
    }

    /// <summary>
    /// A null agreement type falls back to the zero value of O365AgreementType rather than
    /// throwing.
    /// </summary>
    private static TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365AgreementType AsAutoMapper101(Dto.Settings.Policies.Azure.O365Offers.O365AgreementTypeUi? source)
    {
        return source is not null ? MapEnum<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365AgreementType>(source.Value) : default;
    }

    /// <summary>
    /// Returns a List rather than an array, and null input gives a new empty list. Example: two
    /// price DTOs give a list of two O365OfferPrice items in the same order.
    /// </summary>
    private static List<O365OfferPrice> AsAutoMapper102(Dto.Settings.Policies.Azure.O365Offers.O365OfferPriceUi[] source)
    {
        return source == null ? [] : source.Select(x => ToO365OfferPrice(x)).ToList();
    }

    /// <summary>
    /// The body matches AsAutoMapper102: price DTOs are converted through ToO365OfferPrice into a
    /// List, and null gives an empty list.
    /// </summary>
    private static List<O365OfferPrice> AsAutoMapper103(Dto.Settings.Policies.Azure.O365Offers.O365OfferPriceUi[] source)
    {
        return source == null ? [] : source.Select(x => ToO365OfferPrice(x)).ToList();
    }

    /// <summary>
    /// Resource group DTOs become a List of O365ResourceGroup through ToO365ResourceGroup, keeping
    /// their order. Null gives an empty list.
    /// </summary>
    private static List<O365ResourceGroup> AsAutoMapper104(Dto.Settings.Policies.Azure.O365ResourceGroupUi[] source)
    {
        return source == null ? [] : source.Select(x => ToO365ResourceGroup(x)).ToList();
    }

    private static List<O365ResourceGroup> AsAutoMapper105(Dto.Settings.Policies.Azure.O365ResourceGroupUi[] source)
    {
        return source == null ? [] : source.Select(x => ToO365ResourceGroup(x)).ToList();
    }

    /// <summary>
    /// Each risk detail value is mapped one at a time with MapEnum, so the result keeps the input's
    /// length and order, duplicates included. Null gives an empty array.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetail[] AsAutoMapper106(Dto.Settings.Policies.Azure.RiskDetection.RiskDetailUi[] source)
    {
        return source == null ? [] : source.Select(x => MapEnum<TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetail>(x)).ToArray();
    }

    /// <summary>
    /// Maps risk event types element by element with MapEnum, and null gives an empty array.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskEventType[] AsAutoMapper107(Dto.Settings.Policies.Azure.RiskDetection.RiskEventTypeUi[] source)
    {
        return source == null ? [] : source.Select(x => MapEnum<TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskEventType>(x)).ToArray();
    }

    /// <summary>
    /// Maps risk levels element by element with MapEnum, keeping order and duplicates.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskLevel[] AsAutoMapper108(Dto.Settings.Policies.Azure.RiskDetection.RiskLevelUi[] source)
    {
        return source == null ? [] : source.Select(x => MapEnum<TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskLevel>(x)).ToArray();
    }

    /// <summary>
    /// Maps risk states element by element with MapEnum, and null gives an empty array.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskState[] AsAutoMapper109(Dto.Settings.Policies.Azure.RiskDetection.RiskStateUi[] source)
    {
        return source == null ? [] : source.Select(x => MapEnum<TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskState>(x)).ToArray();
    }

    /// <summary>
    /// The input and output types are the same, so this only copies. The result is a new array
    /// holding the same elements, and replacing entries in it leaves the source array as it was.
    /// Null gives an empty array.
    /// </summary>
    private static Dto.Settings.Policies.HyperV.LibraryItemUi[] AsAutoMapper110(Dto.Settings.Policies.HyperV.LibraryItemUi[] source)
    {
        return source == null ? [] : source.Select(x => x).ToArray();
    }

    /// <summary>
    /// A null bank account type gives the zero value of the server-side BankAccountType.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo.BankAccountType AsAutoMapper111(Dto.Settings.Policies.TalleRex.BankAccountType? source)
    {
        return source is not null ? MapEnum<TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo.BankAccountType>(source.Value) : default;
    }

    /// <summary>
    /// A null booking type gives the zero BookingType value.
    /// </summary>
    private static BookingType AsAutoMapper112(Dto.Settings.Policies.SchedulingInvitations.BookingTypeUi? source)
    {
        return source is not null ? MapEnum<BookingType>(source.Value) : default;
    }

    /// <summary>
    /// Calendar slot DTOs go through ToCalendarSlot into a new array in input order. Null gives an
    /// empty array.
    /// </summary>
    private static CalendarSlot[] AsAutoMapper113(Dto.Settings.Policies.SchedulingInvitations.CalendarSlotUi[] source)
    {
        return source == null ? [] : source.Select(x => ToCalendarSlot(x)).ToArray();
    }

    private static CalendarSlot[] AsAutoMapper114(Dto.Settings.Policies.SchedulingInvitations.CalendarSlotUi[] source)
    {
        return source == null ? [] : source.Select(x => ToCalendarSlot(x)).ToArray();
    }

    /// <summary>
    /// A null scheduling group settings type maps to the target enum's zero value.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.SchedulingGroups.SchedulingGroupSettingsType AsAutoMapper115(Dto.Settings.SchedulingGroups.SchedulingGroupSettingsType? source)
    {
        return source is not null ? MapEnum<TalleRex.EnterpriseServer.Base.SchedulingGroups.SchedulingGroupSettingsType>(source.Value) : default;
    }

    /// <summary>
    /// Each ticket priority is mapped separately with MapEnum, and the target type is written with
    /// global:: to reach the ConnectWise enum. Null gives an empty array.
    /// </summary>
    private static global::TalleRex.EnterpriseServer.Base.ConnectWise.TicketPriority[] AsAutoMapper116(Dto.Settings.SchedulingGroups.TicketPriority[] source)
    {
        return source == null ? [] : source.Select(x => MapEnum<global::TalleRex.EnterpriseServer.Base.ConnectWise.TicketPriority>(x)).ToArray();
    }

    private static global::TalleRex.EnterpriseServer.Base.ConnectWise.TicketPriority[] AsAutoMapper117(Dto.Settings.SchedulingGroups.TicketPriority[] source)
    {
        return source == null ? [] : source.Select(x => MapEnum<global::TalleRex.EnterpriseServer.Base.ConnectWise.TicketPriority>(x)).ToArray();
    }

    /// <summary>
    /// Certification skillset assignments are converted through ToCertificationSkillsetAssignment.
    /// Null gives an empty array.
    /// </summary>
    private static CertificationSkillsetAssignment[] AsAutoMapper118(Dto.Settings.SkillsetDefinitions.CertificationSkillsetAssignmentUi[] source)
    {
        return source == null ? [] : source.Select(x => ToCertificationSkillsetAssignment(x)).ToArray();
    }

    private static CertificationSkillsetAssignment[] AsAutoMapper119(Dto.Settings.SkillsetDefinitions.CertificationSkillsetAssignmentUi[] source)
    {
        return source == null ? [] : source.Select(x => ToCertificationSkillsetAssignment(x)).ToArray();
    }

    /// <summary>
    /// User skill assignments are converted through ToUserSkillAssignment in order. Null gives an
    /// empty array.
    /// </summary>
    private static UserSkillAssignment[] AsAutoMapper120(Dto.Settings.SkillsetDefinitions.UserSkillAssignmentUi[] source)
    {
        return source == null ? [] : source.Select(x => ToUserSkillAssignment(x)).ToArray();
    }

    private static UserSkillAssignment[] AsAutoMapper121(Dto.Settings.SkillsetDefinitions.UserSkillAssignmentUi[] source)
    {
        return source == null ? [] : source.Select(x => ToUserSkillAssignment(x)).ToArray();
    }

    /// <summary>
    /// A null replica frequency gives the zero ReplicaFrequency value.
    /// </summary>
    private static ReplicaFrequency AsAutoMapper122(Dto.Settings.VirtualMachines.ReplicaFrequencyUi? source)
    {
        return source is not null ? MapEnum<ReplicaFrequency>(source.Value) : default;
    }

    /// <summary>
    /// A null auth mechanism gives the zero AuthMechanisms value.
    /// </summary>
    private static AuthMechanisms AsAutoMapper123(Dto.Shared.AuthMechanismsUi? source)
    {
        return source is not null ? MapEnum<AuthMechanisms>(source.Value) : default;
    }

    /// <summary>
    /// Email signature DTOs are converted through ToEmailSignature into a new array. Null gives an
    /// empty array.
    /// </summary>
    private static EmailSignature[] AsAutoMapper124(Dto.Shared.Mail.EmailSignatureUi[] source)
    {
        return source == null ? [] : source.Select(x => ToEmailSignature(x)).ToArray();
    }

    private static EmailSignature[] AsAutoMapper125(Dto.Shared.Mail.EmailSignatureUi[] source)
    {
        return source == null ? [] : source.Select(x => ToEmailSignature(x)).ToArray();
    }

    /// <summary>
    /// A null two-factor provider becomes whichever TwoFactorProvider member has the value zero, so
    /// an unset provider is indistinguishable from that member.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.Users.TwoFactorProvider AsAutoMapper126(Dto.Users.TwoFactorProviderUi? source)
    {
        return source is not null ? MapEnum<TalleRex.EnterpriseServer.Base.Users.TwoFactorProvider>(source.Value) : default;
    }

    /// <summary>
    /// A null role becomes (UserRole)0. Code that reads the role cannot tell an unset role from the
    /// zero-valued member.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.Users.UserRole AsAutoMapper127(Dto.Users.UserRoleUi? source)
    {
        return source is not null ? MapEnum<TalleRex.EnterpriseServer.Base.Users.UserRole>(source.Value) : default;
    }
}
