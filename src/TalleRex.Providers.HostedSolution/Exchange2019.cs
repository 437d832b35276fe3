/*
 * Detects Exchange 2019 from the local machine's setup registry key and otherwise reuses the
 * ExchangeSE provider, connecting PowerShell with Negotiate authentication.
 */
using System.Management.Automation.Runspaces;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;

namespace TalleRex.Providers.HostedSolution;

public class Exchange2019 : ExchangeSE
{
    private const string ExchangeRegistryPath = @"SOFTWARE\Microsoft\ExchangeServer\v15\Setup";
    private const int ExchangeSEBuildMajor = 2562; 

    public Exchange2019(IConfiguration configuration, IHttpContextAccessor accessor)
        : base(configuration, accessor)
    {
    }

    protected override AuthenticationMechanism PowerShellAuthentication => AuthenticationMechanism.Negotiate;

    public override bool IsInstalled()
    {
        using var key = Registry.LocalMachine.OpenSubKey(ExchangeRegistryPath);
        if (key is null) return false;

        // A missing value becomes 0, which fails the check below; a value not stored as a DWORD
        // would throw on the int cast.
        int msiProductMajor = (int)(key.GetValue("MsiProductMajor") ?? 0);
        int msiProductMinor = (int)(key.GetValue("MsiProductMinor") ?? 0);
        int msiBuildMajor = (int)(key.GetValue("MsiBuildMajor") ?? 0);

        // Only 15.2 builds below 2562 match, so build 1544 gives true and build 2562 gives false.
        return msiProductMajor == 15 && msiProductMinor == 2 && msiBuildMajor < ExchangeSEBuildMajor;
    }
}
