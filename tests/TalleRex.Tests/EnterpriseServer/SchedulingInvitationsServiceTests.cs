using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TalleRex.Base.Access;
using TalleRex.Core.WebDavPortal.Dto.Appointments;
using TalleRex.Core.WebDavPortal.Server.Controllers;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.SchedulingInvitations;
using TalleRex.Tests.Providers;
using PortalInvitations = TalleRex.Core.WebPortal.Server.Controllers.Settings.SchedulingInvitationsController;
using WebDavProxies = TalleRex.Core.WebDavPortal.Server.Common.ProxyProvider;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Scheduling invitations: a customer's scheduling group invites a ConnectWise ticket's contact (on a ConnectWise
/// stand-in), the contact books and moves the appointment through the WebDavPortal's booking page, and the rules of the
/// link (expiry, cancellation, another customer's invitations).
/// </summary>
public class SchedulingInvitationsServiceTests
{
    private static string Ticket(string id) => "{\"id\":" + id + ",\"summary\":\"Printer offline\",\"board\":{\"id\":2,\"name\":\"Help\"},"
        + "\"company\":{\"id\":30,\"identifier\":\"Acme\"},\"contact\":{\"id\":40,\"name\":\"Ann\"},\"contactEmailAddress\":\"ann@acme.test\"}";

    /// <summary>ConnectWise: tickets 5 and 6 of Ann at Acme, members jdoe and asmith with free calendars, two open tickets each.</summary>
    private static LoopbackHost ConnectWise() => new(r => (200, (r.Method, r.PathAndQuery.Split('?')[0]) switch
    {
        ("GET", "/apis/service/tickets/count") => "{\"count\":2}",
        ("GET", "/apis/service/tickets/5" or "/apis/service/tickets/6") => Ticket(r.PathAndQuery[22..]),
        ("GET", "/apis/system/members") => r.PathAndQuery.Contains("asmith")
            ? "[{\"id\":8,\"identifier\":\"asmith\",\"firstName\":\"Amy\",\"lastName\":\"Smith\"}]"
            : "[{\"id\":9,\"identifier\":\"jdoe\",\"firstName\":\"John\",\"lastName\":\"Doe\"}]",
        ("POST", "/apis/schedule/entries") => "{\"id\":77}",
        ("PATCH", _) => "{\"id\":77}",
        ("POST", _) => "{\"id\":1}",
        _ => "[]",
    }, "application/json"));

    private sealed record Seeded(int Alpha, int Bravo);

    /// <summary>Customers alpha (a scheduling group of jdoe and asmith at half share) and bravo; ConnectWise on the stand-in.</summary>
    private static Seeded Seed(EsDatabase db, LoopbackHost cw)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.Users.AddRange(alpha, bravo);
        context.SaveChanges();
        context.SchedulingGroups.Add(new SchedulingGroupsEntity
        {
            Name = "Desk", UserID = alpha.UserID, UseAllBoards = true, ConnectWiseBoardIds = "[]", RestrictedConnectWiseBoardsIds = "[]",
            ConnectWiseMembersData = "[{\"ConnectWiseMemberId\":\"jdoe\",\"DistributionFactor\":1},{\"ConnectWiseMemberId\":\"asmith\",\"DistributionFactor\":0.5}]",
            ScheduleOnCalendar = true, AppointmentSlotSizeInMinutes = 60, MaxDaysToSchedule = 7,
        });
        void Set(string name, string value) => context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.CONNECT_WISE_POLICY, PropertyName = name, PropertyValue = value });
        Set(UserSettings.CONNECT_WISE_POLICY_INTEGRATION_ENABLED, "True");
        Set(UserSettings.CONNECT_WISE_POLICY_API_URL, cw.Url + "apis/");
        context.SystemSettings.Add(new SystemSettingsEntity { SettingsName = "WebdavPortalSettings", PropertyName = "WebdavPortalUrl", PropertyValue = "https://files.acme.test/" });
        context.SaveChanges();
        return new Seeded(alpha.UserID, bravo.UserID);
    }

    private static PortalInvitations Page(IServiceScope scope, int userId, string name)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = name, Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return new PortalInvitations(proxies, new AuthorizedUserProvider(accessor, proxies));
    }

    /// <summary>An invitation for the ticket sent by alpha's group; its token.</summary>
    private static async Task<string> Invite(EsDatabase db, int alpha, int ticketId = 5)
    {
        using var scope = db.Scope(alpha, UserRole.User);
        var invitation = await scope.ServiceProvider.GetRequiredService<ISchedulingInvitationsController>().TriggerAutoScheduling(alpha, ticketId, false, true);
        return invitation.InvitationUrl.Split('/').Last();
    }

    /// <summary>The WebDavPortal's anonymous booking page, as a customer with the link reaches it.</summary>
    private static async Task<T> Booking<T>(EsDatabase db, Func<AppointmentsController, Task<T>> work)
    {
        SecurityContext.IsWebDav = true;
        using var scope = db.Scope();
        var page = new AppointmentsController(new WebDavProxies(scope.ServiceProvider), Cache()) { ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext() } };
        return await work(page);
    }

    private static DistributedMemoryCache Cache() => new(new MemoryDistributedCache(Options.Create(new MemoryDistributedCacheOptions())));

    [Fact]
    public async Task The_policy_page_previews_then_sends_an_invitation_to_the_best_technician_and_lists_it()
    {
        using var db = new EsDatabase();
        using var cw = ConnectWise();
        var seeded = Seed(db, cw);
        using var scope = db.Scope(seeded.Alpha, UserRole.User);
        var page = Page(scope, seeded.Alpha, "alpha");

        var preview = await page.TriggerAutoScheduling(seeded.Alpha, 5, false, false);
        Assert.Equal((0, "jdoe", ""), (preview.SchedulingInvitationId, preview.AssignedTechnicianMemberId, preview.InvitationUrl));
        Assert.Contains("asmith", preview.MembersAndScoresJson);
        Assert.Empty(await page.GetSchedulingInvitations(seeded.Alpha));
        Assert.DoesNotContain(cw.Requests, r => r.Method == "POST");

        var sent = await page.TriggerAutoScheduling(seeded.Alpha, 5, false, true);
        var listed = Assert.Single(await page.GetSchedulingInvitations(seeded.Alpha));
        Assert.Equal((sent.SchedulingInvitationId, 5, SchedulingInvitationStatusUi.Pending), (listed.SchedulingInvitationId, listed.TicketId, listed.Status));
        Assert.StartsWith("https://files.acme.test/appointments/", listed.InvitationUrl);
        var note = Assert.Single(cw.Requests, r => r.Method == "POST");
        Assert.Equal("/apis/service/tickets/5/notes", note.PathAndQuery);
        Assert.Contains(listed.InvitationUrl, note.Body);
    }

    [Fact]
    public async Task The_customer_opens_the_link_books_a_free_slot_as_a_schedule_entry_and_moves_it()
    {
        using var db = new EsDatabase();
        using var cw = ConnectWise();
        var token = await Invite(db, Seed(db, cw).Alpha);

        var opened = await Booking(db, p => p.GetInvitation(token));
        Assert.Equal((AppointmentLinkStateUi.Active, 5, "Printer offline"), (opened.LinkState, opened.TicketId, opened.TicketSummary));
        var slots = (await Booking(db, p => p.GetCalendar(token))).Slots;
        Assert.True(slots.Length > 1);
        Assert.All(slots, s => Assert.Equal(60, (s.EndUtc - s.StartUtc).TotalMinutes));

        var booked = await Booking(db, p => p.Book(new AppointmentBookingRequestUi { InvitationToken = token, SelectedTimeUtc = slots[0].StartUtc, AlternatePhoneNumber = "555-0100" }));
        Assert.Equal(((DateTime?)slots[0].StartUtc, (int?)60), (booked.ScheduledTimeUtc, booked.DurationMinutes));
        var entry = Assert.Single(cw.Requests, r => r.Method == "POST" && r.PathAndQuery == "/apis/schedule/entries");
        Assert.Contains("\"objectId\":5", entry.Body);
        Assert.Contains("\"identifier\":\"jdoe\"", entry.Body);

        await Booking(db, p => p.Book(new AppointmentBookingRequestUi { InvitationToken = token, SelectedTimeUtc = slots[1].StartUtc }));
        Assert.Single(cw.Requests, r => r.Method == "PATCH" && r.PathAndQuery == "/apis/schedule/entries/77");
        using var scope = db.Scope(1);
        var kept = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().SchedulingInvitations.Single();
        Assert.Equal(((int?)77, (int)SchedulingInvitationStatus.Scheduled, 2, "555-0100"), (kept.ScheduleId, kept.Status, kept.BookingCount, kept.AlternatePhoneNumber));
    }

    [Fact]
    public async Task The_customer_escalates_through_the_link_and_removing_the_ticket_s_schedule_closes_its_reschedule_link()
    {
        using var db = new EsDatabase();
        using var cw = ConnectWise();
        var token = await Invite(db, Seed(db, cw).Alpha);

        Assert.True(await Booking(db, p => p.Escalate(new AppointmentEscalationRequestUi { InvitationToken = token, Reason = "Office is down", Urgency = "urgent" })));
        Assert.Contains(cw.Requests, r => r.Method == "POST" && r.Body.Contains("Escalation (urgent): Office is down"));

        using var scope = db.Scope();
        var tickets = new ConnectWiseTicketsController(new WebDavProxies(scope.ServiceProvider), Cache(), null!)
        {
            ControllerContext = new ControllerContext
            {
                HttpContext = new DefaultHttpContext
                {
                    User = new ClaimsPrincipal(new ClaimsIdentity([new Claim("CwCompanyId", "30"), new Claim("CwCompanyIdentifier", "Acme"),
                        new Claim("CwContactId", "40"), new Claim(ClaimTypes.Email, "ann@acme.test")], "test")),
                },
            },
        };
        Assert.EndsWith("/appointments/" + token, (await tickets.GetRescheduleLink(5)).Url);

        await tickets.RemoveSchedule(5);
        Assert.Null((await tickets.GetRescheduleLink(5)).Url);
        Assert.Equal(AppointmentLinkStateUi.Invalid, (await Booking(db, p => p.GetInvitation(token))).LinkState);
    }

    [Fact]
    public async Task An_expired_or_cancelled_invitation_cannot_be_booked_and_another_customer_neither_sees_nor_cancels_it()
    {
        using var db = new EsDatabase();
        using var cw = ConnectWise();
        var seeded = Seed(db, cw);
        var expired = await Invite(db, seeded.Alpha, 6);
        var cancelled = await Invite(db, seeded.Alpha);
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.SchedulingInvitations.Single(i => i.Token == expired).ExpiredAt = DateTime.UtcNow.AddMinutes(-1);
            context.SaveChanges();
        }

        Assert.Equal(AppointmentLinkStateUi.Expired, (await Booking(db, p => p.GetInvitation(expired))).LinkState);
        await Assert.ThrowsAsync<InvalidOperationException>(() => Booking(db, p => p.GetCalendar(expired)));
        var slot = (await Booking(db, p => p.GetCalendar(cancelled))).Slots[0].StartUtc;
        await Assert.ThrowsAsync<InvalidOperationException>(() => Booking(db, p => p.Book(new AppointmentBookingRequestUi { InvitationToken = cancelled, SelectedTimeUtc = slot.AddMinutes(30) })));
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Booking(db, p => p.Book(new AppointmentBookingRequestUi { InvitationToken = "not-a-token", SelectedTimeUtc = slot })));

        int id;
        using (var bravo = db.Scope(seeded.Bravo, UserRole.User))
        {
            var page = Page(bravo, seeded.Bravo, "bravo");
            Assert.Empty(await page.GetSchedulingInvitations(seeded.Bravo));
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => page.GetSchedulingInvitations(seeded.Alpha));
            using var alpha = db.Scope(seeded.Alpha, UserRole.User);
            id = (await Page(alpha, seeded.Alpha, "alpha").GetSchedulingInvitations(seeded.Alpha)).Single(i => i.InvitationUrl.EndsWith(cancelled)).SchedulingInvitationId;
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => page.CancelSchedulingInvitation(seeded.Alpha, id));
        }
        using (var alpha = db.Scope(seeded.Alpha, UserRole.User))
        {
            var page = Page(alpha, seeded.Alpha, "alpha");
            await page.CancelSchedulingInvitation(seeded.Alpha, id);
            await Assert.ThrowsAsync<InvalidOperationException>(() => page.CancelSchedulingInvitation(seeded.Alpha, id));
            Assert.Equal(SchedulingInvitationStatusUi.Cancelled, (await page.GetSchedulingInvitations(seeded.Alpha)).Single(i => i.SchedulingInvitationId == id).Status);
        }
        await Assert.ThrowsAsync<InvalidOperationException>(() => Booking(db, p => p.Book(new AppointmentBookingRequestUi { InvitationToken = cancelled, SelectedTimeUtc = slot })));
    }
}
