using System.Reflection;
using System.Reflection.Emit;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Tests.CoreServer;

namespace TalleRex.Tests.CoreServerMsol;

/// <summary>
/// A recording IMicrosoftOnlineServices for the loopback tests: the interface has some 540 members, so its
/// implementation is emitted once at run time, each member handing its name and arguments to Call.
/// Core.Server finds the type by its assembly-qualified name (Type.GetType), which AssemblyResolve answers.
/// </summary>
public abstract class RecordingMicrosoftOnlineServices : RecordingProvider
{
	public static readonly Type Type = Emit();

	protected object? Call(string member, object?[] args) => Answer<object?>(member, args);

	private static Type Emit()
	{
		var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("RecordingMsol"), AssemblyBuilderAccess.Run);
		AppDomain.CurrentDomain.AssemblyResolve += (_, e) => e.Name.StartsWith("RecordingMsol,") ? assembly : null;
		var type = assembly.DefineDynamicModule("RecordingMsol").DefineType("RecordingMsol.Provider", TypeAttributes.Public | TypeAttributes.Class,
			typeof(RecordingMicrosoftOnlineServices), [typeof(IMicrosoftOnlineServices)]);
		var call = typeof(RecordingMicrosoftOnlineServices).GetMethod(nameof(Call), BindingFlags.NonPublic | BindingFlags.Instance)!;
		foreach (var m in typeof(IMicrosoftOnlineServices).GetMethods())
		{
			var ps = m.GetParameters();
			var mb = type.DefineMethod(m.Name, MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig,
				m.ReturnType, ps.Select(p => p.ParameterType).ToArray());
			var il = mb.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldstr, m.Name);
			il.Emit(OpCodes.Ldc_I4, ps.Length);
			il.Emit(OpCodes.Newarr, typeof(object));
			for (int i = 0; i < ps.Length; i++)
			{
				il.Emit(OpCodes.Dup);
				il.Emit(OpCodes.Ldc_I4, i);
				il.Emit(OpCodes.Ldarg, i + 1);
				if (ps[i].ParameterType.IsValueType) il.Emit(OpCodes.Box, ps[i].ParameterType);
				il.Emit(OpCodes.Stelem_Ref);
			}
			il.Emit(OpCodes.Call, call);
			if (m.ReturnType == typeof(void)) il.Emit(OpCodes.Pop);
			else il.Emit(m.ReturnType.IsValueType ? OpCodes.Unbox_Any : OpCodes.Castclass, m.ReturnType);
			il.Emit(OpCodes.Ret);
			type.DefineMethodOverride(mb, m);
		}
		return type.CreateType();
	}
}
