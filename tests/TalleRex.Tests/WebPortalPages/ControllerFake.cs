using System.Reflection;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Stands in for a WebPortal controller interface in page tests: keeps every call it gets and answers
/// through the test's function (which throws for calls the test does not expect).</summary>
public class ControllerFake : DispatchProxy
{
	public List<(string Name, object?[] Args)> Calls { get; } = [];
	public Func<string, object?[], object?> Answer { get; set; } = (name, _) => throw new InvalidOperationException(name);

	public static (T Controller, ControllerFake Fake) Create<T>(Func<string, object?[], object?> answer) where T : class
	{
		var controller = Create<T, ControllerFake>();
		var fake = (ControllerFake)(object)controller;
		fake.Answer = answer;
		return (controller, fake);
	}

	protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
	{
		Calls.Add((targetMethod!.Name, args ?? []));
		return Answer(targetMethod.Name, args ?? []);
	}
}
