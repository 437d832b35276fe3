using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_PARTNER_INVOICES_RECONCILIATION_SYNC (the administrator's): Partner Center's invoices of
/// the last DAYS_BEFORE days, with their reconciliation line items, are kept in PartnerInvoices and
/// PartnerInvoiceItems (an invoice kept before has its items replaced; its Billed mark stays). An invoice that can't
/// be written is a warning and the others are still kept.
/// </summary>
public class PartnerInvoicesReconciliationSyncTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_PARTNER_INVOICES_RECONCILIATION_SYNC";

    private readonly MicrosoftOnlineServicesController _online;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    public PartnerInvoicesReconciliationSyncTask(MicrosoftOnlineServicesController online, EnterpriseServerContext db, ITaskManager tasks)
    {
        _online = online;
        _db = db;
        _tasks = tasks;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var invoices = await _online.MsoPartnerProxy().GetPartnerInvoicesAsync(schedule.Number("DAYS_BEFORE")) ?? [];
        foreach (var invoice in invoices)
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var row = _db.PartnerInvoices.FirstOrDefault(i => i.Id == invoice.Id);
                if (row == null)
                    _db.PartnerInvoices.Add(row = new PartnerInvoicesEntity { Id = invoice.Id });
                (row.InvoiceDate, row.CurrencyCode, row.TotalAmount, row.PaidAmount, row.BillingPeriodStartDate, row.BillingPeriodEndDate, row.PdfDownloadLink) =
                    (invoice.InvoiceDate, invoice.CurrencyCode, invoice.TotalAmount, invoice.PaidAmount, invoice.BillingPeriodStartDate, invoice.BillingPeriodEndDate, invoice.PdfDownloadLink);
                _db.PartnerInvoiceItems.RemoveRange(_db.PartnerInvoiceItems.Where(i => i.InvoiceNumber == invoice.Id));
                // The line items carry the columns of PartnerInvoiceItems by name.
                _db.PartnerInvoiceItems.AddRange((invoice.Items ?? []).Select(i => JsonConvert.DeserializeObject<PartnerInvoiceItemsEntity>(JsonConvert.SerializeObject(i))!)
                    .Select(i => { i.InvoiceNumber = invoice.Id; return i; }));
                _db.SaveChanges();
                _tasks.Write($"Invoice {invoice.Id} of {invoice.InvoiceDate:yyyy-MM-dd}: {invoice.Items?.Length ?? 0} items kept.");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _db.ChangeTracker.Clear();
                _tasks.WriteWarning(Scheduler.Source, TaskId, invoice.Id, $"The invoice {invoice.Id} was not kept: {ex.Message}", "");
            }
        }
        _tasks.Write($"{invoices.Length} invoices of the last {schedule.Number("DAYS_BEFORE")} days synced.");
    }
}
