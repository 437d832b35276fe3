using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using Pdf = iTextSharp.text;
using PdfWriter = iTextSharp.text.pdf.PdfWriter;
using PdfPTable = iTextSharp.text.pdf.PdfPTable;
using PdfPCell = iTextSharp.text.pdf.PdfPCell;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// The store's documents as PDF (iTextSharp, as the portal's reports): an invoice, a subscription's account statement
/// and a payment receipt, each for the customer whose records they show; and a ConnectWise invoice, fetched from
/// ConnectWise for the customer whose transaction names it.
/// </summary>
public partial class EcommerceController
{
    public byte[] GetInvoicePdf(int invoiceId, int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var invoice = _db.EcInvoices.FirstOrDefault(i => i.Id == invoiceId && i.UserId == userId)
            ?? throw new ArgumentException($"Invoice {invoiceId} is not one of user {userId}'s.");
        var items = _db.EcInvoiceItems.Where(i => i.UserId == userId && i.InvoiceId == invoiceId).OrderBy(i => i.Id).ToList();
        var due = invoice.CreatedAt.AddDays(GetEcUserInvoiceTerm(userId)?.TermDays ?? 0);
        return Document($"Invoice {invoice.Id}", userId, (doc, normal, bold) =>
        {
            doc.Add(Lines(normal, $"Date: {Day(invoice.CreatedAt)}", $"Due: {Day(due)}",
                invoice.SubscriptionId == null ? "" : $"Subscription: {GetEcSubscriptionCaption(userId, invoice.SubscriptionId.Value)}"));
            doc.Add(Table(bold, normal, new[] { "Item", "Period", "Qty", "Amount" }, new[] { 4f, 3f, 1f, 2f },
                items.Select(i => new[] { i.Name ?? "", Period(i.StartDateTime, i.EndDateTime), i.Quantity.ToString(CultureInfo.InvariantCulture), Money(i.Amount) })));
            doc.Add(Lines(bold, $"Taxes: {Money(invoice.TaxesAmount ?? 0)}", $"Total: {Money((invoice.Amount ?? 0) + (invoice.TaxesAmount ?? 0))}",
                $"Paid: {Money((invoice.Amount ?? 0) - (invoice.UnpaidAmount ?? 0))}", $"Balance due: {Money(invoice.UnpaidAmount ?? 0)}"));
            var message = Policy(userId)[UserSettings.ECOMMERCE_POLICY_InvoiceMessage];
            if (!string.IsNullOrWhiteSpace(message))
                doc.Add(new Pdf.Paragraph(message, normal) { SpacingBefore = 12 });
        });
    }

    /// <summary>Every transaction of the subscription and its addons, oldest first, with the balance after each.</summary>
    public byte[] GetAccountStatementPdf(int userId, int subscriptionId)
    {
        var caption = GetEcSubscriptionCaption(userId, subscriptionId);
        var rows = Transactions(userId, subscriptionId, false).OrderBy(t => t.CreatedAt).ThenBy(t => t.Id).ToList();
        return Document("Account statement", userId, (doc, normal, bold) =>
        {
            doc.Add(Lines(normal, $"Subscription: {caption}", $"Date: {Day(DateTime.UtcNow)}"));
            doc.Add(Table(bold, normal, new[] { "Date", "Transaction", "Comment", "Amount", "Balance" }, new[] { 2f, 2f, 4f, 2f, 2f },
                rows.Select(t => new[] { Day(t.CreatedAt), ((EsTransactionType)t.TransactionType).ToString(), t.Comment ?? "",
                    Money(t.EndBalance - t.StartBalance), Money(t.EndBalance) })));
            doc.Add(Lines(bold, $"Balance: {Money(GetSubscriptionBalance(userId, subscriptionId))}"));
        });
    }

    /// <summary>A receipt is for a payment; other transactions (charges, adjustments) have none.</summary>
    public byte[] GetPaymentReceiptPdf(int transactionId, int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var t = _db.EcTransactions.FirstOrDefault(t => t.Id == transactionId && t.UserId == userId)
            ?? throw new ArgumentException($"Transaction {transactionId} is not one of user {userId}'s.");
        if (!PaymentTypes.Contains((EsTransactionType)t.TransactionType))
            throw new InvalidOperationException($"Transaction {transactionId} is not a payment.");
        var invoices = _db.EcInvoicePayments.Where(p => p.UserId == userId && p.TransactionId == transactionId).OrderBy(p => p.InvoiceId).ToList();
        return Document($"Payment receipt {t.Id}", userId, (doc, normal, bold) =>
        {
            doc.Add(Lines(normal, $"Date: {Day(t.CreatedAt)}", $"Subscription: {GetEcSubscriptionCaption(userId, t.SubscriptionId)}",
                $"Method: {(EsTransactionType)t.TransactionType}", string.IsNullOrEmpty(t.CheckNumber) ? "" : $"Check: {t.CheckNumber}",
                string.IsNullOrEmpty(t.TransactionId) ? "" : $"Reference: {t.TransactionId}"));
            if (invoices.Count > 0)
                doc.Add(Table(bold, normal, new[] { "Invoice", "Applied" }, new[] { 3f, 2f },
                    invoices.Select(p => new[] { p.InvoiceId.ToString(CultureInfo.InvariantCulture), Money(p.Amount) })));
            doc.Add(Lines(bold, $"Amount paid: {Money(t.Amount)}"));
        });
    }

    /// <summary>
    /// The invoice as ConnectWise renders it. A customer reaches only an invoice that one of its transactions names
    /// ("CW" and the invoice's number); an administrator any.
    /// </summary>
    public async Task<byte[]> GetConnectWiseInvoicePdf(string invoiceId)
    {
        var number = (invoiceId ?? "").Replace("CW", "", StringComparison.Ordinal).Trim();
        if (!int.TryParse(number, NumberStyles.None, CultureInfo.InvariantCulture, out var id))
            throw new ArgumentException($"'{invoiceId}' is not a ConnectWise invoice number.");
        if (!_security.IsAdministrator)
        {
            var reference = "CW" + number;
            var owners = _db.EcTransactions.Where(t => t.TransactionId == reference).Select(t => t.UserId).Distinct().ToList();
            if (!owners.Any(o => _security.CanAccessUser(_db, o)))
                throw new UnauthorizedAccessException($"ConnectWise invoice {id} is not one of the caller's.");
        }
        return await ConnectWiseApi.Open(_db).Download($"finance/invoices/{id}/pdf");
    }

    /// <summary>A document headed by the seller and the customer, written by <paramref name="body"/>.</summary>
    private byte[] Document(string title, int userId, Action<Pdf.Document, Pdf.Font, Pdf.Font> body)
    {
        var customer = _db.Users.First(u => u.UserID == userId);
        var seller = customer.OwnerID == null ? null : _db.Users.FirstOrDefault(u => u.UserID == customer.OwnerID);
        var normal = Pdf.FontFactory.GetFont(Pdf.FontFactory.HELVETICA, 10);
        var bold = Pdf.FontFactory.GetFont(Pdf.FontFactory.HELVETICA_BOLD, 10);
        using var stream = new MemoryStream();
        var doc = new Pdf.Document(Pdf.PageSize.A4, 40, 40, 40, 40);
        PdfWriter.GetInstance(doc, stream);
        doc.Open();
        try
        {
            doc.Add(new Pdf.Paragraph(title, Pdf.FontFactory.GetFont(Pdf.FontFactory.HELVETICA_BOLD, 16)) { SpacingAfter = 8 });
            if (seller != null)
                doc.Add(Lines(normal, "From: " + Party(seller.CompanyName, seller.FirstName, seller.LastName, seller.Username), seller.Email ?? ""));
            doc.Add(Lines(normal, "To: " + Party(customer.CompanyName, customer.FirstName, customer.LastName, customer.Username),
                string.Join(", ", new[] { customer.Address, customer.City, customer.State, customer.Zip, customer.Country }.Where(s => !string.IsNullOrWhiteSpace(s))),
                customer.Email ?? ""));
            body(doc, normal, bold);
        }
        finally
        {
            doc.Close();
        }
        return stream.ToArray();
    }

    private static Pdf.Paragraph Lines(Pdf.Font font, params string[] lines) =>
        new(string.Join("\n", lines.Where(l => !string.IsNullOrEmpty(l))), font) { SpacingAfter = 8 };

    private static PdfPTable Table(Pdf.Font head, Pdf.Font cell, string[] columns, float[] widths, IEnumerable<string[]> rows)
    {
        var table = new PdfPTable(widths) { WidthPercentage = 100, SpacingAfter = 8 };
        foreach (var c in columns)
            table.AddCell(new PdfPCell(new Pdf.Phrase(c, head)));
        foreach (var row in rows)
            foreach (var value in row)
                table.AddCell(new PdfPCell(new Pdf.Phrase(value, cell)));
        return table;
    }

    private static string Party(string? company, string? first, string? last, string? userName)
    {
        var person = $"{first} {last}".Trim();
        return string.IsNullOrWhiteSpace(company) ? (person.Length > 0 ? person : userName ?? "") : $"{company} ({(person.Length > 0 ? person : userName)})";
    }

    private static string Money(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);

    private static string Day(DateTime value) => value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

    private static string Period(DateTime? start, DateTime? end) =>
        start == null ? "" : end == null || end.Value.Date == start.Value.Date ? Day(start.Value) : $"{Day(start.Value)} - {Day(end.Value)}";
}
