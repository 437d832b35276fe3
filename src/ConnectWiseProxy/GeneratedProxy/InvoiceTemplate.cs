#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 1573 // Disable "CS1573: Parameter '...' has no matching param tag in the XML comment for ...
#pragma warning disable 1591 // Disable "CS1591: Missing XML comment for publicly visible type or member ..."
#pragma warning restore 1591
namespace ConnectWiseProxy.GeneratedProxy
{
    #pragma warning disable 1591

    /// <summary>
    /// The attribute only tags the class for tools that honour GeneratedCodeAttribute and has no
    /// run-time effect. With only the implicit parameterless constructor, Newtonsoft.Json first
    /// creates an instance with every property at its default: null for the nullable members and
    /// strings, 0 for Id. It then assigns properties one at a time for the JSON keys it finds. A
    /// property whose key is absent keeps that default, and nothing here fills in other values.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class InvoiceTemplate 
    {
        /// <summary>
        /// Backing store for AdditionalProperties. It is null until the getter first runs or the
        /// setter assigns it, and those two accessors are the only places that touch it. Code
        /// inside the class should go through the property rather than this field, or it may see
        /// null where callers never can.
        /// </summary>
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        /// <summary>
        /// Id is a non-nullable int, so NullValueHandling.Ignore never removes it from output. An
        /// instance whose Id was never set serializes as "id": 0. Under Required.DisallowNull the
        /// key may be missing from incoming JSON, which leaves Id at 0, but an explicit "id": null
        /// is rejected with a JsonSerializationException. This is because a null cannot be stored
        /// in an int and the attribute forbids it anyway. Treat 0 as "not assigned" only if the
        /// rest of the program does the same; this class does not distinguish the two.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// Required.Always makes "name" mandatory in both directions. Reading JSON that lacks the
        /// key, or carries "name": null, throws a JsonSerializationException. Writing an instance
        /// whose Name is null also throws, because no NullValueHandling.Ignore is set here to skip
        /// the null first. The DataAnnotations attribute matters only to validation done through
        /// System.ComponentModel.DataAnnotations. With AllowEmptyStrings = true, {"name": ""}
        /// passes both that check and the serializer, while null fails both.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Name { get; set; }

        /// <summary>
        /// Required.Default with NullValueHandling.Ignore means three cases on read: the key is
        /// absent, it holds null, or it holds a number. The first two both leave MarginLeft null.
        /// On write, a null MarginLeft is left out of the JSON entirely, so this class cannot send
        /// an explicit null. For example, {"marginLeft": 0.5} reads as 0.5, while {} reads as null,
        /// which is not the same as 0. The unit of the number is not fixed anywhere in this class.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("marginLeft", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MarginLeft { get; set; }

        /// <summary>
        /// Same rules as MarginLeft. A caller that needs the right margin as a number must decide
        /// what a null means, since the serializer supplies no fallback value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("marginRight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MarginRight { get; set; }

        /// <summary>
        /// Same null handling as the other margins. Setting this back to null on an instance that
        /// came from JSON removes the key from the next serialized output instead of writing null
        /// or zero.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("marginTop", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MarginTop { get; set; }

        /// <summary>
        /// Last of the four margins, read and written the same way. Any arithmetic across them,
        /// such as adding left and right, has to handle a null in each one separately.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("marginBottom", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MarginBottom { get; set; }

        /// <summary>
        /// A bool? flag has three states: true, false and null. Null arises when the key is absent
        /// or explicitly null, and it is not false. Code that means "shown only when set" should
        /// test == true, and code that means "shown unless turned off" should test != false. Both
        /// read the same way when the value is true or false, and they differ only on null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("logoVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? LogoVisibleFlag { get; set; }

        /// <summary>
        /// StringEnumConverter writes the enum value as its member name, a JSON string, rather than
        /// as a number. On read it accepts a matching name and, with its default settings, an
        /// integer as well. A string that matches no member of InvoiceTemplateHeaderLogoPosition
        /// makes deserialization fail with a JsonSerializationException. Such a value does not fall
        /// through into AdditionalProperties, because the key itself matches this property. A null
        /// or absent key leaves the property null, as with the flags.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerLogoPosition", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public InvoiceTemplateHeaderLogoPosition? HeaderLogoPosition { get; set; }

        /// <summary>
        /// Another tri-state flag with the same read and write rules as LogoVisibleFlag. Nothing
        /// links it to the header address position below; each is set and serialized on its own.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("remitToVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RemitToVisibleFlag { get; set; }

        /// <summary>
        /// Handled by the same string converter as the logo position. A member renamed in the
        /// InvoiceTemplateHeaderAddressPosition enum changes the JSON text written for it and
        /// breaks reading of any JSON that still uses the old name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerAddressPosition", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public InvoiceTemplateHeaderAddressPosition? HeaderAddressPosition { get; set; }

        /// <summary>
        /// Visibility flag for the header title. Its caption and position are separate properties,
        /// and this class does not require them to be set together.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerTitleVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HeaderTitleVisibleFlag { get; set; }

        /// <summary>
        /// Under Required.DisallowNull, incoming JSON may omit "headerTitleCaption", but
        /// "headerTitleCaption": null is rejected when reading. On write a null caption is simply
        /// left out, because NullValueHandling.Ignore drops it before any required check. An empty
        /// string is allowed in both directions. For example, HeaderTitleCaption = "" writes
        /// "headerTitleCaption": "", while HeaderTitleCaption = null writes nothing for the key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerTitleCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HeaderTitleCaption { get; set; }

        /// <summary>
        /// Converted to and from its member name like the other position enums. An unknown name in
        /// the input fails the whole read of the template, not just this property.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerTitlePosition", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public InvoiceTemplateHeaderTitlePosition? HeaderTitlePosition { get; set; }

        /// <summary>
        /// Uses the same StringEnumConverter as the positions, so the font is written as a name and
        /// must be read back as a known member name of InvoiceTemplateHeaderTitleFont or as an
        /// integer.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerTitleFont", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public InvoiceTemplateHeaderTitleFont? HeaderTitleFont { get; set; }

        /// <summary>
        /// From here through the header tax ID and ship-to fields, most items come as a tri-state
        /// visibility flag followed by a caption string. The flag follows Required.Default and the
        /// caption follows Required.DisallowNull. The class never checks that they agree, so a
        /// caption may be set while its flag is false or null, and both are serialized
        /// independently.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerTermsVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HeaderTermsVisibleFlag { get; set; }

        /// <summary>
        /// Follows the DisallowNull caption rule. It may be absent or a string when read, but not
        /// an explicit null, and a null is left out on write.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerTermsCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HeaderTermsCaption { get; set; }

        /// <summary>
        /// Tri-state flag, where null means the key was absent or null in the input. Whatever the
        /// caller does with the due-date caption should not assume this flag is true just because a
        /// caption is present.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerDueDateVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HeaderDueDateVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("headerDueDateCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HeaderDueDateCaption { get; set; }

        /// <summary>
        /// Tri-state flag paired with HeaderPoNumberCaption below. The two are independent
        /// properties with no shared validation.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerPoNumberVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HeaderPoNumberVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("headerPoNumberCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HeaderPoNumberCaption { get; set; }

        /// <summary>
        /// Follows the flag rules above. Writing false sends "headerReferenceVisibleFlag": false,
        /// while writing null omits the key, and the receiving side may treat those two
        /// differently.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerReferenceVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HeaderReferenceVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("headerReferenceCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HeaderReferenceCaption { get; set; }

        /// <summary>
        /// Tri-state flag for the account field. Its caption is the DisallowNull string that
        /// follows.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerAccountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HeaderAccountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("headerAccountCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HeaderAccountCaption { get; set; }

        /// <summary>
        /// Flag for the tax ID field. Like the other header flags, it is carried as-is and not
        /// interpreted anywhere in this class.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerTaxIdVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HeaderTaxIdVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("headerTaxIdCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HeaderTaxIdCaption { get; set; }

        /// <summary>
        /// Flag for the ship-to field, paired with HeaderShipToCaption.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerShipToVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HeaderShipToVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("headerShipToCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HeaderShipToCaption { get; set; }

        /// <summary>
        /// Unlike most header flags, this one has no caption property next to it. Only the
        /// visibility state is carried for this field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("headerHoursBasedExtendedAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HeaderHoursBasedExtendedAmountVisibleFlag { get; set; }

        /// <summary>
        /// A caption with no matching visibility flag in the class. It still follows the
        /// DisallowNull rule: it may be omitted, may be an empty string, but may not be an explicit
        /// null when read.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("payableCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PayableCaption { get; set; }

        /// <summary>
        /// Start of the service header group, which repeats the flag-then-caption pattern for
        /// ticket number, company name, summary, contact name, detail description, resolution,
        /// amount and billing method. Each member is read and written on its own, with the same
        /// null rules as the header group.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("serviceHeaderTicketNumberVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceHeaderTicketNumberVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderTicketNumberCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceHeaderTicketNumberCaption { get; set; }

        /// <summary>
        /// Same flag rules. The company-name flag here and ProjectHeaderCompanyNameVisibleFlag
        /// further down are separate JSON keys, so setting one does not affect the other.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("serviceHeaderCompanyNameVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceHeaderCompanyNameVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderCompanyNameCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceHeaderCompanyNameCaption { get; set; }

        /// <summary>
        /// Tri-state flag for the service summary field, paired with the caption below.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("serviceHeaderSummaryVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceHeaderSummaryVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderSummaryCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceHeaderSummaryCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderContactNameVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceHeaderContactNameVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderContactNameCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceHeaderContactNameCaption { get; set; }

        /// <summary>
        /// Flag for the detail description field. Its caption follows the same DisallowNull rule as
        /// the other service captions.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("serviceHeaderDetailDescriptionVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceHeaderDetailDescriptionVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderDetailDescriptionCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceHeaderDetailDescriptionCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderResolutionVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceHeaderResolutionVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderResolutionCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceHeaderResolutionCaption { get; set; }

        /// <summary>
        /// Flag for the service amount field. ServicesAmountVisibleFlag and
        /// ProjectHeaderAmountVisibleFlag are distinct keys with their own values.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("serviceHeaderAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceHeaderAmountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderAmountCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceHeaderAmountCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderBillingMethodVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceHeaderBillingMethodVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderBillingMethodCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceHeaderBillingMethodCaption { get; set; }

        /// <summary>
        /// This flag and the two after it, for open tasks and bundled tickets, have no caption
        /// partners. Each carries only a tri-state visibility value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("serviceHeaderClosedTasksVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceHeaderClosedTasksVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderOpenTasksVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceHeaderOpenTasksVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceHeaderBundledTicketsVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceHeaderBundledTicketsVisibleFlag { get; set; }

        /// <summary>
        /// Start of the project header group. It has the same flag-and-caption layout for project
        /// name, company name, original downpayment, contact name, amount, billing method and
        /// billing type. Every caption uses the DisallowNull rule, so a reader may leave any of
        /// them out but may not send null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("projectHeaderProjectNameVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectHeaderProjectNameVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectHeaderProjectNameCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectHeaderProjectNameCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("projectHeaderCompanyNameVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectHeaderCompanyNameVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectHeaderCompanyNameCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectHeaderCompanyNameCaption { get; set; }

        /// <summary>
        /// The property name and JSON key both use "Downpayment" as written. On write the key is
        /// emitted exactly as given in the attribute. On read, Newtonsoft.Json tries an exact match
        /// first and then a case-insensitive one.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("projectHeaderOriginalDownpaymentVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectHeaderOriginalDownpaymentVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectHeaderOriginalDownpaymentCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectHeaderOriginalDownpaymentCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("projectHeaderContactNameVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectHeaderContactNameVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectHeaderContactNameCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectHeaderContactNameCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("projectHeaderAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectHeaderAmountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectHeaderAmountCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectHeaderAmountCaption { get; set; }

        /// <summary>
        /// Flag for the project billing method field, separate from
        /// ServiceHeaderBillingMethodVisibleFlag even though the captions may hold similar text.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("projectHeaderBillingMethodVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectHeaderBillingMethodVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectHeaderBillingMethodCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectHeaderBillingMethodCaption { get; set; }

        /// <summary>
        /// Flag for the billing type field, with its caption directly after. Neither is tied to the
        /// billing method pair above.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("projectHeaderBillingTypeVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectHeaderBillingTypeVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectHeaderBillingTypeCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectHeaderBillingTypeCaption { get; set; }

        /// <summary>
        /// Start of the invoice totals group for payment amount, credit amount and balance due,
        /// each as a flag plus a caption. The class carries only display settings here; no amounts
        /// are stored or calculated.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("invoicePaymentAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InvoicePaymentAmountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("invoicePaymentAmountCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoicePaymentAmountCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("invoiceCreditAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InvoiceCreditAmountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("invoiceCreditAmountCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceCreditAmountCaption { get; set; }

        /// <summary>
        /// Flag for the balance-due field. It follows the same null and omission rules as the other
        /// tri-state flags.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("invoiceBalanceDueVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InvoiceBalanceDueVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("invoiceBalanceDueCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceBalanceDueCaption { get; set; }

        /// <summary>
        /// Credit section, with a flag and caption for the credit amount and then for the remaining
        /// amount. These keys are separate from the invoice credit pair above, so the two can hold
        /// different values.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("creditCreditAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CreditCreditAmountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("creditCreditAmountCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CreditCreditAmountCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("creditRemainingAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CreditRemainingAmountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("creditRemainingAmountCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CreditRemainingAmountCaption { get; set; }

        /// <summary>
        /// Master flag for the time detail section. The class does not make the many TimeDetail*
        /// flags below depend on it; each is stored and serialized regardless of this value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailVisibleFlag { get; set; }

        /// <summary>
        /// A free-form string, not an enum, so any text is accepted and written back unchanged.
        /// Unlike the position enums, an unexpected value here never fails deserialization. Any
        /// checking of valid field names has to happen where the value is used. It follows the
        /// DisallowNull rule: it may be absent or a string, but not an explicit null when read.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailPrimarySortField", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TimeDetailPrimarySortField { get; set; }

        /// <summary>
        /// Also a plain string rather than an enum with a converter, so no name matching or case
        /// handling is applied. A value such as "asc" or "ascending" is kept exactly as received.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailPrimarySortDirection", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TimeDetailPrimarySortDirection { get; set; }

        /// <summary>
        /// Secondary sort field for time detail, with the same free-form string rules as the
        /// primary one. Nothing stops it from naming the same field as TimeDetailPrimarySortField.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailSecondarySortField", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TimeDetailSecondarySortField { get; set; }

        /// <summary>
        /// Direction paired with the secondary sort field. It is stored and written independently
        /// of whether that field is set.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailSecondarySortDirection", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TimeDetailSecondarySortDirection { get; set; }

        /// <summary>
        /// Tri-state flag for time detail subtotals. The serializer writes true or false as given
        /// and omits null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailSubtotalVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailSubtotalVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailStartEndTimeVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailStartEndTimeVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailHoursVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailHoursVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailMembersVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailMembersVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailBillableVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailBillableVisibleFlag { get; set; }

        /// <summary>
        /// Flag for the extended amount column in time detail. The hours-based and amount-based
        /// variants further down are separate keys.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailExtendedAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailExtendedAmountVisibleFlag { get; set; }

        /// <summary>
        /// The property and its JSON key keep the spelling "Hourse" exactly as written. Renaming
        /// either one without the other changes what key is read and written and drops the value on
        /// a round trip. The unmatched key would then end up in AdditionalProperties instead.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailDollarAmountsOnHourseBasedVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailDollarAmountsOnHourseBasedVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailHourlyRateVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailHourlyRateVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailContactsVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailContactsVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailNotesVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailNotesVisibleFlag { get; set; }

        /// <summary>
        /// The only caption in the time detail run. It follows the DisallowNull rule and is
        /// independent of TimeDetailBillableVisibleFlag above.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailNonBillableCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TimeDetailNonBillableCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailAgreementVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailAgreementVisibleFlag { get; set; }

        /// <summary>
        /// This flag and the next five form two groups of three, hours-based then amount-based,
        /// each for hours, extended amount and hourly rate. All six are plain tri-state flags with
        /// no cross-checks, so any combination of true, false and null can be stored.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailHoursBasedHoursVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailHoursBasedHoursVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailHoursBasedExtAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailHoursBasedExtAmountVisibleFlag { get; set; }

        /// <summary>
        /// Spelled "Hoursbased" with a lowercase b, unlike the neighbouring "HoursBased" keys. The
        /// attribute writes this exact key. On read, Newtonsoft.Json's exact-then-case-insensitive
        /// lookup means input with either casing of the b will land on this property.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailHoursbasedHourlyRateVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailHoursbasedHourlyRateVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailAmountBasedHoursVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailAmountBasedHoursVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailAmountBasedExtAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailAmountBasedExtAmountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailAmountBasedHourlyRateVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailAmountBasedHourlyRateVisibleFlag { get; set; }

        /// <summary>
        /// This flag and the next two are the SR trio for ticket summary, contact and address. The
        /// expense detail section further down has its own set under different keys with "Sr"
        /// casing.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailSRTicketSummaryVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailSRTicketSummaryVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailSRContactVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailSRContactVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailSRAddressVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailSRAddressVisibleFlag { get; set; }

        /// <summary>
        /// Pm phase and summary flags for time detail, each a tri-state value with the usual null
        /// handling.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailPmPhaseVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailPmPhaseVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailPmSummaryVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailPmSummaryVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDetailTicketNumberVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailTicketNumberVisibleFlag { get; set; }

        /// <summary>
        /// Last of the time detail flags. Like the rest, a null value is omitted from output rather
        /// than written as false.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDetailDatesVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeDetailDatesVisibleFlag { get; set; }

        /// <summary>
        /// In the services group, each caption comes before its flag, which reverses the header
        /// groups' order. Declaration order has no effect on how keys are matched when reading;
        /// JSON keys may arrive in any order.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("servicesStaffCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServicesStaffCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("servicesStaffVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServicesStaffVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("servicesAmountCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServicesAmountCaption { get; set; }

        /// <summary>
        /// Services amount flag, paired with ServicesAmountCaption just above and serialized
        /// independently of it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("servicesAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServicesAmountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("servicesHoursCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServicesHoursCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("servicesHoursVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServicesHoursVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("servicesRateCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServicesRateCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("servicesRateVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServicesRateVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("servicesWorkRoleCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServicesWorkRoleCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("servicesWorkRoleVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServicesWorkRoleVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("servicesWorkTypeCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServicesWorkTypeCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("servicesWorkTypeVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServicesWorkTypeVisibleFlag { get; set; }

        /// <summary>
        /// A services total flag with no caption partner.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("servicesTotalVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServicesTotalVisibleFlag { get; set; }

        /// <summary>
        /// Here the flag comes before its caption again, unlike the other services pairs. The
        /// pairing is by name only.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("servicesMemberNameVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServicesMemberNameVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("servicesMemberNameCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServicesMemberNameCaption { get; set; }

        /// <summary>
        /// Two independent currency display flags, for the ID and the symbol. Both may be true,
        /// false or null at once, and the class does not choose between them.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("currencyIdVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CurrencyIdVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("currencySymbolVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CurrencySymbolVisibleFlag { get; set; }

        /// <summary>
        /// Tri-state flag carried with the rest of the template. Its meaning is not used anywhere
        /// in this class.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("portalFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PortalFlag { get; set; }

        /// <summary>
        /// This flag and the next two, for expenses and other charges, record a collapsed state per
        /// section. They are independent of the per-column visibility flags in those sections.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("servicesCollapsedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServicesCollapsedFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expensesCollapsedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpensesCollapsedFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("otherChargesCollapsedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OtherChargesCollapsedFlag { get; set; }

        /// <summary>
        /// Captions for the expenses section come before their flags as a block of three. They pair
        /// with the type, staff and amount flags that follow by name only.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expensesTypeCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpensesTypeCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("expensesStaffCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpensesStaffCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("expensesAmountCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpensesAmountCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("expensesTypeVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpensesTypeVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expensesStaffVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpensesStaffVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expensesAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpensesAmountVisibleFlag { get; set; }

        /// <summary>
        /// Expenses total flag, with no caption partner.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expensesTotalVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpensesTotalVisibleFlag { get; set; }

        /// <summary>
        /// Start of the expense detail settings, which mirror much of the time detail section under
        /// ExpenseDetail* keys. The two sections share no properties, so changing a time detail
        /// flag never changes its expense detail counterpart.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expenseDetailSubtotalVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailSubtotalVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expenseDetailMembersVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailMembersVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expenseDetailContactsVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailContactsVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expenseDetailBillableVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailBillableVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expenseDetailExtAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailExtAmountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expenseDetailNotesVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailNotesVisibleFlag { get; set; }

        /// <summary>
        /// Free-form sort field string for expense detail, with the same unchecked string behaviour
        /// as TimeDetailPrimarySortField but stored separately.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expenseDetailPrimarySortField", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpenseDetailPrimarySortField { get; set; }

        /// <summary>
        /// Expense detail primary sort direction, a plain string kept exactly as received.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expenseDetailPrimarySortDirection", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpenseDetailPrimarySortDirection { get; set; }

        [Newtonsoft.Json.JsonProperty("expenseDetailSecondarySortField", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpenseDetailSecondarySortField { get; set; }

        /// <summary>
        /// Secondary sort direction for expense detail, following the DisallowNull rule like the
        /// other sort strings.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expenseDetailSecondarySortDirection", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpenseDetailSecondarySortDirection { get; set; }

        /// <summary>
        /// The key is spelled "Nonbillable" with a lowercase b, while the time detail caption uses
        /// "NonBillable". Each attribute's exact key is what gets written.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expenseDetailNonbillableCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExpenseDetailNonbillableCaption { get; set; }

        /// <summary>
        /// Master flag for the expense detail section. As with time detail, the other
        /// ExpenseDetail* flags are stored and written whatever this holds.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expenseDetailVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expenseDetailAgreementVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailAgreementVisibleFlag { get; set; }

        /// <summary>
        /// A flag for the agreement extended amount in expense detail, separate from
        /// ExpenseDetailAgreementVisibleFlag above. The two can disagree.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expenseDetailAgreementExtAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailAgreementExtAmountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expenseDetailTicketNumberVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailTicketNumberVisibleFlag { get; set; }

        /// <summary>
        /// The "Sr" trio for expense detail, covering ticket summary, contact and address. These
        /// keys are distinct from the time detail "SR" keys.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expenseDetailSrTicketSummaryVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailSrTicketSummaryVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expenseDetailSrContactVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailSrContactVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expenseDetailSrAddressVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailSrAddressVisibleFlag { get; set; }

        /// <summary>
        /// Pm phase and summary flags for expense detail, independent of the time detail Pm flags.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expenseDetailPmPhaseVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailPmPhaseVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("expenseDetailPmSummaryVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseDetailPmSummaryVisibleFlag { get; set; }

        /// <summary>
        /// Other charges section, with caption and flag pairs for amount, description, price and
        /// quantity, plus flags for item ID, serial number and total.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("otherChargesAmountCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OtherChargesAmountCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("otherChargesAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OtherChargesAmountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("otherChargesDescriptionCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OtherChargesDescriptionCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("otherChargesDescriptionVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OtherChargesDescriptionVisibleFlag { get; set; }

        /// <summary>
        /// A tri-state bool without the "Flag" suffix. It is still read and written with the same
        /// Required.Default and NullValueHandling.Ignore rules as the visibility flags.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("otherChargesDisplaySixDecimals", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OtherChargesDisplaySixDecimals { get; set; }

        [Newtonsoft.Json.JsonProperty("otherChargesItemIdVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OtherChargesItemIdVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("otherChargesPriceCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OtherChargesPriceCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("otherChargesPriceVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OtherChargesPriceVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("otherChargesQuantityCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OtherChargesQuantityCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("otherChargesQuantityVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OtherChargesQuantityVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("otherChargesSerialNumberVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OtherChargesSerialNumberVisibleFlag { get; set; }

        /// <summary>
        /// Other charges total flag, with no caption partner.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("otherChargesTotalVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OtherChargesTotalVisibleFlag { get; set; }

        /// <summary>
        /// Adjustment section, with flag and caption pairs for description, quantity, amount and
        /// price, plus flags for AgrType and total, each serialized on its own.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("adjustmentDescriptionVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AdjustmentDescriptionVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("adjustmentDescriptionCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AdjustmentDescriptionCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("adjustmentQuantityVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AdjustmentQuantityVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("adjustmentQuantityCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AdjustmentQuantityCaption { get; set; }

        [Newtonsoft.Json.JsonProperty("adjustmentAmountVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AdjustmentAmountVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("adjustmentAmountCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AdjustmentAmountCaption { get; set; }

        /// <summary>
        /// Named AgrType as it stands. It has no caption partner and follows the usual tri-state
        /// flag rules.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("adjustmentAgrTypeVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AdjustmentAgrTypeVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("adjustmentTotalVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AdjustmentTotalVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("adjustmentPriceVisibleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AdjustmentPriceVisibleFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("adjustmentPriceCaption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AdjustmentPriceCaption { get; set; }

        /// <summary>
        /// Unlike AdditionalProperties, this dictionary is never created for the caller. If the
        /// "_info" key is absent from the input, _info stays null, so code that reads it must check
        /// for null first. DisallowNull rejects an explicit "_info": null on read, and a null value
        /// is simply omitted on write. The setter stores whatever dictionary it is given, so that
        /// instance is shared with the caller that supplied it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        /// <summary>
        /// A string identifier with the DisallowNull rule. It may be missing from input, is never
        /// accepted as an explicit null, and is left out of output when null. Nothing in the class
        /// ties its value to Id.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("connectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        /// <summary>
        /// JsonExtensionData makes this the catch-all for the object. During deserialization, every
        /// JSON key that matches no property above is added here, keyed by its name. During
        /// serialization, the entries are written back out as extra keys of the same JSON object.
        /// For example, input carrying an unknown "foo": 1 keeps "foo" here and writes it again on
        /// output.
        /// </summary>
        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // The getter allocates an empty Dictionary the first time it runs and stores it in the
            // field, so it never returns null. Later reads return that same instance. For example,
            // new InvoiceTemplate().AdditionalProperties.Count is 0, and after that call the field
            // holds the dictionary. Adding to the returned dictionary changes what the next
            // serialization writes.
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            // The setter stores the given reference as-is, including null. Assigning null clears
            // the extra keys, because the next get replaces the null with a fresh empty
            // dictionary. Assigning the same dictionary to two templates makes them share one
            // instance, so a change made through one is seen by both.
            set { _additionalProperties = value; }
        }
    }

    #pragma warning restore 1591
}
#pragma warning restore 1591
