using System.Management.Automation;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.OS;
using Xunit;

namespace TalleRex.Tests.Providers;

public class ElraLiaNtfsPermissionTests
{
    // GetNtfsPermissions turns the rules of Get-Acl into FileSystemAccessPermission; Revoke/Grant
    // then match and rebuild rules by AccountName, which must come from the rule's IdentityReference.
    [Fact]
    public void AclRuleConvertsWithItsIdentityAsAccountName()
    {
        var rule = new PSObject();
        rule.Properties.Add(new PSNoteProperty("IdentityReference", @"CONTOSO\alice"));
        rule.Properties.Add(new PSNoteProperty("FileSystemRights", "ReadAndExecute, Synchronize"));

        var permission = new[] { rule }.ConvertToList<FileSystemAccessPermission>().Single();

        Assert.Equal(@"CONTOSO\alice", permission.AccountName);
        Assert.Equal("ReadAndExecute, Synchronize", permission.FileSystemRights);
    }
}
