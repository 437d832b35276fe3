/*
 * Supplies a build-time generated regex that recognizes hyphenated GUID text.
 */
using System.Text.RegularExpressions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

internal static partial class UserGuidPattern
{
    /// <summary>
    /// Each brace is optional on its own, so an unmatched brace still matches.
    /// </summary>
    [GeneratedRegex("^[{]?[0-9a-fA-F]{8}-([0-9a-fA-F]{4}-){3}[0-9a-fA-F]{12}[}]?$")]
    internal static partial Regex Guid();
}
