/*
 * Converts Exchange Online objects from the provider layer into the portal's UI and edit models
 * and back, as static methods of the shared WebMapper class, several of them taking the source as
 * an extension receiver. Every method starts by returning null for a null source, and the
 * NotNullIfNotNull return marker lets callers treat a non-null input as giving a non-null result.
 * Most methods copy properties one to one, renaming where the two sides differ, and hand
 * collections, nested accounts and enums to helper converters of the class. Two public methods
 * wrap a private Core mapper and then fill fields that need logic, each through a lambda passed to
 * Safe. The journaling edit model is shared by the rule, contact and outbound connector mappings,
 * so each direction fills only the fields its source carries.
 */
#pragma warning disable
using Microsoft.AspNetCore.Mvc.Rendering;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.StorageSpace;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Builds the portal contact model from a provider contact. Several properties change name
        /// on the way: Initials becomes MiddleInitials, Title becomes JobTitle, Phone becomes
        /// BusinessPhone, StateOrProvince becomes State, PostalCode becomes ZipCode and
        /// CountryOrRegion becomes Country. ToExchangeOnlineContact below reverses each of these
        /// pairs, so a field renamed here has to be renamed there too, or a round trip will drop
        /// it.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOContact ToEOContact(this global::TalleRex.Providers.Base.ExchangeOnlineServices.Contacts.ExchangeOnlineContact? source)
        {
            // A null contact yields null rather than an empty model, which is what the
            // NotNullIfNotNull marker above promises to callers.
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOContact()
            {
                // The rich text flag is not copied as is but converted by ToMapiRichTextFormat,
                // and the manager is turned into a portal account by ToEOAccount, so how a null or
                // unusual value comes out here depends on those helpers.
                MapiRichTextFormat = ToMapiRichTextFormat(source.UseMapiRichTextFormat),
                HideAddressBook = source.HiddenFromAddressLists,
                FirstName = source.FirstName,
                MiddleInitials = source.Initials,
                LastName = source.LastName,
                Notes = source.Notes,
                JobTitle = source.Title,
                Company = source.Company,
                Department = source.Department,
                Office = source.Office,
                Manager = ToEOAccount(source.Manager),
                BusinessPhone = source.Phone,
                Fax = source.Fax,
                HomePhone = source.HomePhone,
                MobilePhone = source.MobilePhone,
                Pager = source.Pager,
                WebPage = source.WebPage,
                StreetAddress = source.StreetAddress,
                City = source.City,
                State = source.StateOrProvince,
                ZipCode = source.PostalCode,
                Country = source.CountryOrRegion,
            };
            // These recipient-level properties are assigned after construction instead of in the
            // initializer; it is the same object either way, with the identity, address and
            // recipient type values added before it is returned.
            target.Id = source.Id;
            target.DisplayName = source.DisplayName;
            target.PrimaryEmailAddress = source.PrimaryEmailAddress;
            target.WindowsEmailAddress = source.WindowsEmailAddress;
            // Type and TypeDetails are translated by dedicated converters rather than cast, unlike
            // the retention tag enums further down, which are cast directly.
            target.Type = ToEORecipientType(source.Type);
            target.TypeDetails = ToEORecipientTypeDetails(source.TypeDetails);
            // The address collection and the selector group type are passed to AsAutoMapper603 and
            // AsAutoMapper254, while PublicFolderPermission is assigned directly.
            target.EmailAddresses = AsAutoMapper603(source.EmailAddresses);
            target.PublicFolderPermission = source.PublicFolderPermission;
            target.SelectorGroupType = AsAutoMapper254(source.SelectorGroupType);
            return target;
        }

        /// <summary>
        /// Reverse of ToEOContact: turns the portal contact back into the provider contact, mapping
        /// MapiRichTextFormat through ToUseMapiRichTextFormats, HideAddressBook to
        /// HiddenFromAddressLists and the manager account through ToExchangeOnlineAccount. The
        /// renamed address, job and phone fields are the mirror image of the pairs in the forward
        /// method.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Providers.Base.ExchangeOnlineServices.Contacts.ExchangeOnlineContact ToExchangeOnlineContact(this global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOContact? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Providers.Base.ExchangeOnlineServices.Contacts.ExchangeOnlineContact()
            {
                UseMapiRichTextFormat = ToUseMapiRichTextFormats(source.MapiRichTextFormat),
                HiddenFromAddressLists = source.HideAddressBook,
                FirstName = source.FirstName,
                Initials = source.MiddleInitials,
                LastName = source.LastName,
                StreetAddress = source.StreetAddress,
                City = source.City,
                StateOrProvince = source.State,
                PostalCode = source.ZipCode,
                CountryOrRegion = source.Country,
                Title = source.JobTitle,
                Company = source.Company,
                Department = source.Department,
                Office = source.Office,
                Manager = ToExchangeOnlineAccount(source.Manager),
                Phone = source.BusinessPhone,
                Fax = source.Fax,
                HomePhone = source.HomePhone,
                MobilePhone = source.MobilePhone,
                Pager = source.Pager,
                WebPage = source.WebPage,
                Notes = source.Notes,
            };
            target.Id = source.Id;
            target.DisplayName = source.DisplayName;
            target.PrimaryEmailAddress = source.PrimaryEmailAddress;
            target.WindowsEmailAddress = source.WindowsEmailAddress;
            target.Type = ToExchangeOnlineRecipientType(source.Type);
            target.TypeDetails = ToExchangeOnlineRecipientTypeDetails(source.TypeDetails);
            // Collections and the selector group type use different helpers in this direction,
            // AsAutoMapper421 and ToExchangeOnlineAccountSelectorGroupType, so changing one
            // direction's conversion does not change the other.
            target.EmailAddresses = AsAutoMapper421(source.EmailAddresses);
            target.PublicFolderPermission = source.PublicFolderPermission;
            target.SelectorGroupType = ToExchangeOnlineAccountSelectorGroupType(source.SelectorGroupType);
            return target;
        }

        /// <summary>
        /// Produces the UI view of a retention policy: the identifier and name are copied, and the
        /// tag list is converted by AsAutoMapper618.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy.ExchangeOnlineRetentionPolicyUi ToExchangeOnlineRetentionPolicyUi(this global::TalleRex.Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicy? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy.ExchangeOnlineRetentionPolicyUi()
            {
                Id = source.Id,
                Name = source.Name,
                Tags = AsAutoMapper618(source.Tags),
            };
            return target;
        }

        /// <summary>
        /// Reverse of the method above, turning a UI policy back into the provider policy. Unlike
        /// that method, this one is not an extension method and is called as
        /// WebMapper.ToExchangeOnlineRetentionPolicy(ui). Tags pass through AsAutoMapper44.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicy ToExchangeOnlineRetentionPolicy(global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy.ExchangeOnlineRetentionPolicyUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicy()
            {
                Id = source.Id,
                Name = source.Name,
                Tags = AsAutoMapper44(source.Tags),
            };
            return target;
        }

        /// <summary>
        /// Reduces a provider retention tag to the identifier and name shown in lists. Type, age
        /// limit, action and enabled flag are left out; the edit mapping further down carries
        /// those.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag.ExchangeOnlineRetentionPolicyTagUi ToExchangeOnlineRetentionPolicyTagUi(global::TalleRex.Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicyTag? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag.ExchangeOnlineRetentionPolicyTagUi()
            {
                Id = source.Id,
                Name = source.Name
            };
            return target;
        }

        /// <summary>
        /// Builds a provider tag from the list model with only Id and Name set, so every other tag
        /// property keeps the default of a new ExchangeOnlineRetentionPolicyTag. It shares its name
        /// with the extension overload that takes the edit model, and the argument type decides
        /// which one runs.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicyTag ToExchangeOnlineRetentionPolicyTag(global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag.ExchangeOnlineRetentionPolicyTagUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicyTag()
            {
                Id = source.Id,
                Name = source.Name
            };
            return target;
        }

        /// <summary>
        /// Copies a journaling rule's name and journal address into the list model. Both are plain
        /// assignments, so a null address stays null.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleUI ToExchangeOnlineJournalingRuleUI(global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineJournalingRule? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleUI()
            {
                Name = source.Name,
                JournalEmailAddress = source.JournalEmailAddress,
            };
            return target;
        }

        /// <summary>
        /// Builds a provider journaling rule from the list model with the same two fields. This
        /// overload and the one taking the edit model share a name and are told apart by parameter
        /// type.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineJournalingRule ToExchangeOnlineJournalingRule(global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleUI? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineJournalingRule()
            {
                Name = source.Name,
                JournalEmailAddress = source.JournalEmailAddress
            };
            return target;
        }

        /// <summary>
        /// Fills the shared journaling edit model from a rule using only the name. The journal
        /// address is not carried, so a rule rebuilt from this edit model by the overload below has
        /// only its name.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleEditUi ToExchangeOnlineJournalingRuleEditUi(global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineJournalingRule? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleEditUi()
            {
                Name = source.Name,
            };
            return target;
        }

        /// <summary>
        /// Turns the edit model into a provider journaling rule, again setting just Name. Identity,
        /// SmartHosts and any other edit fields are ignored here.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineJournalingRule ToExchangeOnlineJournalingRule(global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleEditUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineJournalingRule()
            {
                Name = source.Name
            };
            return target;
        }

        /// <summary>
        /// Fills the same edit model from a journaling contact, taking only its name; identity and
        /// smart hosts remain unset.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleEditUi ToExchangeOnlineJournalingRuleEditUi(global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineJournalingRuleContact? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleEditUi()
            {
                Name = source.Name,
            };
            return target;
        }

        /// <summary>
        /// Extension form that builds a journaling contact from the edit model, copying the name
        /// alone, so it can be written as edit.ToExchangeOnlineJournalingRuleContact().
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineJournalingRuleContact ToExchangeOnlineJournalingRuleContact(this global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleEditUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineJournalingRuleContact()
            {
                Name = source.Name
            };
            return target;
        }

        /// <summary>
        /// Private first stage of the outbound connector mapping: copies Identity and Name and
        /// converts the smart host list with AsAutoMapper694. TlsAuthEnabled is not set here; the
        /// public wrapper below adds it.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        private static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleEditUi ToExchangeOnlineJournalingRuleEditUiCore(global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineOutboundConnector? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleEditUi()
            {
                Identity = source.Identity,
                Name = source.Name,
                SmartHosts = AsAutoMapper694(source.SmartHosts),
            };
            return target;
        }

        /// <summary>
        /// Public entry for mapping an outbound connector to the edit model. It checks for null
        /// itself, so the Core call below receives a non-null connector and returns a non-null
        /// model, which is why TlsAuthEnabled can be assigned on it without another check.
        /// </summary>
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleEditUi? ToExchangeOnlineJournalingRuleEditUi(global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineOutboundConnector? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = ToExchangeOnlineJournalingRuleEditUiCore(source);
            // TLS is reported as enabled when TlsSettings holds any non-whitespace text: null,
            // empty or a value of three spaces gives false, and any other text gives true. The
            // test runs inside a lambda handed to Safe, so the value stored is what Safe returns
            // for it.
            target.TlsAuthEnabled = Safe(() => !string.IsNullOrWhiteSpace(source.TlsSettings));
            return target;
        }

        /// <summary>
        /// Turns the edit model back into an outbound connector with Identity, Name and SmartHosts,
        /// the last through AsAutoMapper717. TlsAuthEnabled is not read here, so this method does
        /// not derive the connector's TLS settings from the edit model.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineOutboundConnector ToExchangeOnlineOutboundConnector(global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.ExchangeOnlineJournalingRuleEditUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineOutboundConnector()
            {
                Identity = source.Identity,
                Name = source.Name,
                SmartHosts = AsAutoMapper717(source.SmartHosts),
            };
            return target;
        }

        /// <summary>
        /// Extension that builds the full retention tag edit model, carrying the type, age limit,
        /// action and enabled flag in addition to Id and Name.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag.ExchangeOnlineRetentionPolicyTagEdit ToExchangeOnlineRetentionPolicyTagEdit(this global::TalleRex.Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicyTag? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag.ExchangeOnlineRetentionPolicyTagEdit()
            {
                Id = source.Id,
                Name = source.Name,
                Type = (global::TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy.ExchangeRetentionPolicyTagType?)(source.Type),
                AgeLimitForRetention = source.AgeLimitForRetention,
                RetentionAction = (global::TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy.ExchangeRetentionPolicyTagAction?)(source.RetentionAction),
                RetentionEnabled = source.RetentionEnabled,
            };
            return target;
        }

        /// <summary>
        /// Reverse extension from the edit model to the provider tag. Unlike the forward direction,
        /// Type and RetentionAction go through AsAutoMapper89 and AsAutoMapper88 instead of a cast,
        /// while the age limit and enabled flag are assigned as they are.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicyTag ToExchangeOnlineRetentionPolicyTag(this global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag.ExchangeOnlineRetentionPolicyTagEdit? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicyTag()
            {
                Id = source.Id,
                Name = source.Name,
                Type = AsAutoMapper89(source.Type),
                AgeLimitForRetention = source.AgeLimitForRetention,
                RetentionAction = AsAutoMapper88(source.RetentionAction),
                RetentionEnabled = source.RetentionEnabled,
            };
            return target;
        }

        /// <summary>
        /// Private first stage for a mailbox storage row: copies the mailbox name and maps
        /// ItemsCount to TotalItems. Dates and sizes need conversion and are set by the public
        /// wrapper below.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        private static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.StorageSpace.EOMailboxStorageUsageBreakdownItemUi? ToEOMailboxStorageUsageBreakdownItemUiCore(global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxStorageUsageDetailedExtended? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.StorageSpace.EOMailboxStorageUsageBreakdownItemUi()
            {
                MailboxName = source.MailboxName,
                TotalItems = source.ItemsCount,
            };
            return target;
        }

        /// <summary>
        /// Builds one row of the mailbox storage breakdown. After the null check it calls the Core
        /// mapper, then sets each converted value through its own lambda passed to Safe, so the
        /// five fields are computed separately from one another.
        /// </summary>
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.StorageSpace.EOMailboxStorageUsageBreakdownItemUi? ToEOMailboxStorageUsageBreakdownItemUi(global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxStorageUsageDetailedExtended? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = ToEOMailboxStorageUsageBreakdownItemUiCore(source);
            target.LastLogoffTime = Safe(() =>
            {
                // A missing logoff time becomes an empty string rather than null. A present one is
                // formatted with the invariant culture, so the text does not change with the
                // server's regional settings.
                if (!source.LastLogoffTime.HasValue) return string.Empty;
                return source.LastLogoffTime.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            });
            // Logon time follows the same rule as logoff time: empty when absent,
            // invariant-culture text when present.
            target.LastLogonTime = Safe(() =>
            {
                if (!source.LastLogonTime.HasValue) return string.Empty;
                return source.LastLogonTime.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            });
            // A size of -1 bytes is treated as a marker and shown as 0 MB, and any other byte
            // count is converted by FileUtils.BytesToMb. For example, a TotalSizeInBytes of -1
            // gives a TotalSizeInMb of 0, while every other value, including 0, goes through the
            // conversion.
            target.TotalSizeInMb = Safe(() => source.TotalSizeInBytes == -1L ? 0 : TalleRex.Base.Utilities.FileUtils.BytesToMb(source.TotalSizeInBytes));
            // Archive size uses the same -1 check and conversion, so a mailbox whose archive size
            // is reported as -1 shows 0 MB of archive.
            target.TotalArchivingInMb = Safe(() => source.ArchiveSizeInBytes == -1L ? 0 : TalleRex.Base.Utilities.FileUtils.BytesToMb(source.ArchiveSizeInBytes));
            // Litigation size follows the same rule. Each of the three size fields is checked on
            // its own, so a -1 in one does not affect the others.
            target.TotalLitigationInMb = Safe(() => source.LitigationSizeInBytes == -1L ? 0 : TalleRex.Base.Utilities.FileUtils.BytesToMb(source.LitigationSizeInBytes));
            return target;
        }

        /// <summary>
        /// Copies a dynamic distribution group into its UI model field for field: identifiers,
        /// display values, the included recipient setting, owner, address list visibility and every
        /// conditional filter.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNullAttribute("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups.ExchangeOnlineDynamicDistributionGroupUi ToExchangeOnlineDynamicDistributionGroupUi(global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDynamicDistributionGroup? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups.ExchangeOnlineDynamicDistributionGroupUi()
            {
                Id = source.Id,
                Identity = source.Identity,
                Name = source.Name,
                DisplayName = source.DisplayName,
                Alias = source.Alias,
                PrimaryEmailAddress = source.PrimaryEmailAddress,
                Notes = source.Notes,
                IncludedRecipients = source.IncludedRecipients,
                ManagedBy = source.ManagedBy,
                HiddenFromAddressListsEnabled = source.HiddenFromAddressListsEnabled,
                ConditionalStateOrProvince = source.ConditionalStateOrProvince,
                ConditionalCompany = source.ConditionalCompany,
                ConditionalDepartment = source.ConditionalDepartment,
                ConditionalCustomAttribute1 = source.ConditionalCustomAttribute1,
                ConditionalCustomAttribute2 = source.ConditionalCustomAttribute2,
                ConditionalCustomAttribute3 = source.ConditionalCustomAttribute3,
                ConditionalCustomAttribute4 = source.ConditionalCustomAttribute4,
                ConditionalCustomAttribute5 = source.ConditionalCustomAttribute5,
                ConditionalCustomAttribute6 = source.ConditionalCustomAttribute6,
                ConditionalCustomAttribute7 = source.ConditionalCustomAttribute7,
                ConditionalCustomAttribute8 = source.ConditionalCustomAttribute8,
                ConditionalCustomAttribute9 = source.ConditionalCustomAttribute9,
                ConditionalCustomAttribute10 = source.ConditionalCustomAttribute10,
                ConditionalCustomAttribute11 = source.ConditionalCustomAttribute11,
                ConditionalCustomAttribute12 = source.ConditionalCustomAttribute12,
                ConditionalCustomAttribute13 = source.ConditionalCustomAttribute13,
                ConditionalCustomAttribute14 = source.ConditionalCustomAttribute14,
                ConditionalCustomAttribute15 = source.ConditionalCustomAttribute15,
            };
            return target;
        }
    }
}
