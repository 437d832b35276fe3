using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml;

namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// Writes a table of text as an .xlsx workbook of one sheet: the header row, then the rows.
/// </summary>
public static class XlsxTableWriter
{
    public static byte[] Build(string sheetName, IReadOnlyList<string> headers, IReadOnlyList<IReadOnlyList<string>> rows)
    {
        using var stream = new MemoryStream();
        using (var document = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook))
        {
            var workbookPart = document.AddWorkbookPart();
            var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
            var sheetData = new SheetData(ToRow(headers));
            sheetData.Append(rows.Select(ToRow));
            worksheetPart.Worksheet = new Worksheet(sheetData);
            workbookPart.Workbook = new Workbook(new Sheets(new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = sheetName }));
        }

        return stream.ToArray();
    }

    /// <summary>
    /// Cells hold inline strings, so the workbook needs no shared-string part; a null value leaves its cell empty.
    /// </summary>
    private static Row ToRow(IReadOnlyList<string> values) =>
        new(values.Select(v => new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(v ?? string.Empty)) }));
}
