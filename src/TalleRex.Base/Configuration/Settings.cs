using System.Configuration;

namespace TalleRex.Base.Configuration
{
    /// <summary>
    /// The application's TalleRex settings sections, read once from its configuration file; a
    /// section that is absent has its defaults.
    /// </summary>
    public static class Settings
    {
        private static ServerElement server;

        /// <summary>The "tallerex.server" section.</summary>
        public static ServerElement Server =>
            server ??= ConfigurationManager.GetSection("tallerex.server") as ServerElement ?? new ServerElement();
    }
}
