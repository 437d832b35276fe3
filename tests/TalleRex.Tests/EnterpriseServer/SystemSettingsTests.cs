using System.Reflection;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.DataBase;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// esSystem reaches its services through esSystemController; SystemSettings reads its pairs by name.
/// </summary>
public class SystemSettingsTests
{
    [Fact]
    public async Task Settings_are_saved_under_their_name_through_the_system_service()
    {
        var system = Recorder<ISystemController>.Create(7);
        var settings = new SystemSettings { [SystemSettings.SmtpSendGridApiKey] = "key" };

        var result = await NewSystem(system, Recorder<ISmtpSettingsController>.Create(null)).SetSystemSettingsAsync(SystemSettings.SmtpSettings, settings);

        Assert.Equal(7, result);
        var call = Assert.Single(((Recorder<ISystemController>)(object)system).Calls);
        Assert.Equal("SetSystemSettings", call.Name);
        Assert.Equal(new object[] { "SmtpSettings", settings }, call.Args);
    }

    [Fact]
    public async Task Smtp_authorization_goes_to_the_smtp_service_not_the_system_service()
    {
        var system = Recorder<ISystemController>.Create(null);
        var smtp = Recorder<ISmtpSettingsController>.Create(Task.FromResult(true));

        var ok = await NewSystem(system, smtp).CompleteSmtpAuthorizationAsync("code", "https://portal.example.test/cb");

        Assert.True(ok);
        Assert.Empty(((Recorder<ISystemController>)(object)system).Calls);
        var call = Assert.Single(((Recorder<ISmtpSettingsController>)(object)smtp).Calls);
        Assert.Equal("CompleteSmtpAuthorization", call.Name);
        Assert.Equal(new object[] { "code", "https://portal.example.test/cb" }, call.Args);
    }

    [Fact]
    public void Settings_values_convert_to_the_default_type_or_fall_back_to_it()
    {
        var settings = new SystemSettings { ["UseDedicatedProcessForPowerShell"] = "True", ["MaxThreadsNumber"] = "many" };
        settings["maxthreadsnumber"] = "8";

        Assert.True(settings.GetValueOrDefault("UseDedicatedProcessForPowerShell", false));
        Assert.Equal(8, settings.GetValueOrDefault(SystemSettings.MaxThreadsNumber, 1));
        Assert.Equal(2, settings.SettingsArray.Length);
        Assert.Equal("_AuditLog", settings.GetValueOrDefault(SystemSettings.AuditLogDbSuffix, "_AuditLog"));
        settings["Flag"] = "yes";
        Assert.False(settings.GetValueOrDefault("Flag", false));
    }

    private static esSystem NewSystem(ISystemController system, ISmtpSettingsController smtp) =>
        new(system, new MigrationManager(null!), smtp, new SecurityContext());

    /// <summary>Records each call on the interface and answers with one fixed value.</summary>
    public class Recorder<T> : DispatchProxy where T : class
    {
        public List<(string Name, object?[] Args)> Calls { get; } = new();
        private object? _answer;

        public static T Create(object? answer)
        {
            var proxy = Create<T, Recorder<T>>();
            ((Recorder<T>)(object)proxy)._answer = answer;
            return proxy;
        }

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            Calls.Add((targetMethod!.Name, args ?? Array.Empty<object?>()));
            return _answer;
        }
    }
}
