using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// Customer profiles (a user's record at the payment gateway) and payment profiles (cards, bank accounts and the
/// store's own credit accounts). A credit account holds a balance moved by payments into it and by adjustments.
/// No payment gateway is reachable from here, so a charge through one is declined and nothing becomes paid by it.
/// </summary>
public partial class EcommerceController
{
    #region Customer profiles

    public void CreateCustomerProfile(CustomerProfile customerProfile, string existingId)
    {
        _security.CheckUserAccess(_db, customerProfile.MerchantCustomerId);
        if (_db.EcCustomers.Any(c => c.MerchantCustomerId == customerProfile.MerchantCustomerId))
            throw new InvalidOperationException($"User {customerProfile.MerchantCustomerId} has a customer profile already.");
        var row = new EcCustomersEntity
        {
            MerchantCustomerId = customerProfile.MerchantCustomerId,
            // An imported profile keeps the gateway's id; a new one gets its own until the gateway assigns one.
            CustomerProfileId = string.IsNullOrWhiteSpace(existingId) ? Guid.NewGuid().ToString("N") : existingId.Trim(),
        };
        ApplyCustomer(row, customerProfile);
        _db.EcCustomers.Add(row);
        _db.SaveChanges();
        customerProfile.CustomerProfileId = row.CustomerProfileId;
    }

    public void UpdateCustomerProfile(CustomerProfile customerProfile)
    {
        if (!AllowUpdateCustomerProfile(customerProfile.MerchantCustomerId))
            throw new UnauthorizedAccessException("The customer profile can't be changed by this account.");
        ApplyCustomer(CustomerRow(customerProfile.MerchantCustomerId), customerProfile);
        _db.SaveChanges();
    }

    /// <summary>A customer with live subscriptions keeps its profile, since they are billed through it.</summary>
    public void DeleteCustomerProfile(int userid)
    {
        var row = CustomerRow(userid);
        if (_db.EcSubscriptions.Any(s => s.UserId == userid && s.ArchivedAt == null && s.CanceledAt == null))
            throw new InvalidOperationException("The customer has active subscriptions; cancel them before deleting the profile.");
        _db.EcCustomers.Remove(row);
        _db.SaveChanges();
    }

    public CustomerProfile GetCustomerProfile(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var row = _db.EcCustomers.FirstOrDefault(c => c.MerchantCustomerId == userId);
        return row == null ? null! : ToCustomer(row, true);
    }

    /// <summary>Profiles of the seller's customers whose users are gone, so they can be attached to another user.</summary>
    public CustomerProfile[] GetFreeCustomerProfiles(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var customers = _db.Users.Where(u => u.OwnerID == userId).Select(u => u.UserID).ToList();
        return _db.EcCustomers.Where(c => !customers.Contains(c.MerchantCustomerId) && !_db.Users.Any(u => u.UserID == c.MerchantCustomerId))
            .ToList().Select(c => ToCustomer(c, false)).ToArray();
    }

    /// <summary>The profiles of the seller's customers, to import into another user.</summary>
    public CustomerProfile[] GetCustomerProfilesForImport(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var customers = _db.Users.Where(u => u.OwnerID == userId).Select(u => u.UserID).ToList();
        return _db.EcCustomers.Where(c => customers.Contains(c.MerchantCustomerId)).OrderBy(c => c.Email)
            .ToList().Select(c => ToCustomer(c, false)).ToArray();
    }

    /// <summary>The seller (or an administrator) keeps the profile; the customer itself does not edit it.</summary>
    public bool AllowUpdateCustomerProfile(int userId)
    {
        if (!_security.CanAccessUser(_db, userId))
            return false;
        return _security.IsAdministrator || _security.EffectiveUserId != userId;
    }

    private EcCustomersEntity CustomerRow(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.EcCustomers.FirstOrDefault(c => c.MerchantCustomerId == userId) ?? throw new ArgumentException($"User {userId} has no customer profile.");
    }

    private static void ApplyCustomer(EcCustomersEntity row, CustomerProfile p)
    {
        row.Description = p.Description?.Trim() ?? "";
        row.Email = p.Email?.Trim() ?? "";
    }

    private CustomerProfile ToCustomer(EcCustomersEntity c, bool withPaymentProfiles) => new()
    {
        MerchantCustomerId = c.MerchantCustomerId,
        CustomerProfileId = c.CustomerProfileId,
        Description = c.Description,
        Email = c.Email,
        PaymentProfiles = withPaymentProfiles
            ? _db.EcPaymentProfiles.Where(p => p.UserId == c.MerchantCustomerId && p.ArchivedAt == null).OrderBy(p => p.Id).ToList().Select(ToPaymentProfile).ToArray()
            : Array.Empty<CustomerPaymentProfile>(),
    };

    #endregion

    #region Payment profiles

    public EsCustomerPaymentProfile GetCustomerPaymentProfile(int userId, int id) => ToPaymentProfile(PaymentProfileRow(userId, id));

    public EsCustomerPaymentProfile[] GetCustomerPaymentProfiles(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.EcPaymentProfiles.Where(p => p.UserId == userId && p.ArchivedAt == null).OrderBy(p => p.Id).ToList().Select(ToPaymentProfile).ToArray();
    }

    public int CreateCustomerPaymentProfile(int userId, EsCustomerPaymentProfile customerPaymentProfile, string attachedCustomerProfileId)
    {
        _security.CheckUserAccess(_db, userId);
        var type = customerPaymentProfile.PaymentProfileType;
        if (!GetPaymentProfileTypes(userId).Contains(type))
            throw new ArgumentException($"A {type} payment profile is not offered to user {userId}.");
        var row = new EcPaymentProfilesEntity
        {
            Id = (_db.EcPaymentProfiles.Max(p => (int?)p.Id) ?? 0) + 1,
            UserId = userId,
            CustomerPaymentProfileId = string.IsNullOrWhiteSpace(attachedCustomerProfileId) ? Guid.NewGuid().ToString("N") : attachedCustomerProfileId.Trim(),
        };
        ApplyPaymentProfile(row, customerPaymentProfile);
        _db.EcPaymentProfiles.Add(row);
        _db.SaveChanges();
        customerPaymentProfile.Id = row.Id;
        return row.Id;
    }

    public void UpdateCustomerPaymentProfile(int userId, EsCustomerPaymentProfile customerPaymentProfile)
    {
        var row = PaymentProfileRow(userId, customerPaymentProfile.Id);
        if ((int)customerPaymentProfile.PaymentProfileType != row.ProfileType)
            throw new ArgumentException("A payment profile's type can't be changed.");
        ApplyPaymentProfile(row, customerPaymentProfile);
        _db.SaveChanges();
    }

    /// <summary>Archived rather than removed: transactions keep pointing at the profile they were paid by.</summary>
    public void DeleteCustomerPaymentProfile(int userId, int id)
    {
        var row = PaymentProfileRow(userId, id);
        if (_db.EcSubscriptions.Any(s => s.PaymentProfileId == id && s.ArchivedAt == null && s.CanceledAt == null))
            throw new InvalidOperationException("Active subscriptions are billed through this payment profile; move them to another first.");
        row.ArchivedAt = DateTime.UtcNow;
        _db.SaveChanges();
    }

    /// <summary>Cards and bank accounts go through the gateway; a credit account is the seller's own, offered where the store is the seller's.</summary>
    public PaymentProfileType[] GetPaymentProfileTypes(int userid)
    {
        _security.CheckUserAccess(_db, userid);
        var types = new List<PaymentProfileType> { PaymentProfileType.CreditCard, PaymentProfileType.BankAccount, PaymentProfileType.AchBankAccount };
        if (_security.IsAdministrator || _security.EffectiveUserId != userid)
            types.Add(PaymentProfileType.CreditAccount);
        return types.ToArray();
    }

    public PaymentProfileType GetDefaultPaymentProfileType(int userid) => GetPaymentProfileTypes(userid)[0];

    public DataTable GetPaymentProfileTransactionsDataSource(int userId, int paymenProfileId, string sortColumn, int startRow, int maximumRows)
    {
        PaymentProfileRow(userId, paymenProfileId, archived: true);
        var rows = ProfileTransactions(userId, paymenProfileId);
        rows = (sortColumn ?? "").Trim().ToLowerInvariant() switch
        {
            "amount" => rows.OrderBy(t => t.Amount),
            "amount desc" => rows.OrderByDescending(t => t.Amount),
            "createdat" => rows.OrderBy(t => t.CreatedAt).ThenBy(t => t.Id),
            _ => rows.OrderByDescending(t => t.CreatedAt).ThenByDescending(t => t.Id),
        };
        return ProfileTransactionTable(rows.Skip(Math.Max(0, startRow)).Take(maximumRows > 0 ? maximumRows : int.MaxValue).ToList());
    }

    public int GetPaymentProfileTransactionsDataSourceCount(int userId, int paymenProfileId)
    {
        PaymentProfileRow(userId, paymenProfileId, archived: true);
        return ProfileTransactions(userId, paymenProfileId).Count();
    }

    public DataTable GetPaymentProfileTransactionsRow(int userId, int transactionId)
    {
        _security.CheckUserAccess(_db, userId);
        return ProfileTransactionTable(_db.EcPaymentProfileTransactions.Where(t => t.UserId == userId && t.Id == transactionId).ToList());
    }

    public decimal GetPaymentProfileBalance(int userid, int paymenProfileId)
    {
        PaymentProfileRow(userid, paymenProfileId, archived: true);
        return ProfileBalance(userid, paymenProfileId);
    }

    /// <summary>
    /// Tops up credit account <paramref name="id"/> by charging payment profile <paramref name="paymentProfileId"/> at
    /// the gateway. No gateway answers here, so the charge is declined and the balance stays.
    /// </summary>
    public void ProcessPaymentProfilePayment(int userId, int id, int paymentProfileId, decimal amount, string comment)
    {
        CreditAccountRow(userId, id);
        PaymentProfileRow(userId, paymentProfileId);
        if (amount <= 0)
            throw new ArgumentException("The amount to pay must be positive.");
        throw new InvalidOperationException("The payment was declined: no payment gateway is configured to charge this payment profile.");
    }

    /// <summary>A payment received outside the gateway (cash, check), recorded by the seller into the credit account.</summary>
    public void ProcessPaymentProfileOfflinePayment(int userId, int id, int? paymentProfileId, decimal amount, string comment, int[] attachmentId)
    {
        DemandSeller(userId);
        CreditAccountRow(userId, id);
        if (paymentProfileId != null)
            PaymentProfileRow(userId, paymentProfileId.Value);
        if (amount <= 0)
            throw new ArgumentException("The amount paid must be positive.");
        AddProfileTransaction(userId, id, paymentProfileId, amount, EsTransactionType.OfflinePayment, comment, attachmentId);
    }

    /// <summary>The seller moves a credit account's balance up (credit) or down (debit) by hand.</summary>
    public void AdjustPaymentProfileBalance(int userId, int id, decimal amount, string comment, int[] attachmentId)
    {
        DemandSeller(userId);
        CreditAccountRow(userId, id);
        if (amount == 0)
            throw new ArgumentException("The adjustment can't be zero.");
        AddProfileTransaction(userId, id, null, amount, amount > 0 ? EsTransactionType.AdjustmentCredit : EsTransactionType.AdjustmentDebit, comment, attachmentId);
    }

    private void AddProfileTransaction(int userId, int profileId, int? paidBy, decimal amount, EsTransactionType type, string comment, int[]? attachments)
    {
        var start = ProfileBalance(userId, profileId);
        var row = new EcPaymentProfileTransactionsEntity
        {
            Id = (_db.EcPaymentProfileTransactions.Max(t => (int?)t.Id) ?? 0) + 1,
            UserId = userId, PaymentProfileId = profileId, TransactionPaymentProfileId = paidBy, Amount = amount,
            TransactionType = (int)type, CreatedAt = DateTime.UtcNow, StartBalance = start, EndBalance = start + amount,
            Comment = comment?.Trim() ?? "", TransactionId = "",
        };
        _db.EcPaymentProfileTransactions.Add(row);
        _db.SaveChanges();
        var nextAttachment = (_db.EcPaymentProfileTransactionAttachments.Max(a => (int?)a.Id) ?? 0) + 1;
        foreach (var fileId in (attachments ?? Array.Empty<int>()).Distinct())
        {
            FileRow(fileId);
            _db.EcPaymentProfileTransactionAttachments.Add(new EcPaymentProfileTransactionAttachmentsEntity { Id = nextAttachment++, UserId = userId, TransactionId = row.Id, FileId = fileId });
        }
        _db.SaveChanges();
    }

    private IQueryable<EcPaymentProfileTransactionsEntity> ProfileTransactions(int userId, int profileId) =>
        _db.EcPaymentProfileTransactions.Where(t => t.UserId == userId && t.PaymentProfileId == profileId);

    private decimal ProfileBalance(int userId, int profileId) =>
        ProfileTransactions(userId, profileId).OrderByDescending(t => t.CreatedAt).ThenByDescending(t => t.Id)
            .Select(t => (decimal?)t.EndBalance).FirstOrDefault() ?? 0m;

    private DataTable ProfileTransactionTable(List<EcPaymentProfileTransactionsEntity> rows)
    {
        var table = new DataTable("PaymentProfileTransactions");
        table.Columns.Add("Id", typeof(int));
        table.Columns.Add("UserId", typeof(int));
        table.Columns.Add("PaymentProfileId", typeof(int));
        table.Columns.Add("TransactionPaymentProfileId", typeof(int));
        table.Columns.Add("SubscriptionId", typeof(int));
        table.Columns.Add("TransactionId", typeof(string));
        table.Columns.Add("Amount", typeof(decimal));
        table.Columns.Add("TransactionType", typeof(int));
        table.Columns.Add("CreatedAt", typeof(DateTime));
        table.Columns.Add("StartBalance", typeof(decimal));
        table.Columns.Add("EndBalance", typeof(decimal));
        table.Columns.Add("Comment", typeof(string));
        table.Columns.Add("Attachments", typeof(string));
        var ids = rows.Select(r => r.Id).ToList();
        var files = _db.EcPaymentProfileTransactionAttachments.Where(a => ids.Contains(a.TransactionId)).ToList().ToLookup(a => a.TransactionId, a => a.FileId);
        foreach (var t in rows)
            table.Rows.Add(t.Id, t.UserId, t.PaymentProfileId, (object?)t.TransactionPaymentProfileId ?? DBNull.Value, (object?)t.SubscriptionId ?? DBNull.Value,
                t.TransactionId, t.Amount, t.TransactionType, t.CreatedAt, t.StartBalance, t.EndBalance, t.Comment, string.Join(",", files[t.Id]));
        return table;
    }

    private EcPaymentProfilesEntity PaymentProfileRow(int userId, int id, bool archived = false)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.EcPaymentProfiles.FirstOrDefault(p => p.Id == id && p.UserId == userId && (archived || p.ArchivedAt == null))
            ?? throw new ArgumentException($"Payment profile {id} is not one of user {userId}'s.");
    }

    private EcPaymentProfilesEntity CreditAccountRow(int userId, int id)
    {
        var row = PaymentProfileRow(userId, id);
        if (row.ProfileType != (int)PaymentProfileType.CreditAccount)
            throw new ArgumentException($"Payment profile {id} is not a credit account.");
        return row;
    }

    /// <summary>Money moved by hand is the seller's (or an administrator's) to record, not the customer's.</summary>
    private void DemandSeller(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        if (!_security.IsAdministrator && _security.EffectiveUserId == userId)
            throw new UnauthorizedAccessException("Only the seller records payments and adjustments of a customer.");
    }

    private static void ApplyPaymentProfile(EcPaymentProfilesEntity row, EsCustomerPaymentProfile p)
    {
        row.ProfileType = (int)p.PaymentProfileType;
        row.CustomerType = (int)p.CustomerType;
        row.FirstName = p.FirstName?.Trim() ?? "";
        row.LastName = p.LastName?.Trim() ?? "";
        row.Company = p.Company?.Trim() ?? "";
        row.Address = p.Address?.Trim() ?? "";
        row.City = p.City?.Trim() ?? "";
        row.State = p.State?.Trim() ?? "";
        row.Zip = p.Zip?.Trim() ?? "";
        row.Country = p.Country?.Trim() ?? "";
        row.Phone = p.Phone?.Trim() ?? "";
        row.Fax = p.Fax?.Trim() ?? "";
        switch (p.PaymentProfileType)
        {
            case PaymentProfileType.CreditCard:
                var card = p.CreditCard ?? throw new ArgumentException("A card profile needs the card.");
                var digits = new string((card.CardNumber ?? "").Where(char.IsDigit).ToArray());
                if (digits.Length < 12)
                    throw new ArgumentException("The card number is not valid.");
                if (card.ExpirationDateMonth == null || new DateTime(card.ExpirationDateYear, (int)card.ExpirationDateMonth, 1).AddMonths(1) <= DateTime.UtcNow)
                    throw new ArgumentException("The card has expired.");
                // Only the last digits are kept; the card itself lives at the gateway.
                row.CardNumber = "XXXX" + digits[^4..];
                row.ExpirationDateYear = card.ExpirationDateYear;
                row.ExpirationDateMonth = (int)card.ExpirationDateMonth;
                row.ExpirationDateYearStr = card.ExpirationDateYear.ToString();
                row.ExpirationDateMonthStr = ((int)card.ExpirationDateMonth).ToString("00");
                row.CardCode = "";
                break;
            case PaymentProfileType.BankAccount:
            case PaymentProfileType.AchBankAccount:
                var bank = p.BankAccount ?? throw new ArgumentException("A bank profile needs the account.");
                if (string.IsNullOrWhiteSpace(bank.AccountNumber) || string.IsNullOrWhiteSpace(bank.AbaRoutingNumber))
                    throw new ArgumentException("The bank account needs its number and routing number.");
                var account = bank.AccountNumber.Trim();
                row.NameOnAccount = bank.NameOnAccount?.Trim() ?? "";
                row.AccountType = (int?)bank.AccountType;
                row.AbaRoutingNumber = bank.AbaRoutingNumber.Trim();
                row.AccountNumber = "XXXX" + account[Math.Max(0, account.Length - 4)..];
                row.BankName = bank.BankName?.Trim() ?? "";
                break;
            case PaymentProfileType.CreditAccount:
                row.CreditAccountName = p.CreditAccount?.CreditAccountName?.Trim() is { Length: > 0 } name ? name : throw new ArgumentException("The credit account needs a name.");
                break;
        }
    }

    private static EsCustomerPaymentProfile ToPaymentProfile(EcPaymentProfilesEntity p) => new()
    {
        Id = p.Id,
        CustomerPaymentProfileId = p.CustomerPaymentProfileId,
        PaymentProfileType = (PaymentProfileType)p.ProfileType,
        CustomerType = (CustomerPaymentProfileType)p.CustomerType,
        FirstName = p.FirstName, LastName = p.LastName, Company = p.Company, Address = p.Address, City = p.City, State = p.State,
        Zip = p.Zip, Country = p.Country, Phone = p.Phone, Fax = p.Fax,
        CreditCard = p.ProfileType == (int)PaymentProfileType.CreditCard
            ? new CustomerPaymentProfileCreditCard { CardNumber = p.CardNumber, ExpirationDateYear = p.ExpirationDateYear ?? 0, ExpirationDateMonth = (MonthCode?)p.ExpirationDateMonth, CardCode = "" }
            : null,
        BankAccount = p.ProfileType is (int)PaymentProfileType.BankAccount or (int)PaymentProfileType.AchBankAccount
            ? new CustomerPaymentProfileBankAccount { NameOnAccount = p.NameOnAccount, AccountType = (CustomerPaymentProfileBankAccountType?)p.AccountType, AbaRoutingNumber = p.AbaRoutingNumber, AccountNumber = p.AccountNumber, BankName = p.BankName }
            : null,
        CreditAccount = p.ProfileType == (int)PaymentProfileType.CreditAccount ? new CustomerPaymentProfileCreditAccount { CreditAccountName = p.CreditAccountName } : null!,
    };

    #endregion
}
