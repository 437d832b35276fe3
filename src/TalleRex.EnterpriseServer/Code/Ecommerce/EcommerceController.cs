using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// The store of an account that sells hosting plans: product categories, products (a hosting plan of the seller with
/// its prices), invoice terms, tax nexus addresses and stored files, and the invoices new subscriptions raise.
/// </summary>
public partial class EcommerceController : IEcommerceController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    /// <summary>The payment gateway and tax service; their stand-in declines unless a test gives its own.</summary>
    private readonly IBillingHosts _billing;

    public EcommerceController(EnterpriseServerContext db, SecurityContext security) : this(db, security, new BillingHosts())
    {
    }

    public EcommerceController(EnterpriseServerContext db, SecurityContext security, IBillingHosts billing)
    {
        _db = db;
        _security = security;
        _billing = billing;
    }

    #region Product categories

    public void CreateEcProductCategory(ProductCategory category)
    {
        _security.CheckUserAccess(_db, category.UserId);
        var row = new EcProductCategoriesEntity { UserId = category.UserId };
        ApplyCategory(row, category);
        _db.EcProductCategories.Add(row);
        _db.SaveChanges();
        category.Id = row.Id;
    }

    public void UpdateEcProductCategory(ProductCategory category)
    {
        var row = CategoryRow(category.Id);
        ApplyCategory(row, category);
        _db.SaveChanges();
    }

    /// <summary>The category's products and sub-categories stay, with no category above them.</summary>
    public void DeleteEcProductCategory(int id)
    {
        var row = CategoryRow(id);
        foreach (var p in _db.EcProducts.Where(p => p.CategoryId == id))
            p.CategoryId = null;
        foreach (var c in _db.EcProductCategories.Where(c => c.ParentId == id))
            c.ParentId = null;
        _db.EcProductCategories.Remove(row);
        _db.SaveChanges();
    }

    public ProductCategory GetEcProductCategory(int id) => ToCategory(CategoryRow(id));

    public ProductCategory[] GetEcProductCategories(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.EcProductCategories.Where(c => c.UserId == userId).OrderBy(c => c.Name).ToList().Select(ToCategory).ToArray();
    }

    private EcProductCategoriesEntity CategoryRow(int id)
    {
        var row = _db.EcProductCategories.FirstOrDefault(c => c.Id == id) ?? throw new ArgumentException($"Category {id} was not found.");
        _security.CheckUserAccess(_db, row.UserId);
        return row;
    }

    private void ApplyCategory(EcProductCategoriesEntity row, ProductCategory c)
    {
        if (string.IsNullOrWhiteSpace(c.Name))
            throw new ArgumentException("The category needs a name.");
        if (c.ParentId != null && (c.ParentId == row.Id || !_db.EcProductCategories.Any(p => p.Id == c.ParentId && p.UserId == row.UserId)))
            throw new ArgumentException($"Category {c.ParentId} can't hold this category.");
        row.Name = c.Name.Trim();
        row.Description = c.Description?.Trim() ?? "";
        row.ImageId = c.ImageId;
        row.ParentId = c.ParentId;
    }

    private static ProductCategory ToCategory(EcProductCategoriesEntity c) => new()
    {
        Id = c.Id, UserId = c.UserId, ImageId = c.ImageId, Name = c.Name, Description = c.Description, ParentId = c.ParentId,
    };

    #endregion

    #region Invoice terms

    public void CreateEcInvoiceTerm(InvoiceTerm term)
    {
        DemandAdministrator();
        var row = new EcInvoiceTermsEntity();
        ApplyTerm(row, term);
        // The first term is the default until another is chosen.
        row.IsDefault = term.IsDefault || !_db.EcInvoiceTerms.Any();
        _db.EcInvoiceTerms.Add(row);
        _db.SaveChanges();
        if (row.IsDefault)
            SetEcDefaultInvoiceTerm(row.TermID);
        term.TermId = row.TermID;
    }

    public void UpdateEcInvoiceTerm(InvoiceTerm term)
    {
        DemandAdministrator();
        var row = TermRow(term.TermId);
        ApplyTerm(row, term);
        _db.SaveChanges();
        if (term.IsDefault)
            SetEcDefaultInvoiceTerm(row.TermID);
    }

    public void SetEcDefaultInvoiceTerm(int id)
    {
        DemandAdministrator();
        TermRow(id);
        foreach (var t in _db.EcInvoiceTerms)
            t.IsDefault = t.TermID == id;
        _db.SaveChanges();
    }

    /// <summary>The default term stays while others exist, so every invoice has a term to fall due by.</summary>
    public void DeleteEcInvoiceTerm(int id)
    {
        DemandAdministrator();
        var row = TermRow(id);
        if (row.IsDefault && _db.EcInvoiceTerms.Any(t => t.TermID != id))
            throw new InvalidOperationException("The default invoice term can't be deleted; make another term the default first.");
        _db.EcInvoiceTerms.Remove(row);
        _db.SaveChanges();
    }

    public InvoiceTerm[] GetEcInvoiceTerms() => _db.EcInvoiceTerms.OrderBy(t => t.TermDays).ToList().Select(ToTerm).ToArray();

    public InvoiceTerm GetEcInvoiceTerm(int id) => ToTerm(TermRow(id));

    /// <summary>The term a customer's invoices fall due by: the store's default one.</summary>
    public InvoiceTerm GetEcUserInvoiceTerm(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var row = _db.EcInvoiceTerms.OrderByDescending(t => t.IsDefault).ThenBy(t => t.TermDays).FirstOrDefault();
        return row == null ? null! : ToTerm(row);
    }

    private EcInvoiceTermsEntity TermRow(int id) =>
        _db.EcInvoiceTerms.FirstOrDefault(t => t.TermID == id) ?? throw new ArgumentException($"Invoice term {id} was not found.");

    private static void ApplyTerm(EcInvoiceTermsEntity row, InvoiceTerm t)
    {
        if (string.IsNullOrWhiteSpace(t.TermName))
            throw new ArgumentException("The invoice term needs a name.");
        if (t.TermDays < 0)
            throw new ArgumentException("An invoice term can't have negative days.");
        row.TermName = t.TermName.Trim();
        row.TermDays = t.TermDays;
    }

    private static InvoiceTerm ToTerm(EcInvoiceTermsEntity t) => new() { TermId = t.TermID, TermName = t.TermName, TermDays = t.TermDays, IsDefault = t.IsDefault };

    #endregion

    #region Nexus addresses

    public void CreateEcNexusAddress(TaxJarAddress address)
    {
        DemandAdministrator();
        var row = new EcNexusAddressesEntity();
        ApplyAddress(row, address);
        _db.EcNexusAddresses.Add(row);
        _db.SaveChanges();
        address.Id = row.Id;
    }

    public void UpdateEcNexusAddress(TaxJarAddress address)
    {
        DemandAdministrator();
        ApplyAddress(NexusRow(address.Id), address);
        _db.SaveChanges();
    }

    public void DeleteEcNexusAddress(int id)
    {
        DemandAdministrator();
        _db.EcNexusAddresses.Remove(NexusRow(id));
        _db.SaveChanges();
    }

    public TaxJarAddress[] GetEcNexusAddresses() => _db.EcNexusAddresses.OrderBy(a => a.Country).ThenBy(a => a.State).ToList().Select(ToAddress).ToArray();

    public TaxJarAddress GetEcNexusAddress(int id) => ToAddress(NexusRow(id));

    private EcNexusAddressesEntity NexusRow(int id) =>
        _db.EcNexusAddresses.FirstOrDefault(a => a.Id == id) ?? throw new ArgumentException($"Nexus address {id} was not found.");

    private static void ApplyAddress(EcNexusAddressesEntity row, TaxJarAddress a)
    {
        if (string.IsNullOrWhiteSpace(a.Country) || string.IsNullOrWhiteSpace(a.Zip))
            throw new ArgumentException("A nexus address needs a country and a postal code.");
        row.Country = a.Country.Trim();
        row.Zip = a.Zip.Trim();
        row.State = a.State?.Trim() ?? "";
        row.City = a.City?.Trim() ?? "";
        row.Street = a.Street?.Trim() ?? "";
    }

    private static TaxJarAddress ToAddress(EcNexusAddressesEntity a) => new() { Id = a.Id, Country = a.Country, Zip = a.Zip, State = a.State, City = a.City, Street = a.Street };

    #endregion

    #region Files

    public int AddFile(BrilalinFileInfo file)
    {
        if (file == null || string.IsNullOrEmpty(file.Base64) || string.IsNullOrWhiteSpace(file.Name))
            throw new ArgumentException("The file is empty.");
        var row = new FilesEntity { Base64 = file.Base64, Name = file.Name.Trim(), OwnerUserId = _security.IsAuthenticated ? _security.EffectiveUserId : null };
        _db.Files.Add(row);
        _db.SaveChanges();
        return row.FileId;
    }

    public BrilalinFileInfo GetFile(int id)
    {
        var row = FileRow(id);
        return new BrilalinFileInfo { FileId = row.FileId, Base64 = row.Base64, Name = row.Name, Size = Size(row.Base64) };
    }

    public string GetFileName(int id) => FileRow(id).Name;

    public BrilalinFileInfo GetFileNameSize(int id)
    {
        var row = FileRow(id);
        return new BrilalinFileInfo { FileId = row.FileId, Name = row.Name, Size = Size(row.Base64) };
    }

    /// <summary>A file with an owner is read by those who reach the owner; images of the store have none.</summary>
    private FilesEntity FileRow(int id)
    {
        var row = _db.Files.FirstOrDefault(f => f.FileId == id) ?? throw new ArgumentException($"File {id} was not found.");
        if (row.OwnerUserId is { } owner)
            _security.CheckUserAccess(_db, owner);
        return row;
    }

    /// <summary>The decoded length of a Base64 text, without decoding it.</summary>
    private static int Size(string? base64)
    {
        if (string.IsNullOrEmpty(base64))
            return 0;
        var padding = base64.EndsWith("==") ? 2 : base64.EndsWith('=') ? 1 : 0;
        return base64.Length / 4 * 3 - padding;
    }

    #endregion

    private void DemandAdministrator()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator changes the store's settings.");
    }
}
