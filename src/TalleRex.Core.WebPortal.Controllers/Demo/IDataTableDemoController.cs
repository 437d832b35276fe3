namespace TalleRex.Core.WebPortal.Controllers.Demo
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Demo;

    /// <summary>
    /// Actions of the WebPortal server's DataTableDemoController, called by the client through its proxy.
    /// </summary>
    public interface IDataTableDemoController
    {
        Task<PeopleData> GetPeopleAll(int? personType);

        Task<Person> GetPerson(string id);

        Task<PersonResult> GetAppleIcon(Person person);

        Task<PersonResult> GetEmptyIcon(Person person);

        Task<PersonResult> GetSmileIcon(Person person);
    }
}
