namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;

/// <summary>
/// Written from its callers: how InputUserADProperty takes a value that is not in the list: in a
/// separate text box, typed into the Select2 search, or inline.
/// </summary>
public enum NewItemMode
{
    TextBox,
    Select2,
    Inline,
}
