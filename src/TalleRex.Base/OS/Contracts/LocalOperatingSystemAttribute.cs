using System;

namespace TalleRex.Base.OS.Contracts
{
    /// <summary>
    /// Names a type that implements the local operating system for the assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class LocalOperatingSystemAttribute : Attribute
    {
        /// <summary>
        /// AllowMultiple lets one assembly name several types. The attribute stores the type
        /// without checking it.
        /// </summary>
        public LocalOperatingSystemAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; set; }
    }
}
