using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.EnterpriseServer.Code.Documentation.Passwords
{
    /// <summary>
    /// Reads the activity log of passwords.
    /// </summary>
    public interface IPasswordsLogController
    {
        PasswordsLogPaged GetPasswordsLogPaged(int passwordId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);
    }
}
