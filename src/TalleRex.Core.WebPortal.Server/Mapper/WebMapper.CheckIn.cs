/*
 * Converts check-in data between enterprise-server objects (approval requests, tracking history,
 * tickets, customers, lunch reserves, time entries, employees) and the web portal's UI DTOs, and
 * provides small helpers that turn stored settings strings into arrays, business hours and runbook
 * DTOs. Most conversions are Mapperly partial methods whose attributes name members deliberately
 * left out on one side. Where a member needs custom treatment, a private generated "Core" method
 * copies the rest first. A hand-written public wrapper then returns null for null input and fills
 * the skipped members itself, each through Safe.
 */
#nullable enable
#pragma warning disable CS0612
#pragma warning disable CS0618
#pragma warning disable CS1573
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Text.Json;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.Bot;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        // Runbooks live as typed flat settings (one per runbook).
        // A blank saved value means "fall back to the built-in default".
        private static List<TicketRunbookDto> ReadRunbooks(UserSettings settings) =>
            TicketPipelineRunbooks.Names.Select(name =>
            {
                // Each runbook name maps to its own settings key, and the list keeps the order of
                // TicketPipelineRunbooks.Names. DefaultText always carries the built-in default,
                // even when Text holds a saved override, so the UI can show or restore it.
                // Example: a saved value of "   " is whitespace-only, so both Text and DefaultText
                // come out equal to the default.
                var saved = settings[UserSettings.BotPolicyTicketRunbook(name)];
                var def = TicketPipelineRunbooks.Default(name);
                return new TicketRunbookDto
                {
                    Name = name,
                    Title = TicketPipelineRunbooks.Title(name),
                    Text = string.IsNullOrWhiteSpace(saved) ? def : saved,
                    DefaultText = def,
                };
            }).ToList();

        /// <summary>
        /// A null or empty string yields a freshly constructed BusinessHoursDto. Anything else goes
        /// to System.Text.Json, so a whitespace-only or malformed value throws JsonException rather
        /// than falling back to the default.
        /// </summary>
        private static BusinessHoursDto DeserializeBusinessHours(string? businessHoursStr)
        {
            if (!string.IsNullOrEmpty(businessHoursStr))
            {
                return JsonSerializer.Deserialize<BusinessHoursDto>(businessHoursStr)!;
            }
            return new BusinessHoursDto();
        }

        /// <summary>
        /// Null is treated as an empty string and yields an empty array. Empty segments are
        /// dropped, so "3,,7" gives [3, 7], and int.Parse accepts surrounding spaces such as " 4".
        /// A non-numeric segment throws FormatException, and a value outside the int range throws
        /// OverflowException.
        /// </summary>
        private static int[] GetIntArray(string? setting)
        {
            return(setting ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }

        /// <summary>
        /// TrimEntries runs before RemoveEmptyEntries takes effect, so segments that are blank
        /// after trimming are dropped too. Example: " a , ,b" gives ["a", "b"]. Null gives an empty
        /// array.
        /// </summary>
        private static string[] GetStringArray(string? setting)
        {
            return (setting ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToArray();
        }
     
        /// <summary>
        /// Parsing goes through GetIntArray, so it has the same empty and error behaviour.
        /// Enum.ToObject does not check that a number is a defined member. "1,99" therefore yields
        /// the enum values with underlying numbers 1 and 99, even if 99 has no name.
        /// </summary>
        private static T[] GetEnumArray<T>(string? setting) where T : System.Enum
        {
            return GetIntArray(setting).Select(i => (T)System.Enum.ToObject(typeof(T), i)).ToArray();
        }

        /// <summary>
        /// Generated one-way mapping. The audit, editor and status members listed here are marked
        /// as intentionally not copied, so Mapperly does not report them as unmapped.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestEntryPoint.CreatedDate))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestEntryPoint.UpdatedAt))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestEntryPoint.Username))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestEntryPoint.Email))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestEntryPoint.EditorId))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestEntryPoint.EditorName))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestEntryPoint.LastUpdated))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestEntryPoint.Status))]
        public static partial CheckInApprovalRequestEntryPointUi ToCheckInApprovalRequestEntryPointUi(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestEntryPoint source);

        /// <summary>
        /// The listed target members are not filled from the UI filter, so paging options,
        /// ordering, filter type, Ranges and Total keep whatever ApprovalRequestFilters sets on
        /// construction.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Common.TableSearchPagedFilter.FilterType))]
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Common.TableSearchPagedFilter.OrderByAscDirection))]
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Common.TableSearchPagedFilter.AllowCalculatePages))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.ApprovalRequestFilters.Ranges))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.ApprovalRequestFilters.Total))]
        public static partial TalleRex.EnterpriseServer.Base.CheckIn.ApprovalRequestFilters ToApprovalRequestFilters(this CheckInApprovalRequestFilters source);

        /// <summary>
        /// Generated core for the history item. Type is skipped here and set by the public wrapper.
        /// The day summaries, overtime total, entry points and final weekly total are not carried
        /// into the UI object at all.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalHistoryItem.DaySummaries))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalHistoryItem.OvertimeTotal))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalHistoryItem.EntryPoints))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalHistoryItem.FinalWeeklyTotal))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalHistoryItem.Type))]
        private static partial CheckInApprovalHistoryItemUi ToCheckInApprovalHistoryItemUiCore(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalHistoryItem source);
        /// <summary>
        /// Returns null for null input. Otherwise it copies everything the core maps and then sets
        /// Type separately.
        /// </summary>
        public static CheckInApprovalHistoryItemUi? ToCheckInApprovalHistoryItemUi(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalHistoryItem source)
        {
            if (source == null)
            {
                return null;
            }
            var returnValue = ToCheckInApprovalHistoryItemUiCore(source);
            // The explicit cast converts the enum by its underlying number, not by name, so this
            // only stays correct while both enums use the same numbers for the same meanings.
            returnValue.Type = Safe(() => (TalleRex.Core.WebPortal.Dto.CheckIn.CheckInApprovalRequestTypeUi)source.Type);
            return returnValue;
        }

        /// <summary>
        /// Generated core for the request detail, which skips only Type. The public wrapper sets
        /// Type with the same numeric cast used for history items.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestDetail.Type))]
        private static partial CheckInApprovalRequestDetailUi ToCheckInApprovalRequestDetailUiCore(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestDetail source);
        public static CheckInApprovalRequestDetailUi? ToCheckInApprovalRequestDetailUi(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestDetail source)
        {
            if (source == null)
            {
                return null;
            }
            var returnValue = ToCheckInApprovalRequestDetailUiCore(source);
            returnValue.Type = Safe(() => (TalleRex.Core.WebPortal.Dto.CheckIn.CheckInApprovalRequestTypeUi)source.Type);
            return returnValue;
        }
        
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTrackingHistory.CustomersBefore))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTrackingHistory.CustomersAfter))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTrackingHistory.TicketsAfter))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTrackingHistory.TicketsBefore))]
        private static partial CheckInTrackingHistoryUi ToCheckInTrackingHistoryUiCore(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTrackingHistory source);
        /// <summary>
        /// Returns null for null input. The four before/after lists are flattened into display
        /// strings: customers are joined with a bare comma, and tickets get a "#" prefix joined
        /// with ", ". A null list becomes an empty string.
        /// </summary>
        public static CheckInTrackingHistoryUi ToCheckInTrackingHistoryUi(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTrackingHistory source)
        {
            if (source == null)
            {
                return null;
            }
            var returnValue = ToCheckInTrackingHistoryUiCore(source);
            // The cast to IEnumerable<string> selects the string.Join overload for a string
            // sequence. Example: ["A", "B"] becomes "A,B".
            returnValue.CustomersBefore = Safe(() =>
            (source.CustomersBefore != null ? string.Join(",",(System.Collections.Generic.IEnumerable<string>) source.CustomersBefore) : string.Empty));
            returnValue.CustomersAfter = Safe(() =>
            (source.CustomersAfter != null ? string.Join(",",(System.Collections.Generic.IEnumerable<string>) source.CustomersAfter) : string.Empty));
            // Example: tickets [12, 40] become "#12, #40".
            returnValue.TicketsBefore = Safe(() =>
            (source.TicketsBefore != null ? string.Join(", ", source.TicketsBefore.Select(t => $"#{t}")) : string.Empty));
            returnValue.TicketsAfter = Safe(() =>
            (source.TicketsAfter != null ? string.Join(", ", source.TicketsAfter.Select(t => $"#{t}")) : string.Empty));
            return returnValue;
        }

        /// <summary>
        /// Status, UserUpdated, Company and CheckInCustomer are not copied into TicketUi. The
        /// reverse mapping below ignores the same four members.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket.Status))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket.UserUpdated))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket.Company))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket.CheckInCustomer))]
        public static partial TicketUi ToTicketUi(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket source);

        /// <summary>
        /// Because the same four members are ignored on this side, a ticket built from a TicketUi
        /// has Status, UserUpdated, Company and CheckInCustomer at their defaults. A round trip
        /// through the UI therefore does not preserve them.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket.Status))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket.UserUpdated))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket.Company))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket.CheckInCustomer))]
        public static partial TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket ToCheckInTicket(TicketUi source);

        /// <summary>
        /// Mirrors the ticket pair: AccountDisabled, Company, Status and TelegramGroupId are
        /// dropped on the way to the UI.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer.AccountDisabled))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer.Company))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer.Status))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer.TelegramGroupId))]
        public static partial CustomerUi ToCustomerUi(TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer source);

        /// <summary>
        /// The same four members are left at their defaults on the CheckInCustomer built from the
        /// UI object, so they are not restored by a round trip.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer.AccountDisabled))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer.Company))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer.Status))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer.TelegramGroupId))]
        public static partial TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer ToCheckInCustomer(CustomerUi source);

        /// <summary>
        /// The generated core skips Title, which the wrapper computes instead.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.LunchReserve.Title))]
        private static partial LunchReserveUi ToLunchReserveUiCore(TalleRex.EnterpriseServer.Base.CheckIn.LunchReserve source);
        /// <summary>
        /// Default = true makes Mapperly use this hand-written method wherever another generated
        /// mapping in the class needs LunchReserve to LunchReserveUi. Nested lunch reserves
        /// therefore also get the computed Title and the null check.
        /// </summary>
        [UserMapping(Default = true)]
        public static LunchReserveUi ToLunchReserveUi(this TalleRex.EnterpriseServer.Base.CheckIn.LunchReserve source)
        {
            if (source == null)
            {
                return null;
            }
     
            var returnValue = ToLunchReserveUiCore(source);
            // Title is produced by GetLunchReserveTitle on the source object rather than copied
            // from its Title member.
            returnValue.Title = Safe(() => source.GetLunchReserveTitle());
            return returnValue;
        }

        /// <summary>
        /// Title and Availability are not taken from the UI object, so they keep the defaults of a
        /// new LunchReserve.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.LunchReserve.Title))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.LunchReserve.Availability))]
        public static partial TalleRex.EnterpriseServer.Base.CheckIn.LunchReserve ToLunchReserve(LunchReserveUi source);

        /// <summary>
        /// The generated core skips Customers and Tickets because the wrapper converts them to
        /// strings.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint.Customers))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint.Tickets))]
        private static partial TalleRex.Core.WebPortal.Dto.CheckIn.CheckPointModel ToCheckPointModelCore(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint source);
        /// <summary>
        /// Returns null for null input. Customers and Tickets are converted by the
        /// ToCustomersString and ToTicketsString extension methods, each run through Safe.
        /// </summary>
        public static TalleRex.Core.WebPortal.Dto.CheckIn.CheckPointModel ToCheckPointModel(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint source)
        {
            if (source == null)
            {
                return null;
            }

            var returnValue = ToCheckPointModelCore(source);
            returnValue.Customers = Safe(() => source.Customers.ToCustomersString());
            returnValue.Tickets = Safe(() => source.Tickets.ToTicketsString());
            return returnValue;
        }

        /// <summary>
        /// A nullable source and target let the generated code return null for a null point.
        /// </summary>
        public static partial TimeEntryPointUi? ToTimeEntryPointUi(this TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint? source);

        /// <summary>
        /// CreatedDate, UpdatedAt, Status, Editor and the owning TimeEntry are not set from the UI
        /// object. Points built here have those members at their defaults.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint.CreatedDate))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint.UpdatedAt))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint.Status))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint.Editor))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint.TimeEntry))]
        public static partial TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint ToTimeEntryPoint(this TimeEntryPointUi source);
        
        /// <summary>
        /// TimeEntryPoints is copied into CheckPoints, and Mapperly converts each element with a
        /// matching mapping from this class. The display strings, IP info, editor, count and lunch
        /// flag are left out.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.StartDateString))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.EndDateString))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.AccountInfoIPafter))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.AccountInfoIPbefore))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.Editor))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.EntriesCount))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.HasLunchReserve))]
        [MapProperty(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.TimeEntryPoints), nameof(TimeEntryUi.CheckPoints))]
        public static partial TimeEntryUi? ToTimeEntryUi(this TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry source);

        /// <summary>
        /// The reverse direction copies CheckPoints back into TimeEntryPoints. Members that exist
        /// only on TimeEntry are left at their defaults.
        /// </summary>
        [MapProperty(nameof(TimeEntryUi.CheckPoints), nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.TimeEntryPoints))]
        public static partial TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry ToTimeEntry(this TimeEntryUi source);

        /// <summary>
        /// Copies only the hours-related members. EndDate on the source is explicitly not copied,
        /// together with the display strings, IP info, editor, count and lunch flag.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.StartDateString))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.EndDateString))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.AccountInfoIPafter))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.AccountInfoIPbefore))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.Editor))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.EntriesCount))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.HasLunchReserve))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.EndDate))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.StartDateString))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.EndDateString))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.AccountInfoIPafter))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.AccountInfoIPbefore))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.Editor))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.EntriesCount))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.HasLunchReserve))]
        public static partial TimeEntryHoursModel? ToTimeEntryHoursModel(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry source);
        
        /// <summary>
        /// Builds a TimeEntry from the hours model alone. EndDate, LastUpdated, TimeEntryPoints and
        /// the other listed members keep their defaults, so the result is not a complete entry.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.StartDateString))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.EndDateString))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.AccountInfoIPafter))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.AccountInfoIPbefore))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.Editor))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.EntriesCount))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.HasLunchReserve))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.EndDate))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.LastUpdated))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry.TimeEntryPoints))]
        public static partial TalleRex.EnterpriseServer.Base.CheckIn.TimeEntry ToTimeEntry(TimeEntryHoursModel? source);

        /// <summary>
        /// Only identity and display members reach the UI. Billing and rate settings, ACLs,
        /// deletion state, secondary emails, UserPrincipalName and ExchangeAccountId are all
        /// dropped.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.Employee.UserPrincipalName))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.Employee.SecondaryEmails))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.Employee.StartRateTracking))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.Employee.EndRateTracking))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.Employee.IsBillable))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.Employee.IsDeleted))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.Employee.ExchangeAccountId))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.Employee.RateAmount))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.Employee.RateId))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.Employee.IsBillingSettingsInherited))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.CheckIn.Employee.ACLs))]
        public static partial EmployeeUi? ToEmployeeUi(TalleRex.EnterpriseServer.Base.CheckIn.Employee source);
        /// <summary>
        /// Hand-written reverse of the ExchangeAccount mapping below. Returns null for null input
        /// and sets only the six members assigned here; every other ExchangeAccount member keeps
        /// its default.
        /// </summary>
        public static TalleRex.Providers.Base.HostedSolution.ExchangeAccount? ToExchangeAccount(TalleRex.Core.WebPortal.Dto.Organizations.Organization.EmployeeUi source)
        {
            if (source == null)
            {
                return null;
            }
            var returnValue = new TalleRex.Providers.Base.HostedSolution.ExchangeAccount();
            // AccountId on the UI object is passed through IntOrDefault rather than assigned
            // directly.
            returnValue.AccountId = IntOrDefault(source.AccountId);
            returnValue.AccountName = source.AccountName;
            returnValue.DisplayName = source.DisplayName;
            // Identifier is the member read back as UserPrincipalName. Email is not read, even
            // though the mapping below fills both from UserPrincipalName.
            returnValue.UserPrincipalName = source.Identifier;
            returnValue.PeerId = source.PeerId;
            returnValue.IsDeleted = source.IsDeleted;
            return returnValue;
        }
        /// <summary>
        /// UserPrincipalName is copied into both Identifier and Email. Example: an account with UPN
        /// "x@y" yields a UI object whose Identifier and Email are both "x@y".
        /// </summary>
        [MapProperty(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeAccount.UserPrincipalName), nameof(EmployeeUi.Identifier))]
        [MapProperty(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeAccount.UserPrincipalName), nameof(EmployeeUi.Email))]
        public static partial EmployeeUi? ToEmployeeUi(ExchangeAccount source);
 
       
        /// <summary>
        /// Generated reverse of the Employee-to-UI mapping. Because ToEmployeeUi drops billing, ACL
        /// and deletion members, an Employee rebuilt here does not get them back from the UI
        /// object.
        /// </summary>
        public static partial TalleRex.EnterpriseServer.Base.CheckIn.Employee? ToEmployee(TalleRex.Core.WebPortal.Dto.Organizations.Organization.EmployeeUi source);
    }
}
