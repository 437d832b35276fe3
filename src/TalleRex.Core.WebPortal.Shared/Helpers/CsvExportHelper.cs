using System.Text;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

public static class CsvExportHelper
{
    private static readonly byte[] Utf8Bom = [0xEF, 0xBB, 0xBF];

    // Leading characters that make spreadsheet apps evaluate a cell as a
    // formula (CSV/formula injection). Only the first character is checked.
    private static readonly char[] FormulaStarts = ['=', '+', '-', '@', '\t', '\r'];

    // Characters that force the field into RFC 4180 quoted form.
    private static readonly char[] QuoteTriggers = [',', '"', '\r', '\n'];

    // Row terminator: RFC 4180's CRLF.
    public const string RowSeparator = "\r\n";

    // Escapes one CSV field: a leading formula character is neutralized with
    // an apostrophe, and a field holding a quote trigger is wrapped in quotes
    // with its inner quotes doubled.
    public static string Escape(string? value)
    {
        if (string.IsNullOrEmpty(value))
            return string.Empty;

        // The apostrophe goes on before quoting, so "=a,b" is written as "'=a,b" wrapped in
        // quotes. Negative numbers like "-5" also become "'-5".
        if (Array.IndexOf(FormulaStarts, value[0]) >= 0)
            value = "'" + value;

        // Example: He said "hi" becomes "He said ""hi""" including the outer quotes.
        return value.IndexOfAny(QuoteTriggers) < 0
            ? value
            : "\"" + value.Replace("\"", "\"\"") + "\"";
    }

    // Renders a header row plus rows to CSV text (RFC 4180 quoting/escaping,
    // CRLF terminators).
    public static string Build(IReadOnlyList<string> headers, IEnumerable<IReadOnlyList<string>> rows)
    {
        ArgumentNullException.ThrowIfNull(headers);
        ArgumentNullException.ThrowIfNull(rows);

        var sb = new StringBuilder();

        AppendRow(sb, headers);

        // Row lengths are not checked against the header. Each row writes exactly the fields it
        // has.
        foreach (var row in rows)
            AppendRow(sb, row);

        return sb.ToString();
    }

    // Serializes CSV to UTF-8 bytes prefixed with the byte-order mark. Excel
    // opens a BOM-less CSV as ANSI, garbling every non-ASCII character.
    public static byte[] ToUtf8BytesWithBom(string csv)
    {
        var bytes = Encoding.UTF8.GetBytes(csv ?? string.Empty);
        var result = new byte[Utf8Bom.Length + bytes.Length];

        Utf8Bom.CopyTo(result, 0);
        bytes.CopyTo(result, Utf8Bom.Length);

        return result;
    }

    private static readonly char[] InvalidFileNameChars = ['\\', '/', ':', '*', '?', '"', '<', '>', '|'];

    // Makes a value usable as part of a download filename: control characters
    // and the Windows-reserved set are replaced with '_', leading/trailing
    // spaces, dots and underscores are trimmed, and the result is capped at
    // maxLength. An empty result falls back to the caller's value.
    public static string SanitizeFileNamePart(string? value, string fallback, int maxLength = 60)
    {
        var sb = new StringBuilder();
        var raw = (value ?? string.Empty).Trim();

        for (var i = 0; i < raw.Length; i++)
        {
            var ch = raw[i];

            // Replacement is one for one, so the length is unchanged before trimming.
            sb.Append(char.IsControl(ch) || Array.IndexOf(InvalidFileNameChars, ch) >= 0 ? '_' : ch);
        }

        var sanitized = sb.ToString().Trim(' ', '.', '_');

        if (sanitized.Length > maxLength)
            sanitized = sanitized[..maxLength].TrimEnd(' ', '.', '_');

        return sanitized.Length == 0 ? fallback : sanitized;
    }

    private static void AppendRow(StringBuilder builder, IReadOnlyList<string> fields)
    {
        for (var i = 0; i < fields.Count; i++)
        {
            if (i > 0)
                builder.Append(',');

            builder.Append(Escape(fields[i]));
        }

        builder.Append(RowSeparator);
    }
}
