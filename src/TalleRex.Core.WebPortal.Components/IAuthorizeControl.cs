using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Components
{
    /// <summary>
    /// Class for the components, which needs in authorization functional
    /// </summary>
    public interface IAuthorizeControl
    {
        /// <summary>
        /// Indentifies if current user of the Microsoft Acvite Directory page has current <paramref name="access"/>
        /// rights or not
        /// </summary>
        /// <param name="access">Access to the component operation</param>
        /// <returns>Status of application of the active user</returns>
        Task<bool> HasAccess(AuthAccessType access);
    }
}
