using M2Boolean = TalleRex.Core.WebPortal.Components.Booleans.M2Boolean;
