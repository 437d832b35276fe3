using System;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Base.BaseProxy.Helpers;
using System.Collections.ObjectModel;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// Gets the distribution groups.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <returns></returns>
        public ExchangeOnlineDistributionGroupTableItem[] GetExchangeOnlineDistributionGroups(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials)
        {
            // The credentials object is posted as the whole body here, not wrapped in an anonymous
            // object as the other calls do. The endpoint therefore receives the credential fields
            // at the top level of the request. RunSync blocks the calling thread until the POST
            // completes, which is what gives this method its synchronous signature.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<ExchangeOnlineDistributionGroupTableItem[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineDistributionGroups"), credentials));

            // A failed result is turned into an exception before Data is read. Callers therefore
            // never see the default value that a failed response would carry; they get the
            // server's error instead.
            if (result.IsSuccess is false)
                throw result.GetException();

            // Data is returned only on success. Its contents are whatever the server sent back for
            // this call.
            return result.Data;
        }

        /// <summary>
        /// Gets the distribution groups asynchronous.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ExchangeOnlineDistributionGroupTableItem[]> GetExchangeOnlineDistributionGroupsAsync(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials)
        {
            // This must post to the same URI with the same body as the blocking version above. The
            // two methods are expected to behave alike, so a change to one has to be copied to the
            // other.
            var result = await this.SendPostRequestAsync<ExchangeOnlineDistributionGroupTableItem[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineDistributionGroups"), credentials);

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Determines whether [is distribution group with email address exists] [the specified credentials].
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="emailAddress">The email address.</param>
        /// <returns></returns>
        public bool DistributionGroupWithEmailAddressExists(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string emailAddress)
        {
            // The body carries two fields, credentials and emailAddress. Renaming either property
            // changes the field name the server sees.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DistributionGroupWithEmailAddressExists"),
                new { credentials = credentials, emailAddress = emailAddress }));

            // A false Data value means the server answered that no group has this address. A
            // failed request does not come back as false; it is raised here as an exception, so
            // callers can tell the two cases apart.
            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Determines whether [is distribution group with email address exists asynchronous] [the specified credentials].
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="emailAddress">The email address.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<bool> DistributionGroupWithEmailAddressExistsAsync(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string emailAddress)
        {
            // This keeps the same field names as the blocking overload so that both send an
            // identical request.
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DistributionGroupWithEmailAddressExists"),
                new { credentials = credentials, emailAddress = emailAddress });

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Gets the distribution groups.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="memberPrimaryEmailAddress">The member primary email address.</param>
        /// <returns></returns>
        public Collection<ExchangeOnlineDistributionGroupTableItem> GetExchangeOnlineDistributionGroupsByMember(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string memberPrimaryEmailAddress)
        {
            // The member address is sent as memberPrimaryEmailAddress alongside credentials. The
            // result is read into a Collection rather than the array that the full listing uses.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<Collection<ExchangeOnlineDistributionGroupTableItem>, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineDistributionGroupsByMember"),
                new { credentials = credentials, memberPrimaryEmailAddress = memberPrimaryEmailAddress }));

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Gets the distribution groups asynchronous.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="memberPrimaryEmailAddress">The member primary email address.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<Collection<ExchangeOnlineDistributionGroupTableItem>> GetExchangeOnlineDistributionGroupsByMemberAsync(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string memberPrimaryEmailAddress)
        {
            // This body must stay identical to the blocking by-member request above.
            var result = await this.SendPostRequestAsync<Collection<ExchangeOnlineDistributionGroupTableItem>, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineDistributionGroupsByMember"),
                new { credentials = credentials, memberPrimaryEmailAddress = memberPrimaryEmailAddress });

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        // MAILBOX MEMBER OF

        /// <summary>
        /// Gets the member of list.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="mailboxName">Name of the mailbox.</param>
        /// <returns></returns>
        public ExchangeOnlineMailboxMemberOf GetMailboxMemberOf(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string mailboxName)
        {
            // The property names of the anonymous object become the field names of the posted body,
            // which the server binds to the action's parameters by name (credentials, mailboxName).
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<ExchangeOnlineMailboxMemberOf, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxMemberOf"),
                new { credentials = credentials, mailboxName = mailboxName }));

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Gets the member of list asynchronous.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="mailboxName">Name of the mailbox.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ExchangeOnlineMailboxMemberOf> GetMailboxMemberOfAsync(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string mailboxName)
        {
            // This uses the same credentials field name as GetMailboxMemberOf. The
            // async and blocking forms of each call must not drift apart.
            var result = await this.SendPostRequestAsync<ExchangeOnlineMailboxMemberOf, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxMemberOf"),
                new { credentials = credentials, mailboxName = mailboxName });

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Sets the member of list.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="mailboxName">Name of the mailbox.</param>
        /// <param name="memberOfList">The member of list.</param>
        public void SetMailboxMemberOf(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailboxMemberOfUpdate memberOfList)
        {
            // This overload of SendPostRequestAsync carries no response type. Only success or
            // failure is read back, and nothing from the server's reply is returned to the caller.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxMemberOf"),
                new { credentials = credentials, mailboxName = mailboxName, memberOfList = memberOfList }));

            // Because the method returns nothing, this check is the only way a failed update
            // reaches the caller.
            if (result.IsSuccess is false)
                throw result.GetException();

            return;
        }

        /// <summary>
        /// Sets the member of list asynchronous.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="mailboxName">Name of the mailbox.</param>
        /// <param name="memberOfList">The member of list.</param>
        public async System.Threading.Tasks.Task SetMailboxMemberOfAsync(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailboxMemberOfUpdate memberOfList)
        {
            // The whole update object is sent under memberOfList, together with the mailbox name.
            // The body must match the blocking version.
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxMemberOf"),
                new { credentials = credentials, mailboxName = mailboxName, memberOfList = memberOfList });

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        // MAILBOX ARCHIVE

        /// <summary>
        /// Gets the archive enabled mailboxes.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <returns></returns>
        public string[] GetArchiveEnabledMailboxes(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials)
        {
            // As with the distribution group listing, the credentials object is the entire body.
            // It is not nested under a credentials field.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetArchiveEnabledMailboxes"), credentials));

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Gets the archive enabled mailboxes asynchronous.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<string[]> GetArchiveEnabledMailboxesAsync(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials)
        {
            // The body here is the bare credentials object, the same as in the blocking call.
            var result = await this.SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetArchiveEnabledMailboxes"), credentials);

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        // MAILBOX FEATURES

        /// <summary>
        /// Gets the mailbox features.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="mailboxName">Name of the mailbox.</param>
        /// <returns></returns>
        public ExchangeOnlineMailoboxFeatures GetMailboxFeatures(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string mailboxName)
        {
            // This uses the credentials and mailboxName field names shared by the
            // other per-mailbox calls.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<ExchangeOnlineMailoboxFeatures, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxFeatures"),
                new { credentials = credentials, mailboxName = mailboxName }));

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Gets the mailbox features asynchronous.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="mailboxName">Name of the mailbox.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ExchangeOnlineMailoboxFeatures> GetMailboxFeaturesAsync(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string mailboxName)
        {
            var result = await this.SendPostRequestAsync<ExchangeOnlineMailoboxFeatures, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxFeatures"),
                new { credentials = credentials, mailboxName = mailboxName });

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Sets the mailbox features.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="mailboxName">Name of the mailbox.</param>
        /// <param name="features">The features.</param>
        public void SetMailboxFeatures(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailoboxFeatures features)
        {
            // The features object is posted under features. A read from GetMailboxFeatures returns
            // the same type, so a value read there can be sent back here.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxFeatures"),
                new { credentials = credentials, mailboxName = mailboxName, features = features }));

            if (result.IsSuccess is false)
                throw result.GetException();

            return;
        }

        /// <summary>
        /// Sets the mailbox features asynchronous.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="mailboxName">Name of the mailbox.</param>
        /// <param name="features">The features.</param>
        public async System.Threading.Tasks.Task SetMailboxFeaturesAsync(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailoboxFeatures features)
        {
            // This body must match the blocking SetMailboxFeatures request.
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetMailboxFeatures"),
                new { credentials = credentials, mailboxName = mailboxName, features = features });

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Enables the mailbox archive.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="mailboxName">Name of the mailbox.</param>
        /// <param name="enableAutoExpandingArchive">if set to <c>true</c> [enable automatic expanding archive].</param>
        /// <returns></returns>
        public ExchangeOnlineArchiveEnableResult EnableMailboxArchive(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string mailboxName, bool enableAutoExpandingArchive)
        {
            // The flag is posted as enableAutoExpandingArchive next to the mailbox name. The
            // server's outcome comes back as an ExchangeOnlineArchiveEnableResult rather than as
            // an exception alone.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<ExchangeOnlineArchiveEnableResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableMailboxArchive"),
                new
                {
                    credentials = credentials,
                    mailboxName = mailboxName,
                    enableAutoExpandingArchive = enableAutoExpandingArchive
                }));

            // A transport or server failure throws here. An outcome that the server reports as
            // handled is returned in Data instead, so callers must inspect both paths.
            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Enables the mailbox archive asynchronous.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="mailboxName">Name of the mailbox.</param>
        /// <param name="enableAutoExpandingArchive">if set to <c>true</c> [enable automatic expanding archive].</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ExchangeOnlineArchiveEnableResult> EnableMailboxArchiveAsync(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string mailboxName, bool enableAutoExpandingArchive)
        {
            // The three field names must stay the same as in the blocking EnableMailboxArchive.
            var result = await this.SendPostRequestAsync<ExchangeOnlineArchiveEnableResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableMailboxArchive"),
                new
                {
                    credentials = credentials,
                    mailboxName = mailboxName,
                    enableAutoExpandingArchive = enableAutoExpandingArchive
                });

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Starts the managed folder assistant.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="mailboxName">Name of the mailbox.</param>
        public void StartManagedFolderAssistant(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string mailboxName)
        {
            // This call has no response type. Only the success flag is checked.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/StartManagedFolderAssistant"),
                new { credentials = credentials, mailboxName = mailboxName }));

            if (result.IsSuccess is false)
                throw result.GetException();

            return;
        }

        /// <summary>
        /// Starts the managed folder assistant asynchronous.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="mailboxName">Name of the mailbox.</param>
        public async System.Threading.Tasks.Task StartManagedFolderAssistantAsync(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials, string mailboxName)
        {
            // This body must match the blocking StartManagedFolderAssistant request.
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/StartManagedFolderAssistant"),
                new { credentials = credentials, mailboxName = mailboxName });

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        // DISTRIBUTION GROUPS

        /// <summary>
        /// Creates the distribution group.
        /// </summary>
        /// <param name="newDistributionGroup">The new distribution group.</param>
        public void CreateDistributionGroup(ExchangeOnlineCredentials credentials, ExchangeOnlineCreateDistributionGroup newDistributionGroup)
        {
            // The group definition is sent under newDistributionGroup. No identity or other value
            // is returned, so a caller that needs the new group has to look it up afterwards, for
            // example with DistributionGroupWithEmailAddressExists.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateDistributionGroup"),
                new { credentials = credentials, newDistributionGroup = newDistributionGroup }));

            // A failed create is raised as an exception and never ignored silently, because
            // nothing else is returned to signal it.
            if (result.IsSuccess is false)
                throw result.GetException();

            return;
        }

        /// <summary>
        /// Creates the distribution group asynchronous.
        /// </summary>
        /// <param name="newDistributionGroup">The new distribution group.</param>
        public async System.Threading.Tasks.Task CreateDistributionGroupAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineCreateDistributionGroup newDistributionGroup)
        {
            // This body must match the blocking CreateDistributionGroup request.
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateDistributionGroup"),
                new { credentials = credentials, newDistributionGroup = newDistributionGroup });

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Deletes the distribution group.
        /// </summary>
        /// <param name="identity">The identity.</param>
        public void DeleteDistributionGroup(ExchangeOnlineCredentials credentials, string identity)
        {
            // The group is addressed by the identity string, posted under identity. The same field
            // name is used by GetDistributionGroupGeneralSettings.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteDistributionGroup"),
                new { credentials = credentials, identity = identity }));

            // A failed delete throws. On success the method simply returns.
            if (result.IsSuccess is false)
                throw result.GetException();

            return;
        }

        /// <summary>
        /// Deletes the distribution group asynchronous.
        /// </summary>
        /// <param name="identity">The identity.</param>
        public async System.Threading.Tasks.Task DeleteDistributionGroupAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            // This body must match the blocking DeleteDistributionGroup request.
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteDistributionGroup"),
                new { credentials = credentials, identity = identity });

            if (result.IsSuccess is false)
                throw result.GetException();
        }

        /// <summary>
        /// Gets the distribution group general settings.
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <returns></returns>
        public ExchangeOnlineDistributionGroupGeneralSettings GetDistributionGroupGeneralSettings(ExchangeOnlineCredentials credentials, string identity)
        {
            // The settings are requested by identity, the same key used for delete. A value that
            // works for one call is therefore the same form the other expects.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<ExchangeOnlineDistributionGroupGeneralSettings, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDistributionGroupGeneralSettings"),
                new { credentials = credentials, identity = identity }));

            // The exception comes from the server result. Data is not read on failure.
            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Gets the distribution group general settings asynchronous.
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ExchangeOnlineDistributionGroupGeneralSettings> GetDistributionGroupGeneralSettingsAsync(ExchangeOnlineCredentials credentials, string identity)
        {
            // This body must match the blocking GetDistributionGroupGeneralSettings request.
            var result = await this.SendPostRequestAsync<ExchangeOnlineDistributionGroupGeneralSettings, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDistributionGroupGeneralSettings"),
                new { credentials = credentials, identity = identity });

            if (result.IsSuccess is false)
                throw result.GetException();

            return result.Data;
        }
    }
}
