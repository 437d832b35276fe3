namespace TalleRex.Core.WebPortal.Client.Shared.PolicySettings;

// Which name policy TextInputWithPolicySettings applies (prefix/suffix of the web or database policy).
// The pages name the same policies by what they restrict; those names stand for the policy the
// component reads (a database name is MsSQL's when the resource group is mssql*, else MySQL's).
public enum PolicySettingsType
{
    VirtDirNamePolicy,
    MsSQLNamePolicy,
    MySQLNamePolicy,
    MsSQLUserNamePolicy,
    MySQLUserNamePolicy,
    VirtualDirectoryName = VirtDirNamePolicy,
    NameLimitedTo128CharsMsSql = MsSQLNamePolicy,
    NameLimitedTo128CharsMySql = MySQLNamePolicy,
    SqlUserMsSql = MsSQLUserNamePolicy,
    SqlUser = MySQLUserNamePolicy
}
