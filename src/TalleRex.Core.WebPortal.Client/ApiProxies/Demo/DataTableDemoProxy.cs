/*
 * Implements the data-table demo controller interface on the client by turning each call into a
 * request through the inherited Post and PostNullable helpers, with a fixed route string and the
 * caller's argument. Every operation is a pair of overloads: a short one, and one that also passes
 * an optional cancellation token and timeout with the same route. The two overloads must change
 * together when a route changes.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Demo;
using TalleRex.Core.WebPortal.Dto.Demo;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Demo
{
    public class DataTableDemoProxy : ProxyBase<IDataTableDemoController>, IDataTableDemoController
    {
        /// <summary>
        /// Both dependencies go straight to the base class, and this type keeps no state of its
        /// own.
        /// </summary>
        public DataTableDemoProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// The nullable int is posted as the whole body rather than wrapped in an object, as is the
        /// string id in GetPerson.
        /// </summary>
        public async Task<PeopleData> GetPeopleAll(int? personType) => await PostNullable<PeopleData>("Demo/DataTableDemo/GetPeopleAll", personType);
        public async Task<PeopleData> GetPeopleAll(int? personType, CancellationToken? cancellationToken, TimeSpan? timeout) => await PostNullable<PeopleData>("Demo/DataTableDemo/GetPeopleAll", personType, cancellationToken, timeout);
        public async Task<Person> GetPerson(string id) => await PostNullable<Person>("Demo/DataTableDemo/GetPerson", id);
        public async Task<Person> GetPerson(string id, CancellationToken? cancellationToken, TimeSpan? timeout) => await PostNullable<Person>("Demo/DataTableDemo/GetPerson", id, cancellationToken, timeout);
        /// <summary>
        /// The three icon calls post the whole Person and differ only in route; they use Post where
        /// the lookups above use PostNullable.
        /// </summary>
        public async Task<PersonResult> GetAppleIcon(Person person) => await Post<PersonResult>("Demo/DataTableDemo/GetAppleIcon", person);
        public async Task<PersonResult> GetAppleIcon(Person person, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PersonResult>("Demo/DataTableDemo/GetAppleIcon", person, cancellationToken, timeout);
        public async Task<PersonResult> GetEmptyIcon(Person person) => await Post<PersonResult>("Demo/DataTableDemo/GetEmptyIcon", person);
        public async Task<PersonResult> GetEmptyIcon(Person person, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PersonResult>("Demo/DataTableDemo/GetEmptyIcon", person, cancellationToken, timeout);
        public async Task<PersonResult> GetSmileIcon(Person person) => await Post<PersonResult>("Demo/DataTableDemo/GetSmileIcon", person);
        public async Task<PersonResult> GetSmileIcon(Person person, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PersonResult>("Demo/DataTableDemo/GetSmileIcon", person, cancellationToken, timeout);
    }
}
