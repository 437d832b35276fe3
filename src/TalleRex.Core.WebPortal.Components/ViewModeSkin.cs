namespace TalleRex.Core.WebPortal.Components
{
    /// <summary>
    /// Defines the views of the Microsoft Active Directory page
    /// </summary>
    public enum ViewModeSkin
    {
        /// <summary>
        /// Default is the value for an unset skin, at 0.
        /// </summary>
        Default,
        Light,
        Dark,
        /// <summary>
        /// The admin web skin of the password reset page is the dark one (its caption turns white).
        /// </summary>
        AdminWeb = Dark
    }
}
