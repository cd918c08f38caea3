// Stand-in for VSTO's ribbon classes (Microsoft.Office.Tools.Ribbon): only the members the add-ins
// use. No ribbon is drawn; the host finds a button by its label and raises its Click.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Microsoft.Office.Tools.Ribbon
{
	public interface IRibbonExtension
	{
	}

	public enum RibbonControlIdType
	{
		Custom,
		Office
	}

	public class RibbonControlId
	{
		public RibbonControlIdType ControlIdType { get; set; }
		public string OfficeId { get; set; }
	}

	public class RibbonControlEventArgs : EventArgs
	{
		public RibbonControlEventArgs(RibbonControl control)
		{
			Control = control;
		}

		public RibbonControl Control { get; }
	}

	public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

	public class RibbonComponent : Component
	{
		public string Name { get; set; }
		public string Label { get; set; }

		// Nothing is laid out here, so there is no layout to hold back or redo.
		public void SuspendLayout() { }
		public void ResumeLayout(bool performLayout) { }
		public void PerformLayout() { }
	}

	public class RibbonTab : RibbonComponent
	{
		public RibbonControlId ControlId { get; } = new RibbonControlId();
		public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
	}

	public class RibbonGroup : RibbonComponent
	{
		public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
	}

	public class RibbonControl : RibbonComponent
	{
		public string Description { get; set; }
	}

	public class RibbonButton : RibbonControl
	{
		public Core.RibbonControlSize ControlSize { get; set; }
		public Image Image { get; set; }
		public bool ShowImage { get; set; }
		public event RibbonControlEventHandler Click;

		// What the host does when the user clicks the button.
		public void PerformClick()
		{
			Click?.Invoke(this, new RibbonControlEventArgs(this));
		}
	}

	public class RibbonBase : RibbonComponent, IRibbonExtension
	{
		public RibbonBase(RibbonFactory factory)
		{
			Factory = factory;
		}

		public RibbonFactory Factory { get; }
		public string RibbonType { get; set; }
		public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();
	}

	public class RibbonFactory
	{
		// The ribbons of the loaded add-in, as the host shows them.
		public IList<IRibbonExtension> Ribbons { get; } = new List<IRibbonExtension>();

		public RibbonTab CreateRibbonTab() => new RibbonTab();
		public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
		public RibbonButton CreateRibbonButton() => new RibbonButton();

		public RibbonButton FindButton(string label)
		{
			return Ribbons.OfType<RibbonBase>().SelectMany(r => r.Tabs).SelectMany(t => t.Groups)
				.SelectMany(g => g.Items).OfType<RibbonButton>().FirstOrDefault(b => b.Label == label);
		}
	}

	public class RibbonCollectionBase
	{
		private readonly RibbonFactory factory;

		protected RibbonCollectionBase(RibbonFactory factory)
		{
			this.factory = factory;
		}

		protected T GetRibbon<T>() where T : RibbonBase
		{
			return factory.Ribbons.OfType<T>().FirstOrDefault();
		}

		// The stand-in host has a single window, so every window's ribbons are these.
		protected T GetRibbonContextCollection<T>(object window) where T : RibbonCollectionBase
		{
			return (T)this;
		}
	}
}
