using Microsoft.Office.Tools.Outlook;
using System;
using System.Collections.Generic;

namespace Outlook2010Addin
{
    /// <summary>
    /// The class the host loads (the entry point the add-in's manifest names). Its startup hands
    /// itself and the host's factory to Globals, then gives the host the ribbon.
    /// </summary>
    public sealed class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        internal Microsoft.Office.Interop.Outlook.Application Application;

        public ThisAddIn(Factory factory, IServiceProvider serviceProvider)
            : base(factory, serviceProvider)
        {
            Globals.Factory = factory;
        }

        protected override void Initialize()
        {
            this.Application = this.GetHostItem<Microsoft.Office.Interop.Outlook.Application>();
            Globals.ThisAddIn = this;
        }

        protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { new Ribbon() };
        }

        // The add-in has no form regions, in any window.
        internal IList<IFormRegion> GetFormRegions()
        {
            return new List<IFormRegion>();
        }

        internal FormRegionCollectionBase GetFormRegions(object window, Type collectionType)
        {
            return (FormRegionCollectionBase)Activator.CreateInstance(collectionType, GetFormRegions());
        }
    }
}
