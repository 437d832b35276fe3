using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Base;

namespace TalleRex.Base.Access {
    public class QuotaAttribute : Attribute {
        public QuotaAttribute(string name) {
            this.Name = name;
        }
        public string Name {
            get;
        }
    }

    public class ResourceGroupAttribute : Attribute {
        public ResourceGroupAttribute(string name) {
            this.Name = name;
        }
        public string Name {
            get;
        }
    }

    public class UserSettingPropAttribute : Attribute {
        public UserSettingPropAttribute(string settingName, string propertyName) {
            SettingName = settingName;
            PropertyName = propertyName;
        }
        public string SettingName {
            get;
        }
        public string PropertyName {
            get;
        }
    }

    public class PeerPermAttribute : Attribute {
        /// <summary>
        /// Only group and page are required; context defaults to Admin, so a permission not tagged
        /// otherwise is admin-only.
        /// </summary>
        public PeerPermAttribute(PeerPermGroup group, string page, string control = "", PeerPermType type = PeerPermType.RoleAccessType, PeerPermContext context = PeerPermContext.Admin, Quota quota = Quota.None, UserSettingProp userSettings = UserSettingProp.None, ResourceGroup resourceGroup = ResourceGroup.None) {
            Group = group;
            Page = page;
            Control = control;
            Type = type;
            Context = context;
            Quota = quota;
            UserSettings = userSettings;
            ResourceGroup = resourceGroup;
        }
        public PeerPermGroup Group {
            get;
        }
        public string Page {
            get;
        }
        public string Control {
            get;
        }
        public PeerPermType Type {
            get;
        }
        public PeerPermContext Context {
            get;
        }
        public Quota Quota {
            get;
        }
        public UserSettingProp UserSettings {
            get;
        }
        public ResourceGroup ResourceGroup {
            get;
        }
    }

    public class PeerPermGroupAttribute : Attribute {
        /// <summary>
        /// Unlike a permission, a group defaults to All, so it narrows nothing unless given a
        /// narrower context.
        /// </summary>
        public PeerPermGroupAttribute(PeerPermContext context = PeerPermContext.All, ResourceGroup resourceGroup = ResourceGroup.None, UserSettingProp userSettings = UserSettingProp.None, Quota quota = Quota.None, bool visible = true) {
            Context = context;
            ResourceGroup = resourceGroup;
            UserSettings = userSettings;
            Quota = quota;
            Visible = visible;
        }
        /// <summary>
        /// A group's <see cref="PeerPermContext"/> constrains the <see cref="PeerPermContext"/>
        /// of every permission in it via bitwise AND — a permission is only available to a given
        /// account type when BOTH its group and its own attribute allow it.
        /// </summary>
        public PeerPermContext Context {
            get;
        }

        public ResourceGroup ResourceGroup {
            get;
        }
        public UserSettingProp UserSettings {
            get;
        }
        public Quota Quota {
            get;
        }
        /// <summary>
        /// Also settable as a named attribute argument; the initializer is overwritten by the
        /// constructor's value.
        /// </summary>
        public bool Visible {
            get;
            set;
        } = true;
    }

    public static class PeerPermContextExtensions {
        /// <summary>
        /// Every PeerPerm member must carry PeerPermAttribute and its group must carry
        /// PeerPermGroupAttribute, or GetAttr throws here and the type initialiser fails on first
        /// use.
        /// </summary>
        static Dictionary<PeerPerm, PeerPermContext> BuildEffectiveContexts() {
            Dictionary<PeerPerm, PeerPermContext> result = new Dictionary<PeerPerm, PeerPermContext>();
            foreach (PeerPerm perm in Enum.GetValues<PeerPerm>()) {
                PeerPermAttribute attr = perm.GetAttr();
                // Example: a permission allowing two account types in a group allowing only one of
                // them ends up with just that one.
                result[perm] = attr.Context & attr.Group.GetAttr().Context;
            }
            return result;
        }

        static readonly Dictionary<PeerPerm, PeerPermContext> EffectiveContexts = BuildEffectiveContexts();

        /// <summary>
        /// The effective permission context: the permission's own context combined with its
        /// group's context (bitwise AND).
        /// </summary>
        public static PeerPermContext GetEffectiveContext(this PeerPerm perm) {
            // Values cast from numbers outside PeerPerm reach this branch; declared members are
            // always present.
            if (!EffectiveContexts.TryGetValue(perm, out PeerPermContext context)) {
                throw new ArgumentOutOfRangeException(nameof(perm), perm, "Unknown peer permission.");
            }
            return context;
        }

        /// <summary>
        /// True when the permission is usable by the given account type, evaluated as the effective
        /// (permission × group) context — a permission is available to a given account type ONLY when
        /// BOTH layers allow it.
        /// </summary>
        public static bool IsAvailableTo(this PeerPerm perm, PeerPermContext accountType) {
            return perm.GetEffectiveContext().IsAvailableTo(accountType);
        }

        /// <summary>
        /// True when a context mask (e.g. the effective context returned by
        /// <see cref="PeerPermContextExtensions.GetEffectiveContext"/>) includes <paramref name="accountType"/>.
        /// </summary>
        public static bool IsAvailableTo(this PeerPermContext context, PeerPermContext accountType) {
            // True when any bit is shared, so a combined accountType passes if just one of its
            // types is allowed.
            return (context & accountType) != 0;
        }
    }
}
