using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.MicrosoftOnline;

namespace TalleRex.Tests.MicrosoftOnline;

public class RunspaceHelperLocalScriptTests
{
    [Fact]
    public void ExecuteLocalScript_RunsTheLinesAsOneScriptSharingTheirVariables()
    {
        var helper = new RunspaceHelper();
        // The engine's core commands only (the default session also loads the console host, which the
        // test output folder does not carry).
        var runspace = RunspaceFactory.CreateRunspace(InitialSessionState.CreateDefault2());
        runspace.Open();
        try
        {
            var output = helper.ExecuteLocalScript(runspace, new[] { "$a = 2", "$b = $a * 3", "$b" }, out var errors, Array.Empty<string>());

            Assert.Empty(errors);
            Assert.Equal(6, Assert.Single(output).BaseObject);
        }
        finally
        {
            helper.CloseRunspace(runspace);
        }
    }
}
