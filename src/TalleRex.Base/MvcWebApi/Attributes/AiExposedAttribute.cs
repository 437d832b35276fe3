/*
 * Marks a class or method, once per target and inherited by subclasses and overrides, with an
 * optional description; the parameterless constructor leaves Description null.
 */
using System;

namespace TalleRex.Base.MvcWebApi.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class AiExposedAttribute : Attribute
    {
        public string Description { get; }

        public AiExposedAttribute()
        {
            Description = null;
        }

        public AiExposedAttribute(string description)
        {
            Description = description;
        }
    }
}
