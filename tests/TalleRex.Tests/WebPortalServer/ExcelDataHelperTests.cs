using System.IO.Compression;
using System.Text;
using TalleRex.Core.WebPortal.Server.Helpers;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// An uploaded workbook is read by sheet name: its first row names the columns when asked (and is data
/// otherwise), and a sheet it doesn't have is an error rather than no rows.
/// </summary>
public class ExcelDataHelperTests
{
	// A workbook with one sheet "Users": a header row (Name, Mail) and one row of data.
	private static byte[] Workbook()
	{
		var parts = new Dictionary<string, string>
		{
			["[Content_Types].xml"] = """<?xml version="1.0" encoding="UTF-8"?><Types xmlns="http://schemas.openxmlformats.org/package/2006/content-types"><Default Extension="rels" ContentType="application/vnd.openxmlformats-package.relationships+xml"/><Default Extension="xml" ContentType="application/xml"/><Override PartName="/xl/workbook.xml" ContentType="application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml"/><Override PartName="/xl/worksheets/sheet1.xml" ContentType="application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml"/></Types>""",
			["_rels/.rels"] = """<?xml version="1.0" encoding="UTF-8"?><Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships"><Relationship Id="rId1" Type="http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument" Target="xl/workbook.xml"/></Relationships>""",
			["xl/workbook.xml"] = """<?xml version="1.0" encoding="UTF-8"?><workbook xmlns="http://schemas.openxmlformats.org/spreadsheetml/2006/main" xmlns:r="http://schemas.openxmlformats.org/officeDocument/2006/relationships"><sheets><sheet name="Users" sheetId="1" r:id="rId1"/></sheets></workbook>""",
			["xl/_rels/workbook.xml.rels"] = """<?xml version="1.0" encoding="UTF-8"?><Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships"><Relationship Id="rId1" Type="http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet" Target="worksheets/sheet1.xml"/></Relationships>""",
			["xl/worksheets/sheet1.xml"] = """<?xml version="1.0" encoding="UTF-8"?><worksheet xmlns="http://schemas.openxmlformats.org/spreadsheetml/2006/main"><sheetData><row r="1"><c r="A1" t="inlineStr"><is><t>Name</t></is></c><c r="B1" t="inlineStr"><is><t>Mail</t></is></c></row><row r="2"><c r="A2" t="inlineStr"><is><t>Alice</t></is></c><c r="B2" t="inlineStr"><is><t>alice@example.com</t></is></c></row></sheetData></worksheet>""",
		};
		using var stream = new MemoryStream();
		using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
			foreach (var (name, xml) in parts)
				using (var entry = zip.CreateEntry(name).Open())
					entry.Write(Encoding.UTF8.GetBytes(xml));
		return stream.ToArray();
	}

	[Fact]
	public void The_first_row_names_the_columns_when_asked_and_a_missing_sheet_is_an_error()
	{
		var withHeader = new ExcelDataHelper(Workbook(), true);
		Assert.Equal(["Users"], withHeader.GetWorksheetNames);
		Assert.Equal("alice@example.com", Assert.Single(withHeader.GetData("Users"))["Mail"]);

		// Without a header row the first row is data.
		Assert.Equal(["Name", "Alice"], new ExcelDataHelper(Workbook(), false).GetData("Users").Select(r => r[0]));

		Assert.Throws<InvalidOperationException>(() => withHeader.GetData("Groups"));
	}
}
