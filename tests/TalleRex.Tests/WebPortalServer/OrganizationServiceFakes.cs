using System.Reflection;
using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// In-memory Enterprise Server for the organization services: each es* client is built on faked
/// service interfaces that answer by method name from one table and record every call.
/// </summary>
internal class OrganizationServiceFakes
{
	/// <summary>Answers a call of any faked interface from the table, or with the return type's default.</summary>
	public class Answers : DispatchProxy
	{
		public OrganizationServiceFakes Owner;

		protected override object Invoke(MethodInfo targetMethod, object[] args)
		{
			args ??= [];
			lock (Owner.Calls)
				Owner.Calls.Add((targetMethod.DeclaringType!.Name, targetMethod.Name, args));
			var type = targetMethod.ReturnType;
			var inner = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) ? type.GetGenericArguments()[0] : type;
			var value = Owner.Table.TryGetValue($"{targetMethod.DeclaringType!.Name}.{targetMethod.Name}", out var answer)
				|| Owner.Table.TryGetValue(targetMethod.Name, out answer)
				? answer(args)
				: inner.IsValueType && inner != typeof(void) && inner != typeof(Task) ? Activator.CreateInstance(inner) : null;
			if (type == typeof(Task))
				return Task.CompletedTask;
			if (inner != type)
				return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(inner).Invoke(null, [value]);
			return value;
		}
	}

	/// <summary>Gives the es* client of each <see cref="IProxyProvider"/> property, built on the faked interfaces.</summary>
	public class Proxies : DispatchProxy
	{
		public OrganizationServiceFakes Owner;
		private readonly Dictionary<Type, object> _clients = new();

		protected override object Invoke(MethodInfo targetMethod, object[] args)
		{
			var type = targetMethod.ReturnType;
			if (!_clients.TryGetValue(type, out var client))
				_clients[type] = client = type.GetConstructors()[0].Invoke(type.GetConstructors()[0].GetParameters()
					.Select(p => p.ParameterType.IsInterface ? Owner.Fake(p.ParameterType) : null).ToArray());
			return client;
		}
	}

	public Dictionary<string, Func<object[], object>> Table { get; } = new();

	public List<(string Interface, string Name, object[] Args)> Calls { get; } = new();

	public IProxyProvider Provider { get; }

	public OrganizationServiceFakes()
	{
		Provider = DispatchProxy.Create<IProxyProvider, Proxies>();
		((Proxies)(object)Provider).Owner = this;
	}

	/// <summary>
	/// Answers every call named <paramref name="method"/> with <paramref name="value"/>; a name of the
	/// form "IInterface.Method" answers that interface's method only.
	/// </summary>
	public OrganizationServiceFakes On(string method, object value)
	{
		Table[method] = _ => value;
		return this;
	}

	public object[] ArgsOf(string method) => Calls.Single(c => c.Name == method).Args;

	/// <summary>A faked <typeparamref name="T"/> answering from the table, for a client built by hand.</summary>
	public T Of<T>() where T : class => (T)Fake(typeof(T));

	private object Fake(Type interfaceType)
	{
		var fake = DispatchProxy.Create(interfaceType, typeof(Answers));
		((Answers)fake).Owner = this;
		return fake;
	}
}
