/*
 * Sends Exchange Online contact, mailbox feature, contact mail flow and retention policy tag
 * settings through a remote runspace. Methods that talk to the service directly create a runspace
 * executor from the caller's credentials, build an EoRunspaceCommand whose parameters are chosen
 * by property selectors on a model type, execute it, and dispose the executor when the method's
 * scope ends. The contact mail flow methods pass the Contact recipient type to shared recipient
 * helpers. No state is kept between calls; credentials travel with each call.
 */
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
    {
        #region Contact

        public void SetContact(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineContact contact)
        {
            // Both commands below share this one executor, so the Set-MailContact call runs before
            // Set-Contact within the same runspace.
            using var rs = GetRunspaceExecutor(credentials);

            var cmd = new EoRunspaceCommand<ExchangeOnlineContact>("Set-MailContact")
                .AddIdentity(identity)
                .AddParameter(x => x.HiddenFromAddressLists, contact.HiddenFromAddressLists)
                .AddParameter(x => x.UseMapiRichTextFormat, (int)contact.UseMapiRichTextFormat);

            rs.Execute(cmd);

            // Set-Contact carries the address book and personal fields, while the command above
            // carried only the mail-specific ones.
            var cmdSetContact = new EoRunspaceCommand<ExchangeOnlineContact>("Set-Contact")
                .AddIdentity(identity)
                .AddParameter(x => x.DisplayName, contact.DisplayName)
                .AddParameter(x => x.FirstName, contact.FirstName)
                .AddParameter(x => x.Initials, contact.Initials)
                .AddParameter(x => x.LastName, contact.LastName)
                .AddParameter(x => x.StreetAddress, contact.StreetAddress)
                .AddParameter(x => x.City, contact.City)
                .AddParameter(x => x.StateOrProvince, contact.StateOrProvince)
                .AddParameter(x => x.PostalCode, contact.PostalCode)
                .AddParameter(x => x.CountryOrRegion, string.IsNullOrEmpty(contact.CountryOrRegion) ? null : contact.CountryOrRegion)
                .AddParameter(x => x.Title, contact.Title)
                .AddParameter(x => x.Company, contact.Company)
                .AddParameter(x => x.Department, contact.Department)
                .AddParameter(x => x.Office, contact.Office)
                .AddParameter(x => x.Phone, contact.Phone)
                .AddParameter(x => x.Fax, contact.Fax)
                .AddParameter(x => x.HomePhone, contact.HomePhone)
                .AddParameter(x => x.MobilePhone, contact.MobilePhone)
                .AddParameter(x => x.Pager, contact.Pager)
                .AddParameter(x => x.WebPage, contact.WebPage)
                .AddParameter(x => x.Notes, contact.Notes)
                .AddParameter(x => x.Manager, contact.Manager?.Id);

            rs.Execute(cmdSetContact);
        }

        #endregion

        #region Mailbox features

        public void SetMailboxMessageCopyForSentAsEnabled(ExchangeOnlineCredentials credentials,
            string identity, bool messageCopyForSentAsEnabled)
        {
            using var rs = GetRunspaceExecutor(credentials);

            // Only the one flag is added, so this Set-Mailbox call carries just the identity and
            // MessageCopyForSentAsEnabled.
            var cmd = new EoRunspaceCommand<ExchangeOnlineMailoboxFeatures>("Set-Mailbox")
                .AddIdentity(identity)
                .AddParameter(x => x.MessageCopyForSentAsEnabled, messageCopyForSentAsEnabled);

            rs.Execute(cmd);
        }

        public void SetMailboxMessageCopyForSendOnBehalfEnabled(ExchangeOnlineCredentials credentials,
            string identity, bool messageCopyForSendOnBehalfEnabled)
        {
            using var rs = GetRunspaceExecutor(credentials);

            // Same shape as the Sent As setter above, but it sets
            // MessageCopyForSendOnBehalfEnabled.
            var cmd = new EoRunspaceCommand<ExchangeOnlineMailoboxFeatures>("Set-Mailbox")
                .AddIdentity(identity)
                .AddParameter(x => x.MessageCopyForSendOnBehalfEnabled, messageCopyForSendOnBehalfEnabled);

            rs.Execute(cmd);
        }

        #endregion

        #region Contact mail flow settings

        public ExchangeOnlineContactMailFlow GetContactMailFlow(ExchangeOnlineCredentials credentials, string identity)
        {
            // The generic type picks the result model and Contact picks the recipient kind for the
            // shared helper.
            return GetRecipientMailFlow<ExchangeOnlineContactMailFlow>(credentials, identity,
                ExchangeOnlineRecipientType.Contact);
        }

        public void SetContactMailFlow(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineContactMailFlow contactFlow)
        {
            // The matching setter passes the same Contact recipient type so reads and writes go
            // through one shared path.
            SetRecipientMailFlow(credentials, identity, ExchangeOnlineRecipientType.Contact, contactFlow);
        }

        #endregion

        #region Retention Policy Tags

        public List<ExchangeOnlineRetentionPolicyTag> GetRetentionPolicyTags(ExchangeOnlineCredentials credentials)
        {
            using var rs = GetRunspaceExecutor(credentials);
            var cmd = new EoRunspaceCommand("Get-RetentionPolicyTag");
            // ToList materializes the results while the executor is still open, because it is
            // disposed when the method returns.
            return rs.Execute<ExchangeOnlineRetentionPolicyTag>(cmd).ToList();
        }

        public ExchangeOnlineRetentionPolicyTag GetRetentionPolicyTag(ExchangeOnlineCredentials credentials, string identity)
        {
            using var rs = GetRunspaceExecutor(credentials);
            var cmd = new EoRunspaceCommand("Get-RetentionPolicyTag").AddIdentity(identity);
            // First throws InvalidOperationException when no tag matches the identity, and if
            // several come back, only the first is returned.
            return rs.Execute<ExchangeOnlineRetentionPolicyTag>(cmd).First();
        }

        public ResultObject CreateRetentionPolicyTag(ExchangeOnlineCredentials credentials, ExchangeOnlineRetentionPolicyTag tag)
        {
            using var rs = GetRunspaceExecutor(credentials);

            // The result starts as a success and is passed to Execute with the command, so
            // whatever Execute records there is what the caller gets back.
            var resultObject = new ResultObject { IsSuccess = true };

            // -1 is mapped to 1 and also turns retention off in the last parameter. For example,
            // -1 sends 1 with RetentionEnabled false, and 30 sends 30 with RetentionEnabled true.
            var ageLimitForRetention = tag.AgeLimitForRetention == -1 ? 1 : tag.AgeLimitForRetention;

            var cmd = new EoRunspaceCommand<ExchangeOnlineRetentionPolicyTag>("New-RetentionPolicyTag")
                .AddParameter(x => x.Name, tag.Name)

                .AddParameter(x => x.Type, Enum.GetName(typeof(ExchangeRetentionPolicyTagType), tag.Type))

                .AddParameter(x => x.AgeLimitForRetention, ageLimitForRetention)

                .AddParameter(x => x.RetentionAction, Enum.GetName(typeof(ExchangeRetentionPolicyTagAction), tag.RetentionAction))

                .AddParameter(x => x.RetentionEnabled, tag.AgeLimitForRetention != -1);

            rs.Execute(cmd, resultObject);
            return resultObject;
        }
        #endregion
    }
}
