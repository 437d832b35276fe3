namespace TalleRex.Core.WebPortal.Client.Pages.Databases.MySql;

// The MySQL index page's tabs that other pages open through the tab query parameter; the user
// editor returns to Users.
public enum TabKey
{
    Users
}
