using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_IMPORT_NEW_COMMERCE_OFFERS (the administrator's): this month's New Commerce offer matrix
/// of Partner Center ("product/sku/term/billing" offers) is read and each offer the panel doesn't hold yet is added to
/// its Microsoft 365 offers (<see cref="IOffice365LicensesController.AddO365Offer"/>, the offers page's list); an
/// offer that is refused is a warning. The added and the refused are mailed to NOTIFY_EMAIL (else the schedule's
/// notification groups) when NOTIFY_ON_SUCCESS / NOTIFY_ON_FAIL ask, with the mail template ImportNewCommerceOffersLetter.
/// </summary>
public class ImportNewCommerceOffersTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_IMPORT_NEW_COMMERCE_OFFERS";

    private readonly MicrosoftOnlineServicesController _online;
    private readonly IOffice365LicensesController _licenses;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;

    public ImportNewCommerceOffersTask(MicrosoftOnlineServicesController online, IOffice365LicensesController licenses, ISystemController system, IUserController users, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks)
    {
        _online = online;
        _licenses = licenses;
        _system = system;
        _users = users;
        _db = db;
        _security = security;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var (added, failed) = (new List<string>(), new List<string>());
        try
        {
            var now = DateTime.UtcNow;
            var known = _db.O365Offers.Select(o => o.OfferId).ToHashSet(StringComparer.OrdinalIgnoreCase);
            foreach (var offer in _online.MsoPartnerProxy().GetNewCommerceOffers(now.Year, now.Month) ?? [])
            {
                cancellation.ThrowIfCancellationRequested();
                var id = string.IsNullOrEmpty(offer.OfferId) ? $"{offer.ProductId}/{offer.SkuId}/{offer.TermDuration}/{offer.BillingPlan}" : offer.OfferId;
                if (!known.Add(id))
                    continue;
                var name = string.IsNullOrEmpty(offer.SkuTitle) ? offer.ProductTitle : offer.SkuTitle;
                var result = _licenses.AddO365Offer(new O365Offer { OfferId = id, DisplayName = name, OfferUrl = "", UnitType = "Licenses" });
                if (result.IsSuccess)
                {
                    added.Add($"{name} ({id})");
                    _tasks.Write($"Added the offer {name} ({id}).");
                    continue;
                }
                failed.Add($"{name} ({id}): {string.Join(", ", result.ErrorCodes)}");
                _tasks.WriteWarning(Scheduler.Source, TaskId, id, $"The offer {name} ({id}) was not added: {string.Join(", ", result.ErrorCodes)}", "");
            }
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            failed.Add("The offer matrix was not read: " + ex.Message);
            _tasks.WriteWarning(Scheduler.Source, TaskId, schedule.ScheduleName, "The New Commerce offer matrix was not read: " + ex.Message, "");
        }
        var items = (schedule.Flag("NOTIFY_ON_SUCCESS") ? added.Select(a => "Added: " + a) : [])
            .Concat(schedule.Flag("NOTIFY_ON_FAIL") ? failed.Select(f => "Failed: " + f) : []).ToList();
        if (items.Count > 0)
            ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Text("NOTIFY_EMAIL"), "ImportNewCommerceOffersLetter",
                "New Commerce offers imported", ReportLetter.List(items, "The import of New Commerce offers:"));
        return Task.CompletedTask;
    }
}
