/*
 * Marks a class, interface or method; LogPlugin reads Disabled at each of these levels to switch
 * its logging off or on.
 */
using System;

namespace FendaVan.WebPluginFramework
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface)]
    public sealed class LogAttribute : Attribute
    {
        private bool mDisabled;

        public bool Disabled
        {
            get { return mDisabled; }
            set { mDisabled = value; }
        }
    }
}
