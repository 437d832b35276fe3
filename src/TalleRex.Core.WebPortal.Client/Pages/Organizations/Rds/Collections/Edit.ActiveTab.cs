using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections;

/// <summary>
/// The users and client settings tabs name the editor's CurrentTab ActiveTab, the sessions, user experience,
/// applications, custom applications and administrators tabs Tab.
/// </summary>
public partial class Edit<TModel>
{
    [Parameter]
    public EditTab ActiveTab { get => CurrentTab; set => CurrentTab = value; }

    [Parameter]
    public EditTab Tab { get => CurrentTab; set => CurrentTab = value; }
}
