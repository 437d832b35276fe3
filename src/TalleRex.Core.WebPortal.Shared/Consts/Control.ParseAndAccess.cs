/*
 * Resolves a Control from a page name and a control name. When the ByUrl lookup has a matching key
 * it returns that registered instance; otherwise it builds a new, unregistered one. The key is the
 * page and control path joined by CombineUrl and run through TrimUrl, and Equals and GetHashCode
 * use the same key. GetDefault picks and memoizes one control per page name. Auth and Unauth set a
 * control's access rule in place and return the control, so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Common;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Shared.Consts
{
  public partial class Control : NamedConstBase
  {
    public static Control[] Controls { get; }
    //-----------------------------------------------------------------------------
    private static string BuildLookupKey(string pageName, string controlName)
    {
      // Nulls become "" before combining. The CombineUrl then TrimUrl steps match what LookupKey
      // does on an instance, so a key built here equals the key of an existing control with the
      // same page and name.
      return StringHelper.TrimUrl(StringHelper.CombineUrl(pageName ?? "", controlName ?? ""));
    }
    //-----------------------------------------------------------------------------
    public static Control Parse(string page, string control)
    {
      // A null control name stands for Default, so Parse("account/peers", null) looks up that
      // page's Default control.
      if (control == null)
        control = Default;

      var lookupKey = BuildLookupKey(page, control);

      if (ByUrl.TryGetValue(lookupKey, out var o))
        return o;
      
      // On a miss the new Control is not added to ByUrl, so every miss builds a fresh instance;
      // such instances still compare equal to each other through LookupKey.
      return new Control(Page.Parse(page), control);
    }
    //-----------------------------------------------------------------------------
    private static Control Parse(Page page, string control)
    {
      if (control == null)
        control = Default;

      // page is dereferenced here, so a null Page throws NullReferenceException.
      var lookupKey = BuildLookupKey(page.Name, control);

      if (ByUrl.TryGetValue(lookupKey, out var o))
        return o;

      return new Control(page, control);
    }
    //-----------------------------------------------------------------------------
    public static Control GetDefault(Page page)
    {
      var pageName = page.Name ?? "";

      // Once a page's default is stored, later calls return it unchanged.
      if (DefaultByPageName.TryGetValue(pageName, out Control cached))
        return cached;

      List<Control> list = ByPageName.TryGetValue(pageName, out var list1) ? list1 : new List<Control>();

      // A page with exactly one control gets that control, even if it isn't named Default.
      // Otherwise the first control named Default (ignoring case) wins, and failing that Default
      // is parsed for the page. For a page with "list" and "edit", neither of the first two rules
      // applies, so the third one runs.
      var result =
        list.Count == 1 ? list[0] :
        list.FirstOrDefault(o => StringHelper.EqualsIgnoreCase(o.Name, Default)) ??
        Parse(page, null);

      // The cache is keyed by the name with null turned into "", so pages with a null Name share
      // one entry with a page named "".
      DefaultByPageName[pageName] = result;

      return result;
    }
    //-----------------------------------------------------------------------------
    public static bool operator ==(Control lhs, Control rhs)
    {
      bool nullL = ReferenceEquals(lhs, null);
      bool nullR = ReferenceEquals(rhs, null);
      // Both null gives true and exactly one null gives false; otherwise Equals decides.
      return nullL | nullR ? nullL == nullR : lhs.Equals(rhs);
    }
    //-----------------------------------------------------------------------------
    public static bool operator !=(Control lhs, Control rhs) => !(lhs == rhs);
    //-----------------------------------------------------------------------------
    public override bool Equals(object obj)
    {
      if (!(obj is Control o))
        return false;
      // When both names are null, equality falls back to the pages' == operator.
      if (o.Name == null && Name == null)
        return o.Page == Page;
      if (o.Name == null || Name == null)
        return false;
      // Otherwise the LookupKeys are compared ignoring case, so the same page and name written in
      // different letter case are equal.
      return StringHelper.EqualsIgnoreCase(LookupKey, o.LookupKey);
    }
    //-----------------------------------------------------------------------------
    public override int GetHashCode()
    {
      return StringComparer.OrdinalIgnoreCase.GetHashCode(LookupKey);
    }
    //-----------------------------------------------------------------------------
    public string Title { get; private set; } = "";
    //-----------------------------------------------------------------------------
    public Control(Page page, string name, IconUi? icon = null, Control parent = null)
      : base(name)
    {
      // Perm and PermAccess keep their default values until Auth or Unauth runs.
      Page = page;
      Icon = icon;
      Parent = parent;
    }
    //-----------------------------------------------------------------------------
    public PeerPerm? Perm { get; private set; }
    //-----------------------------------------------------------------------------
    public RoleAccessTypeUi PermAccess { get; private set; }
    //-----------------------------------------------------------------------------
    public Page Page { get; }
    //-----------------------------------------------------------------------------
    public bool IsDefault => Name == Default;
    //-----------------------------------------------------------------------------
    public string BlazorUrl => _blazorUrl ?? (_blazorUrl = StringHelper.CombineUrl(Page.Name, Name));
    //-----------------------------------------------------------------------------
    internal string LookupKey => _lookupKey ?? (_lookupKey = StringHelper.TrimUrl(BlazorUrl));
    //-----------------------------------------------------------------------------
    public IconUi? Icon { get; private set; }
    //-----------------------------------------------------------------------------
    public Control Parent { get; private set; }
    //-----------------------------------------------------------------------------
    internal Control Unauth()
    {
      _isAccessSpecified = true;
      Perm = null;
      // This changes the instance in place, so every holder of a shared registered control sees
      // the Deny.
      PermAccess = RoleAccessTypeUi.Deny;
      return this;
    }
    //-----------------------------------------------------------------------------
    internal Control Auth(PeerPerm perm, RoleAccessTypeUi access = RoleAccessTypeUi.Allow)
    {
      _isAccessSpecified = true;
      Perm = perm;
      // Access is Allow unless a value is passed; the instance is changed in place and returned
      // for chaining.
      PermAccess = access;
      return this;
    }
  }
}
