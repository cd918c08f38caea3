// Stand-in for the VSTO runtime (Microsoft.Office.Tools, Microsoft.Office.Tools.Outlook): the add-in
// base class and a host that loads an add-in the way Office does: it creates the add-in's entry
// class with a factory and the host application, starts it, and keeps the ribbons it creates.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
	public interface Factory
	{
		RibbonFactory GetRibbonFactory();
	}

	public abstract class AddInBase
	{
		private readonly Factory factory;
		private readonly IServiceProvider serviceProvider;

		protected AddInBase(Factory factory, IServiceProvider serviceProvider)
		{
			this.factory = factory;
			this.serviceProvider = serviceProvider;
		}

		protected T GetHostItem<T>()
		{
			return (T)serviceProvider.GetService(typeof(T));
		}

		protected abstract void Initialize();

		protected virtual IRibbonExtension[] CreateRibbonObjects()
		{
			return new IRibbonExtension[0];
		}

		internal void OnStartup()
		{
			Initialize();
			foreach (IRibbonExtension ribbon in CreateRibbonObjects())
				factory.GetRibbonFactory().Ribbons.Add(ribbon);
		}
	}

	public class AddInHost : Factory, Outlook.Factory, IServiceProvider
	{
		private readonly object application;
		private readonly RibbonFactory ribbonFactory = new RibbonFactory();

		public AddInHost(object application)
		{
			this.application = application;
		}

		public RibbonFactory GetRibbonFactory() => ribbonFactory;

		public object GetService(Type serviceType)
		{
			return serviceType.IsInstanceOfType(application) ? application : null;
		}

		// The entry point is what an add-in's manifest names: its assembly and its ThisAddIn class.
		public AddInBase Load(string assemblyPath, string entryPointTypeName)
		{
			Type type = Assembly.LoadFrom(assemblyPath).GetType(entryPointTypeName, true);
			var addIn = (AddInBase)Activator.CreateInstance(type, this, this);
			addIn.OnStartup();
			return addIn;
		}

		// Clicks a ribbon button. No user sits at this host, so each message box the add-in shows
		// during the click is closed as soon as it is up; their captions are returned in order.
		public IList<string> Click(string buttonLabel)
		{
			RibbonButton button = ribbonFactory.FindButton(buttonLabel)
				?? throw new ArgumentException("No ribbon button labelled " + buttonLabel);
			var captions = new List<string>();
			using (var timer = new Timer { Interval = 100 })
			{
				timer.Tick += (sender, e) =>
				{
					foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
					{
						captions.Add(form.Text);
						form.Close();
					}
				};
				timer.Start();
				button.PerformClick();
			}
			return captions;
		}
	}
}

namespace Microsoft.Office.Tools.Outlook
{
	public interface Factory : Microsoft.Office.Tools.Factory
	{
	}

	public interface IFormRegion
	{
	}

	public class FormRegionCollectionBase : ReadOnlyCollection<IFormRegion>
	{
		public FormRegionCollectionBase(IList<IFormRegion> list)
			: base(list)
		{
		}
	}
}
