using System.Reflection;

namespace TalleRex.Base
{
    /// <summary>
    /// Makes objects of types named by string, for implementations that live in assemblies this one
    /// does not reference (e.g. the SSH shell).
    /// </summary>
    public static class Types
    {
        /// <summary>
        /// Finds <paramref name="typeName"/> and calls the constructor that takes
        /// <paramref name="args"/>. An assembly-qualified name loads that assembly; a bare name is
        /// looked up in the assemblies already loaded. Throws <see cref="TypeLoadException"/> when
        /// no such type can be found.
        /// </summary>
        public static T New<T>(string typeName, params object[] args)
        {
            var type = Type.GetType(typeName, false)
                ?? AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType(typeName, false))
                    .FirstOrDefault(t => t != null);
            if (type == null)
            {
                // Throws FileNotFoundException / TypeLoadException naming what is missing.
                type = Type.GetType(typeName, true);
            }
            return (T)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.CreateInstance, null, args, null);
        }
    }
}
