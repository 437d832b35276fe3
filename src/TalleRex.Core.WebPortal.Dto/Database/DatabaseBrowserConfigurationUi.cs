/*
 * Configures a database browser: an enabled flag, a method, GET and POST data strings, and a
 * new-window flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Database
{
    public class DatabaseBrowserConfigurationUi
    {
        public bool Enabled { get; set; }
        public string Method { get; set; }
        public string GetData { get; set; }
        public string PostData { get; set; }
        public bool NewWindow { get; set; }
    }
}
