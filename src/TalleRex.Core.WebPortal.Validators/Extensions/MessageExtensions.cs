using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators.Extensions
{
    /// <summary>
    /// Contains extension methods for <see cref="ValidationContext{T}"/>
    /// </summary>
    public static class MessageExtensions
    {
        /// <summary>
        /// Receive complete string validation message with property name 
        /// </summary>
        /// <typeparam name="T">Type to validate</typeparam>
        /// <param name="context">Validation context with message </param>
        /// <param name="message">Validation erro message</param>
        /// <returns>Returns complete string validation message with property name</returns>
        public static string GetMessage<T>(this ValidationContext<T> context, string message)
        {
            // This sets the {PropertyName} placeholder from the full property path, so nested
            // members read like "QuantityIntervals[0].Price". It must be called before
            // BuildMessage, or the placeholder stays unfilled.
            context.MessageFormatter.AppendPropertyName(context.PropertyPath);
            return context.MessageFormatter.BuildMessage(message);
        }
    }
}
