using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebDavPortal.Server.Pages
{
	/// <summary>
	/// Turns the branding policy's default view mode (as stored in UserSettings) into the start page's body
	/// classes: "vw" for the VW layout, the skin's "mod-skin-light"/"mod-skin-dark" and the font size's
	/// "root-text-sm"/"root-text"/"root-text-lg"/"root-text-xl" (the classes of the portal layout's settings panel).
	/// Themes are separate CSS files (css/themes/cust-theme-N.css), not body classes, so the theme adds none.
	/// Empty values read as the WebPortal mapper reads them: skin 0 (Default), font size 1 (MD).
	/// </summary>
	public static class BrandingViewModeCss
	{
		private static readonly string[] SkinClasses = { null, "mod-skin-light", "mod-skin-dark" };
		private static readonly string[] FontSizeClasses = { "root-text-sm", "root-text", "root-text-lg", "root-text-xl" };

		public static string ToBodyClasses(string isVw, string theme, string skin, string fontSize)
		{
			var classes = new List<string>();
			if (!string.IsNullOrEmpty(isVw) && isVw.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase))
				classes.Add("vw");

			int skinIndex = ReadIndex(skin, 0);
			if (skinIndex >= 0 && skinIndex < SkinClasses.Length && SkinClasses[skinIndex] != null)
				classes.Add(SkinClasses[skinIndex]);

			int fontIndex = ReadIndex(fontSize, 1);
			if (fontIndex >= 0 && fontIndex < FontSizeClasses.Length)
				classes.Add(FontSizeClasses[fontIndex]);

			return string.Join(" ", classes);
		}

		private static int ReadIndex(string value, int whenEmpty)
		{
			if (string.IsNullOrEmpty(value))
				return whenEmpty;
			return int.TryParse(value, out int index) ? index : -1;
		}
	}
}
