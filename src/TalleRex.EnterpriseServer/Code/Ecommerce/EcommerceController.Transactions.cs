using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// A subscription's transactions and what moves its balance: payments recorded by the seller (which settle open
/// invoices, oldest first unless told which), refunds, adjustments and write-offs. Money through the gateway is
/// declined, since none is reachable; a credit account of the store pays from its own balance.
/// </summary>
public partial class EcommerceController
{
    public DataTable GetTransactionsDataSource(int userId, int? subscriptionId, string sortColumn, int startRow, int maximumRows, bool openInvoices)
    {
        var rows = Transactions(userId, subscriptionId, openInvoices);
        rows = (sortColumn ?? "").Trim().ToLowerInvariant() switch
        {
            "amount" => rows.OrderBy(t => t.Amount),
            "amount desc" => rows.OrderByDescending(t => t.Amount),
            "createdat" => rows.OrderBy(t => t.CreatedAt).ThenBy(t => t.Id),
            _ => rows.OrderByDescending(t => t.CreatedAt).ThenByDescending(t => t.Id),
        };
        return TransactionTable(rows.Skip(Math.Max(0, startRow)).Take(maximumRows > 0 ? maximumRows : int.MaxValue).ToList());
    }

    public int GetTransactionsDataSourceCount(int userId, int? subscriptionId, bool openInvoices) => Transactions(userId, subscriptionId, openInvoices).Count();

    /// <summary>One item per transaction since the date (the item model carries no fields of its own).</summary>
    public IEnumerable<EcTransactionItem> GetEcTransactions(int userId, int? subscriptionId, bool openInvoices, DateTime? fromDate) =>
        Transactions(userId, subscriptionId, openInvoices).Where(t => fromDate == null || t.CreatedAt >= fromDate)
            .OrderBy(t => t.CreatedAt).Select(t => t.Id).ToList().Select(_ => new EcTransactionItem()).ToList();

    public DataTable GetTransactionsRow(int userId, int transactionId)
    {
        _security.CheckUserAccess(_db, userId);
        return TransactionTable(_db.EcTransactions.Where(t => t.UserId == userId && t.Id == transactionId).ToList());
    }

    /// <summary>The record of a gateway transaction as this store holds it, found by the gateway's id.</summary>
    public TransactionDetails GetEcTransactionDetails(int userId, string id)
    {
        _security.CheckUserAccess(_db, userId);
        var t = _db.EcTransactions.FirstOrDefault(t => t.UserId == userId && t.TransactionId == id)
            ?? throw new ArgumentException($"Transaction {id} was not found.");
        return new TransactionDetails
        {
            Id = t.TransactionId!, AuthCode = "", AuthAmount = t.Amount, SubmitTime = t.CreatedAt,
            Status = ((EsTransactionType)t.TransactionType).ToString(), ResponseReasonDescription = t.Comment ?? "",
        };
    }

    /// <summary>
    /// Gives back part of what the subscription was paid: into a credit account, or recorded as given back outside the
    /// gateway; a refund to a card or bank account would go through the gateway and is declined.
    /// </summary>
    public void ProcessEcSubscriptionRefund(int userId, int id, int? paymentProfileId, decimal amount, string comment)
    {
        DemandSeller(userId);
        SubscriptionRow(userId, id);
        if (amount <= 0)
            throw new ArgumentException("The amount to refund must be positive.");
        if (amount > GetSubscriptionRevenue(userId, id, false))
            throw new InvalidOperationException("The refund is larger than what the subscription was paid.");
        var profile = paymentProfileId == null ? null : PaymentProfileRow(userId, paymentProfileId.Value);
        if (profile != null && profile.ProfileType != (int)PaymentProfileType.CreditAccount)
            throw new InvalidOperationException("The refund was declined: no payment gateway is configured to pay back to this payment profile.");
        AddTransaction(userId, id, amount, EsTransactionType.Refund, comment, null, paymentProfileId, null);
        if (profile != null)
            AddProfileTransaction(userId, profile.Id, null, amount, EsTransactionType.Refund, comment, null);
    }

    /// <summary>
    /// Records a payment the seller received (cash, check, wire), or draws it from a credit account, and settles the
    /// invoices given (or the oldest open ones) with it. In online mode a card or bank account would be charged at the
    /// gateway, which declines.
    /// </summary>
    public void ProcessEcSubscriptionOfflinePayment(int userId, int id, int? paymentProfileId, decimal amount, List<EcInvoicePayments> invoiceAmount,
        string comment, int[] attachmentId, EsTransactionType transactionType, string checkNumber, bool offlineMode)
    {
        SubscriptionRow(userId, id);
        if (amount <= 0)
            throw new ArgumentException("The amount paid must be positive.");
        if (!PaymentTypes.Contains(transactionType))
            throw new ArgumentException($"{transactionType} is not a kind of payment.");
        if (transactionType == EsTransactionType.Check && string.IsNullOrWhiteSpace(checkNumber))
            throw new ArgumentException("A payment by check needs the check's number.");
        var profile = paymentProfileId == null ? null : PaymentProfileRow(userId, paymentProfileId.Value);
        var fromCredit = profile?.ProfileType == (int)PaymentProfileType.CreditAccount;
        if (fromCredit)
        {
            if (ProfileBalance(userId, profile!.Id) < amount)
                throw new InvalidOperationException("The credit account's balance doesn't cover the payment.");
        }
        else if (!offlineMode && profile != null)
            throw new InvalidOperationException("The payment was declined: no payment gateway is configured to charge this payment profile.");
        else
            DemandSeller(userId);

        var given = (invoiceAmount ?? new List<EcInvoicePayments>()).Where(i => i.Amount > 0).ToList();
        if (given.Sum(i => i.Amount) > amount)
            throw new ArgumentException("The amounts put on invoices exceed the payment.");
        var row = AddTransaction(userId, id, -amount, transactionType, comment, checkNumber, paymentProfileId, attachmentId);
        Settle(userId, id, row, amount, given);
        if (fromCredit)
            AddProfileTransaction(userId, profile!.Id, null, -amount, EsTransactionType.Payment, $"Subscription {id}", null);
    }

    /// <summary>A positive amount is a debit the customer owes (invoiced, unpaid); a negative one a credit that settles open invoices.</summary>
    public void AdjustSubscriptionBalance(int userId, int id, decimal amount, string comment, int[] attachmentId)
    {
        DemandSeller(userId);
        var sub = SubscriptionRow(userId, id);
        if (amount == 0)
            throw new ArgumentException("The adjustment can't be zero.");
        if (amount > 0)
        {
            var now = DateTime.UtcNow;
            var row = AddTransaction(userId, id, amount, EsTransactionType.AdjustmentDebit, comment, null, null, attachmentId);
            var invoice = new EcInvoicesEntity
            {
                Id = (_db.EcInvoices.Max(i => (int?)i.Id) ?? 0) + 1, UserId = userId, SubscriptionId = sub.ParentId ?? sub.Id, CreatedAt = now, InvoiceDate = now,
                Amount = amount, UnpaidAmount = amount, TaxesAmount = 0, Comment = comment?.Trim() ?? "",
            };
            _db.EcInvoices.Add(invoice);
            _db.EcInvoiceItems.Add(new EcInvoiceItemsEntity
            {
                Id = (_db.EcInvoiceItems.Max(i => (int?)i.Id) ?? 0) + 1, UserId = userId, InvoiceId = invoice.Id, TransactionId = row.Id, Quantity = 1,
                Name = "Balance adjustment", Description = comment?.Trim() ?? "", Amount = amount, StartDateTime = now, EndDateTime = now, TaxCode = "",
            });
            _db.SaveChanges();
        }
        else
        {
            var row = AddTransaction(userId, id, amount, EsTransactionType.AdjustmentCredit, comment, null, null, attachmentId);
            Settle(userId, id, row, -amount, new List<EcInvoicePayments>());
        }
    }

    /// <summary>Clears what the customer owes: every open invoice is credited off, with a credit transaction per subscription.</summary>
    public void WriteOffUserBalance(int userId, string comment)
    {
        DemandSeller(userId);
        var open = _db.EcInvoices.Where(i => i.UserId == userId && i.UnpaidAmount > 0 && i.SubscriptionId != null).ToList();
        foreach (var group in open.GroupBy(i => i.SubscriptionId!.Value))
        {
            var amount = group.Sum(i => i.UnpaidAmount ?? 0);
            var row = AddTransaction(userId, group.Key, -amount, EsTransactionType.AdjustmentCredit, string.IsNullOrWhiteSpace(comment) ? "Balance written off" : comment, null, null, null);
            Settle(userId, group.Key, row, amount, new List<EcInvoicePayments>());
        }
    }

    /// <summary>One item per customer that owes something; an invoice is past due as GetPastDueInvoices counts it (from the end of the default term).</summary>
    public IEnumerable<BalanceReportItem> GetBalanceReport()
    {
        DemandAdministrator();
        var termDays = DefaultTermDays();
        var now = DateTime.UtcNow;
        return _db.EcInvoices.Where(i => i.UnpaidAmount > 0).ToList().GroupBy(i => i.UserId).Select(g =>
        {
            var user = _db.Users.FirstOrDefault(u => u.UserID == g.Key);
            decimal PastDue(int days) => g.Where(i => i.CreatedAt < now.AddDays(-(termDays + days))).Sum(i => i.UnpaidAmount ?? 0);
            var credits = _db.EcSubscriptions.Where(s => s.UserId == g.Key).Select(s => s.Id).ToList().Sum(id => Math.Max(0, -Balance(g.Key, id)));
            return new BalanceReportItem
            {
                UserId = g.Key, UserName = user?.Username ?? "", Name = $"{user?.FirstName} {user?.LastName}".Trim(), Phone = user?.PrimaryPhone ?? "",
                Company = user?.CompanyName ?? "", CurrentBalance = g.Sum(i => i.UnpaidAmount ?? 0), NotAppliedPayments = credits,
                InvoicesAmount30DayPastDue = PastDue(30), InvoicesAmount60DayPastDue = PastDue(60), InvoicesAmount90DayPastDue = PastDue(90),
                InvoicesAmount120DayPastDue = PastDue(120),
            };
        }).ToList();
    }

    private IQueryable<EcTransactionsEntity> Transactions(int userId, int? subscriptionId, bool openInvoices)
    {
        _security.CheckUserAccess(_db, userId);
        var ids = subscriptionId == null ? null
            : _db.EcSubscriptions.Where(s => s.UserId == userId && (s.Id == subscriptionId || s.ParentId == subscriptionId)).Select(s => s.Id).ToList();
        var rows = _db.EcTransactions.Where(t => t.UserId == userId && (ids == null || ids.Contains(t.SubscriptionId)));
        if (openInvoices)
        {
            var open = _db.EcInvoices.Where(i => i.UserId == userId && i.UnpaidAmount > 0).Select(i => (int?)i.Id);
            rows = rows.Where(t => _db.EcInvoiceItems.Any(it => it.UserId == userId && it.TransactionId == t.Id && open.Contains(it.InvoiceId)));
        }
        return rows;
    }

    /// <summary>A transaction moving the subscription's balance by the signed amount (stored unsigned, as its type says which way).</summary>
    private EcTransactionsEntity AddTransaction(int userId, int subscriptionId, decimal change, EsTransactionType type, string? comment, string? checkNumber,
        int? paymentProfileId, int[]? attachments)
    {
        var start = Balance(userId, subscriptionId);
        var now = DateTime.UtcNow;
        var row = new EcTransactionsEntity
        {
            Id = (_db.EcTransactions.Max(t => (int?)t.Id) ?? 0) + 1, UserId = userId, SubscriptionId = subscriptionId, Amount = Math.Abs(change),
            TransactionType = (int)type, PaymentProfileId = paymentProfileId, CreatedAt = now, InvoiceDate = now, StartBalance = start,
            EndBalance = start + change, Comment = comment?.Trim() ?? "", CheckNumber = checkNumber?.Trim(),
        };
        _db.EcTransactions.Add(row);
        _db.SaveChanges();
        var next = (_db.EcTransactionAttachments.Max(a => (int?)a.Id) ?? 0) + 1;
        foreach (var fileId in (attachments ?? Array.Empty<int>()).Distinct())
        {
            FileRow(fileId);
            _db.EcTransactionAttachments.Add(new EcTransactionAttachmentsEntity { Id = next++, UserId = userId, TransactionId = row.Id, FileId = fileId });
        }
        _db.SaveChanges();
        return row;
    }

    /// <summary>Puts the money on the given invoices, then on the subscription's oldest open ones; what is left stays as credit.</summary>
    private void Settle(int userId, int subscriptionId, EcTransactionsEntity transaction, decimal amount, List<EcInvoicePayments> given)
    {
        var sub = _db.EcSubscriptions.First(s => s.UserId == userId && s.Id == subscriptionId);
        var root = sub.ParentId ?? sub.Id;
        var next = (_db.EcInvoicePayments.Max(p => (int?)p.Id) ?? 0) + 1;
        var left = amount;
        void Pay(EcInvoicesEntity invoice, decimal want)
        {
            var pay = Math.Min(Math.Min(want, left), invoice.UnpaidAmount ?? 0);
            if (pay <= 0)
                return;
            invoice.UnpaidAmount = (invoice.UnpaidAmount ?? 0) - pay;
            left -= pay;
            _db.EcInvoicePayments.Add(new EcInvoicePaymentsEntity { Id = next++, UserId = userId, InvoiceId = invoice.Id, TransactionId = transaction.Id, Amount = pay });
        }
        foreach (var g in given)
            Pay(_db.EcInvoices.FirstOrDefault(i => i.Id == g.InvoiceId && i.UserId == userId && i.UnpaidAmount > 0)
                ?? throw new ArgumentException($"Invoice {g.InvoiceId} is not an open invoice of user {userId}."), g.Amount);
        foreach (var invoice in _db.EcInvoices.Where(i => i.UserId == userId && (i.SubscriptionId == root || i.SubscriptionId == subscriptionId) && i.UnpaidAmount > 0)
                     .OrderBy(i => i.CreatedAt).ThenBy(i => i.Id).ToList())
            Pay(invoice, left);
        _db.SaveChanges();
    }

    private DataTable TransactionTable(List<EcTransactionsEntity> rows)
    {
        var table = new DataTable("Transactions");
        foreach (var (name, type) in new[] { ("Id", typeof(int)), ("UserId", typeof(int)), ("SubscriptionId", typeof(int)), ("TransactionId", typeof(string)),
            ("Amount", typeof(decimal)), ("TransactionType", typeof(int)), ("PaymentProfileId", typeof(int)), ("CreatedAt", typeof(DateTime)),
            ("StartBalance", typeof(decimal)), ("EndBalance", typeof(decimal)), ("Comment", typeof(string)), ("CheckNumber", typeof(string)),
            ("TransactionState", typeof(int)), ("TransactionStateName", typeof(string)), ("InvoiceId", typeof(int)), ("Attachments", typeof(string)) })
            table.Columns.Add(name, type);
        var ids = rows.Select(r => r.Id).ToList();
        var userIds = rows.Select(r => r.UserId).Distinct().ToList();
        var invoices = _db.EcInvoiceItems.Where(i => userIds.Contains(i.UserId) && ids.Contains(i.TransactionId)).Select(i => new { i.UserId, i.TransactionId, i.InvoiceId })
            .ToList().GroupBy(i => (i.UserId, i.TransactionId)).ToDictionary(g => g.Key, g => g.First().InvoiceId);
        var files = _db.EcTransactionAttachments.Where(a => userIds.Contains(a.UserId) && ids.Contains(a.TransactionId)).ToList().ToLookup(a => (a.UserId, a.TransactionId), a => a.FileId);
        foreach (var t in rows)
            table.Rows.Add(t.Id, t.UserId, t.SubscriptionId, t.TransactionId ?? "", t.Amount, t.TransactionType, (object?)t.PaymentProfileId ?? DBNull.Value,
                t.CreatedAt, t.StartBalance, t.EndBalance, t.Comment ?? "", t.CheckNumber ?? "", t.TransactionState, t.TransactionState.ToString(CultureInfo.InvariantCulture),
                invoices.TryGetValue((t.UserId, t.Id), out var inv) ? inv : DBNull.Value, string.Join(",", files[(t.UserId, t.Id)]));
        return table;
    }
}
