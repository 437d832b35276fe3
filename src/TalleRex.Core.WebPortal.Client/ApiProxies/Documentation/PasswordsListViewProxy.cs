/*
 * A client for the passwords list view, keyed by a public link string: it fetches the list, reads
 * one password by id, or asks whether the list needs authorization. Each call posts to a route
 * built from the controller path and the method name. Each call also has an overload that passes a
 * nullable cancellation token and timeout to the inherited Post. No state is kept here.
 */
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Threading;

    using TalleRex.Core.WebPortal.Controllers.Documentation;
    using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

    /// <summary>
    /// The class implements the controller interface directly, so code written against
    /// IPasswordsListViewController can use this proxy.
    /// </summary>
    public class PasswordsListViewProxy : ProxyBase<IPasswordsListViewController>, IPasswordsListViewController
    {
        public PasswordsListViewProxy(IHttpClientFactory httpClientFactory, Microsoft.AspNetCore.Components.NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// The link string is cast to object and becomes the entire body, not a named field.
        /// </summary>
        public async Task<PasswordsListViewModelUi> GetPasswordsList(string publicLink)
        {
            return await this.Post<PasswordsListViewModelUi>("Documentation/PasswordsListView/GetPasswordsList", (object)publicLink);
        }

        public async Task<PasswordsListViewModelUi> GetPasswordsList(string publicLink, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<PasswordsListViewModelUi>("Documentation/PasswordsListView/GetPasswordsList", (object)publicLink, cancellationToken, timeout);
        }

        /// <summary>
        /// publicLink and id travel together in an anonymous object, so their parameter names
        /// become the field names. The single password comes back as a plain string.
        /// </summary>
        public async Task<string> GetPassword(string publicLink, int id)
        {
            return await this.Post<string>("Documentation/PasswordsListView/GetPassword", (object)new { publicLink, id });
        }

        public async Task<string> GetPassword(string publicLink, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<string>("Documentation/PasswordsListView/GetPassword", (object)new { publicLink, id }, cancellationToken, timeout);
        }

        /// <summary>
        /// Only the link is sent, and the answer is read as a bool.
        /// </summary>
        public async Task<bool> IsPasswordsListRequiresAuthorization(string publicLink)
        {
            return await this.Post<bool>("Documentation/PasswordsListView/IsPasswordsListRequiresAuthorization", (object)publicLink);
        }

        public async Task<bool> IsPasswordsListRequiresAuthorization(string publicLink, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<bool>("Documentation/PasswordsListView/IsPasswordsListRequiresAuthorization", (object)publicLink, cancellationToken, timeout);
        }
    }
}
