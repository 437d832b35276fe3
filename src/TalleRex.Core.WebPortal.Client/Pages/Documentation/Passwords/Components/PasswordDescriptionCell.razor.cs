/*
 * Description cell for one password row, whose BuildViewUrl links to the passwords view page for
 * UserId with the given id as the linked-item query parameter.
 */
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;

public partial class PasswordDescriptionCell : ComponentBase
{
    [Parameter, EditorRequired] public DocPasswordRow Row { get; set; }
    [Parameter, EditorRequired] public int UserId { get; set; }

    /// <summary>
    /// For id 7, the query parameter value is the string "7".
    /// </summary>
    private string BuildViewUrl(int id)
        => UrlInfo.BuildUrl(Control.DocumentationPasswords_View, UserId, null, null, new QueryParams { { QueryParam.DocumentationPasswords_LinkedItemId, $"{id}" } });
}
