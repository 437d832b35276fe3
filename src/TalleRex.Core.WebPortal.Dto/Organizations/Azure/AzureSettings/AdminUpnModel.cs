/*
 * Holds the parts of an administrator account name. The name defaults to "admin" and the domain
 * defaults to the OnMicrosoftCom suffix, which starts with a dot.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings
{
    public class AdminUpnModel
    {
        private const string DefaultAdminName = "admin";
        public string AdminCustomer { get; set; }
        /// <summary>
        /// Sets AdminName back to the same default the property initializer gives it.
        /// </summary>
        public void SerDefaultAdminName()
        {
            this.AdminName = AdminUpnModel.DefaultAdminName;
        }
        public string AdminName { get; set; } = AdminUpnModel.DefaultAdminName;
        public const string OnMicrosoftCom = ".onmicrosoft.com";
        public string AdminDomain { get; set; } = AdminUpnModel.OnMicrosoftCom;
    }
}
