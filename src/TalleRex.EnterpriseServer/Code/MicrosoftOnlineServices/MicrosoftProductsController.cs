using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Base.Azure;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The catalogue of Microsoft products (licence SKUs) and the service plans each holds, as Microsoft publishes them in
/// its "product names and service plan identifiers" CSV; the import replaces the tables with the file's rows.
/// </summary>
public class MicrosoftProductsController : IMicrosoftProductsController
{
    /// <summary>Microsoft's published list (a fixed address: the import runs to this request).</summary>
    internal const string ProductsCsvUrl = "https://download.microsoft.com/download/e/3/e/e3e9faf2-f28b-490a-9ada-c6089a1fc5b0/Product%20names%20and%20service%20plan%20identifiers%20for%20licensing.csv";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly Tasks.ITaskManager _taskManager;

    public MicrosoftProductsController(EnterpriseServerContext db, SecurityContext security, Tasks.ITaskManager taskManager)
    {
        _db = db;
        _security = security;
        _taskManager = taskManager;
    }

    public List<MicrosoftProduct> GetMicrosoftProducts() =>
        _db.MicrosoftProducts.AsNoTracking().OrderBy(p => p.Name).ToList()
            .Select(p => new MicrosoftProduct { Id = p.Id, Name = p.Name, StringId = p.StringId, NameCapitalized = (p.Name ?? "").ToUpperInvariant() }).ToList();

    public List<MicrosoftProductServicePlan> GetProductServicePlans(string id) =>
        (from link in _db.MicrosoftProductsServicePlans
         join plan in _db.MicrosoftServicePlan on link.MicrosoftServicePlanId equals plan.Id
         where link.MicrosoftProductId == id
         orderby plan.Name
         select plan).AsNoTracking().ToList()
        .Select(p => new MicrosoftProductServicePlan { MicrosoftServicePlan = new MicrosoftServicePlan { Id = p.Id, StringId = p.StringId, Name = p.Name } }).ToList();

    public void ImportMicrosoftProductsFromInternet()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator imports the product catalogue.");
        using (_taskManager.StartTask("MICROSOFT_ONLINE", "IMPORT_MICROSOFT_PRODUCTS", "Microsoft products"))
        {
            using var http = new HttpClient { Timeout = TimeSpan.FromMinutes(2) };
            Import(http.GetStringAsync(ProductsCsvUrl).GetAwaiter().GetResult());
        }
    }

    /// <summary>
    /// Columns Product_Display_Name, String_Id, GUID, Service_Plan_Name, Service_Plan_Id,
    /// Service_Plans_Included_Friendly_Names: a row per product and plan.
    /// </summary>
    internal void Import(string csv)
    {
        var lines = csv.Replace("\r", "").Split('\n', StringSplitOptions.RemoveEmptyEntries);
        if (lines.Length < 2)
            throw new InvalidOperationException("The product list is empty.");
        var header = SplitCsv(lines[0].TrimStart('\uFEFF')).Select(h => h.Trim()).ToList();
        int Col(string name) => header.FindIndex(h => h.Equals(name, StringComparison.OrdinalIgnoreCase));
        int pName = Col("Product_Display_Name"), pString = Col("String_Id"), pId = Col("GUID"),
            sName = Col("Service_Plan_Name"), sId = Col("Service_Plan_Id"), sFriendly = Col("Service_Plans_Included_Friendly_Names");
        if (new[] { pName, pString, pId, sName, sId }.Any(i => i < 0))
            throw new InvalidOperationException("The product list lacks its columns.");
        var products = new Dictionary<string, MicrosoftProductsEntity>(StringComparer.OrdinalIgnoreCase);
        var plans = new Dictionary<string, MicrosoftServicePlanEntity>(StringComparer.OrdinalIgnoreCase);
        var links = new HashSet<(string, string)>();
        foreach (var cells in lines.Skip(1).Select(SplitCsv).Where(c => c.Count > Math.Max(pId, sId)))
        {
            var productId = cells[pId].Trim();
            var planId = cells[sId].Trim();
            if (productId.Length == 0)
                continue;
            products.TryAdd(productId, new MicrosoftProductsEntity { Id = productId, Name = cells[pName].Trim(), StringId = cells[pString].Trim() });
            if (planId.Length == 0)
                continue;
            plans.TryAdd(planId, new MicrosoftServicePlanEntity
            {
                Id = planId,
                StringId = cells[sName].Trim(),
                Name = sFriendly >= 0 && sFriendly < cells.Count && cells[sFriendly].Trim().Length > 0 ? cells[sFriendly].Trim() : cells[sName].Trim(),
            });
            links.Add((productId, planId));
        }
        using var tx = _db.Database.BeginTransaction();
        _db.MicrosoftProductsServicePlans.ExecuteDelete();
        _db.MicrosoftProducts.ExecuteDelete();
        _db.MicrosoftServicePlan.ExecuteDelete();
        _db.MicrosoftProducts.AddRange(products.Values);
        _db.MicrosoftServicePlan.AddRange(plans.Values);
        _db.MicrosoftProductsServicePlans.AddRange(links.Select(l => new MicrosoftProductsServicePlansEntity { MicrosoftProductId = l.Item1, MicrosoftServicePlanId = l.Item2 }));
        _db.SaveChanges();
        tx.Commit();
    }

    private static List<string> SplitCsv(string line)
    {
        var cells = new List<string>();
        var cell = new global::System.Text.StringBuilder();
        var quoted = false;
        for (var i = 0; i < line.Length; i++)
        {
            var c = line[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else if (c == '"')
                    quoted = false;
                else
                    cell.Append(c);
            }
            else if (c == '"')
                quoted = true;
            else if (c == ',')
            {
                cells.Add(cell.ToString());
                cell.Clear();
            }
            else
                cell.Append(c);
        }
        cells.Add(cell.ToString());
        return cells;
    }
}
