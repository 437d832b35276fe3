/*
 * Renders the server's HTML status page. Index collects the assembly file version, machine name,
 * runtime, request URL, process bitness and OS string into a ServerInfoViewModel and returns the
 * default view. GetServerIcon picks image paths based on the reported platform, and Links turns
 * URLs into anchor markup.
 */
using System.Reflection;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.Server.Models;

namespace TalleRex.Core.Server.Controllers
{
    public class ServerInfoController : Controller
    {

        public IActionResult Index()
        {
            // The assembly must carry an AssemblyFileVersionAttribute, because the initializer
            // below reads attrs[0] without checking the array length.
            var attrs = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
            // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, which sets the bitness
            // label.
            var model = new ServerInfoViewModel
            {
                Title = "TalleRex Server",
                ServerIconPath = GetServerIcon(ImageType.ServerIcon),
                LitVersion = ((AssemblyFileVersionAttribute)attrs[0]).Version,
                LitServerName = Environment.MachineName,
                LitRuntime = OS.Runtime.NetCoreVersion,
                LitUrl = Links($"{Request.Scheme}://{Request.Host}"),
                LitAspNetMode = IntPtr.Size == 8 ? "64-bit" : "32-bit",
                CLRLogoPath = GetServerIcon(ImageType.ClrLogo),
                OsLogoPath = GetServerIcon(ImageType.OsLogo),
                LitOS = Environment.OSVersion.VersionString
            };
            return View(model);
        }

        private string GetServerIcon(ImageType imgType)
        {
            // The CLR logo is the same on every platform, so it is returned before the platform
            // check.
            if (imgType == ImageType.ClrLogo) return "/images/netfx-logo-new.ico";
            // Only MacOSX and Unix get their own images. Every other PlatformID, such as Win32NT,
            // falls through to the Windows images.
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.MacOSX:
                    return imgType == ImageType.ServerIcon ? "/images/server-mac.ico" : "/images/mac-logo.ico";
                case PlatformID.Unix:
                    return imgType == ImageType.ServerIcon ? "/images/server-linux.ico" : "/images/ubuntu-logo.ico";
            }
            return imgType == ImageType.ServerIcon ? "/images/server-windows.ico" : "/images/windows-logo.ico";
        }

        /// <summary>
        /// Joins non-empty URLs into anchor tags separated by "&lt;br/&gt;". The first flag keeps a
        /// separator from appearing before the first link, so a single URL produces one bare
        /// anchor.
        /// </summary>
        private string Links(params string[] urls)
        {
            string host = Request.Host.Host;
            var sb = new StringBuilder();
            bool first = true;

            foreach (string url in urls)
            {
                if (string.IsNullOrEmpty(url))
                    continue;

                if (!first)
                    sb.Append($"<br/>\n");
                else
                    first = false;
                string urlToLink = url.Replace("0.0.0.0", host).Replace("*", host);
                sb.Append($"<a href=\"{urlToLink}\">{urlToLink}</a>");
            }

            return sb.ToString();
        }
    }
}
