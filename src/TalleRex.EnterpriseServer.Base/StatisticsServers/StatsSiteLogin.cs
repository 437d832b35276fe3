using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.StatisticsServers
{
    /// <summary>
    /// What the portal needs to sign in to a statistics site: the login form's URL, the form
    /// fields to post, and the name and value of its password field; Post is false when a plain redirect to Url signs in.
    /// </summary>
    public class StatsSiteLogin
    {
        public string Url { get; set; }
        public Dictionary<string, string> Fields { get; set; }
        public string PasswordField { get; set; }
        public string Password { get; set; }
        public bool Post { get; set; }
    }
}
