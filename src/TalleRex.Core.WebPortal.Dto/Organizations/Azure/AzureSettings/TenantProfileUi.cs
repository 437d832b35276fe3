/*
 * Holds a tenant's profile type and contact details, and keeps its IsExternalTenant flag mirrored
 * onto the nested Address.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings
{
    public class TenantProfileUi
    {
        private bool _isExternalTenant;

        public const string TypeDefault = "organization";
        /// <summary>
        /// Type starts as "organization".
        /// </summary>
        public string Type { get; set; } = TypeDefault;

        public TenantProfileUi()
        {
            this.Address = new TenantAddressUi();
        }
        /// <summary>
        /// The setter copies the value to Address. Setting it after Address was replaced with null
        /// throws a NullReferenceException, and a newly assigned Address keeps its own flag until
        /// this is set again.
        /// </summary>
        public bool IsExternalTenant
        {
            get => _isExternalTenant;
            set
            {
                _isExternalTenant = value;
                this.Address.IsExternalTenant = value;
            }
        }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public TenantAddressUi Address { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string Culture { get; set; }
        public string Language { get; set; }
    }
}
