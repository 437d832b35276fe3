using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Globalization;
using SecurityElement = System.Security.SecurityElement;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.Managers;

/// <summary>
/// The organization's locations as an .xlsx workbook (one sheet: a location a row, with its manager and users
/// count), written as plain SpreadsheetML so that the server needs no spreadsheet library.
/// </summary>
public class LocationsReportService : ILocationsReportService
{
    private static readonly string[] Header = ["Location", "Location ID", "Code", "Website", "Manager", "Manager e-mail", "Users"];

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public LocationsReportService(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public Task<byte[]> GetLocationsReportExcelData(int itemId)
    {
        var owner = (from i in _db.ServiceItems
                     join p in _db.Packages on i.PackageID equals p.PackageID
                     where i.ItemID == itemId && _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID)
                     select (int?)p.UserID).FirstOrDefault()
            ?? throw new InvalidOperationException($"Organization {itemId} is not found.");
        if (!_security.CanAccessUser(_db, owner))
            throw new UnauthorizedAccessException($"The signed-in user may not access organization {itemId}.");

        var rows = _db.OrganizationLocations.Where(l => l.ItemID == itemId).OrderBy(l => l.LocationName)
            .Select(l => new
            {
                l.LocationName, l.LocationId, l.LocationCode, l.WebsiteUrl,
                Manager = l.ManagerAccount != null ? l.ManagerAccount.DisplayName : null,
                ManagerEmail = l.ManagerAccount != null ? l.ManagerAccount.PrimaryEmailAddress : null,
                Users = _db.ExchangeAccounts.Count(a => a.OrganizationLocationId == l.ID),
            }).AsEnumerable()
            .Select(l => new object?[] { l.LocationName, l.LocationId, l.LocationCode, l.WebsiteUrl, l.Manager, l.ManagerEmail, l.Users })
            .ToList();
        return Task.FromResult(Workbook("Locations", [Header.Cast<object?>().ToArray(), .. rows]));
    }

    /// <summary>A workbook of one sheet; numbers stay numbers, everything else is an inline string.</summary>
    internal static byte[] Workbook(string sheetName, IReadOnlyList<object?[]> rows)
    {
        using var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            void Put(string name, string xml)
            {
                using var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false));
                writer.Write(xml);
            }
            const string pkg = "http://schemas.openxmlformats.org/package/2006/relationships";
            const string doc = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            Put("[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
                + "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
            Put("_rels/.rels", $"<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"{pkg}\"><Relationship Id=\"rId1\" Type=\"{doc}/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
            Put("xl/_rels/workbook.xml.rels", $"<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"{pkg}\"><Relationship Id=\"rId1\" Type=\"{doc}/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
            Put("xl/workbook.xml", $"<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"{doc}\"><sheets><sheet name=\"{SecurityElement.Escape(sheetName)}\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
            var sheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            for (var r = 0; r < rows.Count; r++)
            {
                sheet.Append($"<row r=\"{r + 1}\">");
                for (var c = 0; c < rows[r].Length; c++)
                {
                    var cell = $"{(char)('A' + c)}{r + 1}";
                    sheet.Append(rows[r][c] switch
                    {
                        null => "",
                        int or long or double or decimal => $"<c r=\"{cell}\"><v>{Convert.ToString(rows[r][c], CultureInfo.InvariantCulture)}</v></c>",
                        var v => $"<c r=\"{cell}\" t=\"inlineStr\"><is><t>{SecurityElement.Escape(v.ToString())}</t></is></c>",
                    });
                }
                sheet.Append("</row>");
            }
            Put("xl/worksheets/sheet1.xml", sheet.Append("</sheetData></worksheet>").ToString());
        }
        return stream.ToArray();
    }
}
