using System;
using System.Reflection;
using System.Windows.Forms;
using EPControl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Performer.Tests
{
	/// <summary>
	/// Does the host's part for the tests: a page in the stand-in's registry, and performers
	/// wrapped on it and loaded as the host loads them.
	/// </summary>
	public class Host
	{
		public static EPForm NewPage(bool runMode)
		{
			clsAppGlobals.RunMode = runMode;
			clsAppGlobals.Pages.Clear();
			clsAppGlobals.Actions.Clear();
			clsAppGlobals.Tasks.Clear();
			EPForm page = new EPForm();
			page.ID = 1;
			clsAppGlobals.Pages[page.ID] = page;
			return page;
		}

		/// <summary>
		/// Wraps a new object of type t, puts a control on the page and runs the load step, which
		/// also hooks the design-time events.
		/// </summary>
		public static Performer Add(EPForm page, int id, Type t)
		{
			Performer p = Performer.CreatePerformer(id, page, t);
			IPerformer[] children = new IPerformer[page.Children.Length + 1];
			page.Children.CopyTo(children, 0);
			children[page.Children.Length] = p;
			page.Children = children;
			if (p.GetObject() is Control)
				page.Controls.Add((Control)p.GetObject());
			p.OnDeserialize();
			return p;
		}

		public delegate void DialogStep(Form dialog);

		/// <summary>
		/// Does what a person would do in the next modal dialog, once it shows; stopping the
		/// timer that it returns drops the step.
		/// </summary>
		public static Timer OnDialog(DialogStep step)
		{
			Timer t = new Timer();
			t.Interval = 50;
			t.Tick += delegate
			{
				for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
				{
					if (Application.OpenForms[i].Modal && Application.OpenForms[i].Visible)
					{
						t.Stop();
						step(Application.OpenForms[i]);
						return;
					}
				}
			};
			t.Start();
			return t;
		}

		public static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		/// <summary>
		/// Runs a dialog's event handler, as a click would.
		/// </summary>
		public static void Handle(object o, string handler)
		{
			o.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { null, EventArgs.Empty });
		}

		public static int IndexOf(Performer p, string name)
		{
			for (int i = 0; i < p.Count; i++)
			{
				if (p.GetPropertyName(i) == name) return i;
			}
			return -1;
		}
	}
}
