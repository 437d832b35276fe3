using System;
using System.Collections.Generic;
using System.Diagnostics;
using TalleRex.Base.Extensions;

namespace TalleRex.Base.Installers.Plugins
{
    /// <summary>
    /// Class Transaction.
    /// </summary>
    public class Transaction
    {
        /// <summary>
        /// The rollback stack
        /// </summary>
        [ThreadStatic] private static Stack<List<Action>> rollbackStack;

        /// <summary>
        /// Steps the specified task.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="rollback">The rollback.</param>
        public static void Step(Action task, Action rollback)
        {
            // The field is ThreadStatic, so each thread keeps its own stack. The first Step on a
            // thread also opens an outer frame to collect its rollback.
            if (rollbackStack == null)
            {
                rollbackStack = new Stack<List<Action>>();
                Start();
            }

            // The rollback goes into the enclosing frame, so it runs only if an outer step fails
            // later. The new frame then collects rollbacks for steps nested inside this task.
            rollbackStack.Peek().Add(rollback);
            Start();

            try
            {
                task();
                // On success, the nested frame is dropped and this step's rollback stays in the
                // parent frame.
                Commit();
            }
            catch (Exception)
            {
                // On failure, the rollbacks of the nested steps run and the exception is rethrown.
                Rollback();
                throw;
            }
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public static void Start()
        {
            rollbackStack.Push(new List<Action>());
        }

        /// <summary>
        /// Commits this instance.
        /// </summary>
        public static void Commit()
        {
            rollbackStack.Pop();
        }

        /// <summary>
        /// Rollbacks this instance.
        /// </summary>
        public static void Rollback()
        {
            try
            {
                var actions = rollbackStack.Pop();
                // Rollbacks run newest first, undoing steps in reverse order. If one rollback
                // throws, it is traced and the rest still run.
                actions.Reverse();
                actions.Each(t =>
                {
                    try
                    {
                        t();
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError("Rollback action failed: {0}", ex);
                    }
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
