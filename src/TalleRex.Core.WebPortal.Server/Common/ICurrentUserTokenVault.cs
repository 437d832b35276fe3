namespace TalleRex.Core.WebPortal.Server.Common
{
    /// <summary>
    /// Keeps the signed-in user's password for later calls made on their behalf.
    /// </summary>
    public interface ICurrentUserTokenVault
    {
        /// <summary>The current request's user's password, or null when none is kept.</summary>
        string GetPassword();

        void SetPassword(string identity, string password);
    }
}
