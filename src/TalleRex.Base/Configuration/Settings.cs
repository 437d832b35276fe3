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
        private static TalleRexSection section;

        /// <summary>The "tallerex.server" section.</summary>
        public static ServerElement Server =>
            server ??= ConfigurationManager.GetSection("tallerex.server") as ServerElement ?? new ServerElement();

        /// <summary>The "security" element of the "tallerex" section.</summary>
        public static SecurityElement Security =>
            (section ??= ConfigurationManager.GetSection("tallerex") as TalleRexSection ?? new TalleRexSection()).Security;

        /// <summary>Drops the sections read so far, so that the next use reads the saved file again.</summary>
        public static void Reset()
        {
            ConfigurationManager.RefreshSection("tallerex.server");
            ConfigurationManager.RefreshSection("tallerex");
            server = null;
            section = null;
        }
    }
}
