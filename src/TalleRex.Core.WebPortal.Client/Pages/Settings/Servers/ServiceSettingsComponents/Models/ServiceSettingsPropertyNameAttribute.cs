/*
 * Property attribute that carries an alternate settings name, such as the dotted WmSvc keys used
 * on the IIS settings model.
 */
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ServiceSettingsPropertyNameAttribute
        : Attribute
    {
        public ServiceSettingsPropertyNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
