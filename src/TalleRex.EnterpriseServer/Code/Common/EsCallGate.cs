using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Code.Common
{
    /// <summary>
    /// Stands for an Enterprise Server service under its interface and lets the calls of one scope through one at a
    /// time. The es* facades run each call on the thread pool, and the portals start several at once (the menu
    /// builders, a page's lookups), while the services of a scope share its one database context, which takes one
    /// operation at a time. A call made inside a call (a service calling another, or its own awaited work) goes
    /// straight through; a call that returns a task holds the turn until the task ends.
    /// </summary>
    public class EsCallGate : DispatchProxy
    {
        private static readonly AsyncLocal<bool> Inside = new();

        private object _service = null!;
        private SemaphoreSlim _turn = null!;

        /// <summary>The scope's turn, which its gated services share.</summary>
        public sealed class Turn
        {
            internal SemaphoreSlim Gate { get; } = new(1, 1);
        }

        public static object For(Type contract, object service, Turn turn)
        {
            var proxy = (EsCallGate)Create(contract, typeof(EsCallGate));
            proxy._service = service;
            proxy._turn = turn.Gate;
            return proxy;
        }

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            if (Inside.Value)
                return Call(targetMethod!, args);

            _turn.Wait();
            var release = true;
            Inside.Value = true;
            try
            {
                var result = Call(targetMethod!, args);
                if (result is Task task && !task.IsCompleted)
                {
                    release = false;
                    task.ContinueWith(_ => _turn.Release(), TaskScheduler.Default);
                }
                return result;
            }
            finally
            {
                Inside.Value = false;
                if (release)
                    _turn.Release();
            }
        }

        private object? Call(MethodInfo method, object?[]? args)
        {
            try
            {
                return method.Invoke(_service, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
