/*
 * Supplies fixed certificate file names: one default name, and one built from a numeric id.
 */
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates;

public static class CertHelper
{
    public const string DefaultFileName = "cert.pfx";
    
    /// <summary>
    /// The id is inserted as written, so id 42 gives cert42.pfx.
    /// </summary>
    public static string GetFileName(int id) => $"cert{id}.pfx";
}
