using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace ConnectWiseProxy.GeneratedProxy
{
	#pragma warning disable // Disable all warnings

	/// <summary>Company Object</summary>
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
	public class CompanyInfo
	{
	
		[JsonProperty("id", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public int Id { get; set; }
	
		[JsonProperty("identifier", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string Identifier { get; set; }
	
		[JsonProperty("name", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }
	
		[JsonProperty("territory", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public SystemLocationReference Territory { get; set; }
	
		[JsonProperty("defaultContact", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public ContactReference DefaultContact { get; set; }
	
		[JsonProperty("phoneNumber", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string PhoneNumber { get; set; }
	
		[JsonProperty("city", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string City { get; set; }
	
		[JsonProperty("site", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public SiteReference Site { get; set; }
	
		[JsonProperty("isVendorFlag", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public bool? IsVendorFlag { get; set; }
	
		[JsonProperty("currency", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public CurrencyReference Currency { get; set; }
	
		[JsonProperty("billToCompany", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public CompanyReference BillToCompany { get; set; }
	
		[JsonProperty("billingSite", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public SiteReference BillingSite { get; set; }
	
		[JsonProperty("billingContact", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public ContactReference BillingContact { get; set; }
	
		[JsonProperty("billingTerms", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public BillingTermsReference BillingTerms { get; set; }
	
		[JsonProperty("taxCode", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public TaxCodeReference TaxCode { get; set; }
	
		[JsonProperty("deletedFlag", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public bool? DeletedFlag { get; set; }
	
		[JsonProperty("types", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public System.Collections.Generic.ICollection<CompanyTypeReference> Types { get; set; }
	
		[JsonProperty("status", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public CompanyStatusReference Status { get; set; }
	
		[JsonProperty("noServiceFlag", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public bool? NoServiceFlag { get; set; }
	
		[JsonProperty("addressLine1", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string AddressLine1 { get; set; }
	
		[JsonProperty("addressLine2", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string AddressLine2 { get; set; }
	
		[JsonProperty("state", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string State { get; set; }
	
		[JsonProperty("country", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public CountryReference Country { get; set; }
	
		[JsonProperty("zip", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string Zip { get; set; }
	
		[JsonProperty("leadFlag", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public bool? LeadFlag { get; set; }
	
		[JsonProperty("faxNumber", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string FaxNumber { get; set; }
	
		[JsonProperty("vendorIdentifier", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string VendorIdentifier { get; set; }
	
		[JsonProperty("taxIdentifier", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string TaxIdentifier { get; set; }
	
		[JsonProperty("facebookUrl", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string FacebookUrl { get; set; }
	
		[JsonProperty("twitterUrl", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string TwitterUrl { get; set; }
	
		[JsonProperty("linkedInUrl", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string LinkedInUrl { get; set; }
	
		[JsonProperty("_info", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public System.Collections.Generic.IDictionary<string, string> _info { get; set; }


		private IDictionary<string, object> _additionalProperties;

		[JsonExtensionData]
		public IDictionary<string, object> AdditionalProperties
		{
			get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
			set { _additionalProperties = value; }
		}
	}
}
