/*
 * Property attribute that records a VCP code string, passed to the constructor, and a settable
 * MonitorProfileCompatibilityOption field.
 */
using System;

namespace PCWidget.Utility
{
    [AttributeUsage(AttributeTargets.Property)]
    public class MonitorProfileAttribute : Attribute
    {
        public MonitorProfileAttribute(string vcp)
        {
            this.VcpCode = vcp;
        }

        public MonitorProfileCompatibilityOption CompatibilityOption;

        public string VcpCode { get; }
    }
}
