using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Base;

namespace TalleRex.Base.Access {
    /// <summary>
    /// <para>
    /// An exception thrown when a user account does not have permission to execute an operation.
    /// </para>
    /// </summary>
    public class ForbiddenAccessException : Exception {
        /// <summary>
        /// <para>
        /// Initializes a new instance of the <see cref="ForbiddenAccessException"/> class with a permission. 
        /// </para>
        /// </summary>
        /// <param name="perm">A permission that the user has insufficiently.</param>
        public ForbiddenAccessException(PeerPerm perm) : this(new PeerPerm[] { perm }) { }

        /// <summary>
        /// <para>
        /// Initializes a new instance of the <see cref="ForbiddenAccessException"/> class with permissions. 
        /// </para>
        /// </summary>
        /// <param name="perms">Permissions that the user has insufficiently.</param>
        public ForbiddenAccessException(params PeerPerm[] perms) : this(
            "The user does not have permission "
            + string.Join(", ", perms)
            + " to perform the operation."
            ) { }

        /// <summary>
        /// <para>
        /// Initializes a new instance of the <see cref="ForbiddenAccessException"/> class with a specified error message. 
        /// </para>
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ForbiddenAccessException(string message) : base(message) { }

        /// <summary>
        /// <para>
        /// Initializes a new instance of the <see cref="ForbiddenAccessException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception. 
        /// </para>
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the <paramref name="inner"/> parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        public ForbiddenAccessException(string message, System.Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// Lookups of enum metadata; permission and group attributes are cached once, the other enums
    /// are read by reflection on each call.
    /// </summary>
    public static class AccessExtensions {
        /// <summary>
        /// Collects the TAttribute on each member of TEnum; members without one are left out, so a
        /// lookup of them fails later.
        /// </summary>
        static Dictionary<TEnum, TAttribute> ReadAttributes<TEnum, TAttribute>() where TEnum : struct, Enum where TAttribute : Attribute {
            Dictionary<TEnum, TAttribute> result = new Dictionary<TEnum, TAttribute>();
            foreach (TEnum en in Enum.GetValues<TEnum>()) {
                // GetMember goes by name, so two members sharing one numeric value resolve to the
                // first declared name and share its attribute.
                TAttribute attr = typeof(TEnum).GetMember(en.ToString()).First().GetCustomAttribute<TAttribute>();
                if (attr != null) {
                    result[en] = attr;
                }
            }
            return result;
        }
        public static PeerPermAttribute GetAttr(this PeerPerm val) {
            // Throws for a permission without PeerPermAttribute, including any value cast from an
            // undeclared number.
            if (!PermAttributes.TryGetValue(val, out PeerPermAttribute res)) {
                throw new ArgumentOutOfRangeException(nameof(val));
            }
            return res;
        }
        public static PeerPermGroupAttribute GetAttr(this PeerPermGroup val) {
            if (!GroupAttributes.TryGetValue(val, out PeerPermGroupAttribute res)) {
                throw new ArgumentOutOfRangeException(nameof(val));
            }
            return res;
        }
        public static UserSettingPropAttribute GetAttr(this UserSettingProp val) {
            // Read by reflection on every call; throws when the member has no
            // UserSettingPropAttribute, which includes a None member declared without one.
            return typeof(UserSettingProp).GetMember(val.ToString()).First().GetCustomAttribute<UserSettingPropAttribute>()
                   ?? throw new ArgumentOutOfRangeException();
        }
        public static string GetName(this ResourceGroup val) {
            return (typeof(ResourceGroup).GetMember(val.ToString()).First().GetCustomAttribute<ResourceGroupAttribute>()
                    ?? throw new ArgumentOutOfRangeException()).Name;
        }
        public static string GetName(this Quota val) {
            return (typeof(Quota).GetMember(val.ToString()).First().GetCustomAttribute<QuotaAttribute>()
                    ?? throw new ArgumentOutOfRangeException()).Name;
        }

        /// <summary>
        /// Static initialisers run in textual order; GetAttr calls made while this class
        /// initialises would see these fields still null.
        /// </summary>
        static readonly Dictionary<PeerPerm, PeerPermAttribute> PermAttributes = ReadAttributes<PeerPerm, PeerPermAttribute>();
        static readonly Dictionary<PeerPermGroup, PeerPermGroupAttribute> GroupAttributes = ReadAttributes<PeerPermGroup, PeerPermGroupAttribute>();
    }
}
