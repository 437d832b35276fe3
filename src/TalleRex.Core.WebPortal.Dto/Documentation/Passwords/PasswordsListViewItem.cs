/*
 * One password in a list view, with its id, description, value and an IsVisible flag; description
 * and value may be null.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

public class PasswordsListViewItem
{
    public int     Id                 { get; set; }
    public string? PasswordDescription { get; set; }
    public string? Value              { get; set; }
    public bool    IsVisible          { get; set; }
}
