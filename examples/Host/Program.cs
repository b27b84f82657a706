/*
 * Main builds the page, wraps both controls with wrap, registers the page in clsAppGlobals.Pages
 * and its performers in Children, and stores the action in clsAppGlobals.Actions. Only after that
 * is the assignment sent through button.DO, since it refers to the page, performer and action by
 * ID. When the page loads, showProperties opens a second window. listProperties and editProperty
 * share lstProps and the static button, editing one property and then redrawing the list.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using EPControl;

namespace Performer.Example
{
	/// <summary>
	/// Does the host's part for one page: a Button and a TextBox wrapped as performers, the
	/// Button's Click bound to a "Set property" action on the TextBox, and a plain property list
	/// of the Button whose Edit... opens the property's own editor. --design shows the page at
	/// design time instead, printing the design events.
	/// </summary>
	public class Program
	{
		static EPForm page;
		static Performer button;
		static ListBox lstProps;

		[STAThread]
		public static void Main(string[] args)
		{
			// Only an exact first argument of --design selects design time; RunMode is set to the
			// opposite.
			bool design = args.Length > 0 && args[0] == "--design";
			clsAppGlobals.RunMode = !design;
			Application.ThreadException += new ThreadExceptionEventHandler(onThreadException);

			page = new EPForm();
			page.ID = 1;
			page.Text = design ? "Example page (design time)" : "Example page";
			page.ClientSize = new Size(320, 120);
			page.StartPosition = FormStartPosition.CenterScreen;
			// Registering the page under its ID lets code that walks clsAppGlobals.Pages, such as
			// the property-choosing dialog, reach the performers in Children.
			clsAppGlobals.Pages[page.ID] = page;
			button = wrap(1, typeof(Button), "button1", new Point(16, 16));
			// The TextBox's ID starts one above the highest ID the button reports using, so the
			// two performers' IDs stay distinct.
			Performer text = wrap(button.GetMaximumUsedID() + 1, typeof(TextBox), "text1", new Point(16, 56));
			page.Children = new IPerformer[] { button, text };
			((Button)button.GetObject()).Text = "Click me";

			// The host's actions: "Set property" of text1's Text, assigned to button1's Click.
			clsPropPerformerProp target = new clsPropPerformerProp();
			// The clsPerformerProp made by target's constructor is filled in place, so target
			// itself ends up naming text1's Text property on this page.
			clsPerformerProp pp = (clsPerformerProp)target.getValue();
			pp.PageID = page.ID;
			pp.PerformerID = text.ID;
			// indexOf gives -1 if the TextBox has no property called Text.
			pp.PropertyID = indexOf(text, "Text");
			clsProperty value = new clsProperty();
			value.setProperty("Button clicked");
			clsAction setText = new clsAction();
			setText.nID = 1;
			setText.sName = "Show a text";
			setText.PageID = page.ID;
			setText.PerformerID = text.ID;
			setText.methodParams = new clsProperty[] { target, value };
			// Stored under its nID so that acts, which holds only ActionID 1, can refer to it.
			clsAppGlobals.Actions[setText.nID] = setText;
			clsEventID eid = new clsEventID();
			// Event IDs are 100 plus the event's position in typeof(Button).GetEvents(), the same
			// numbering print uses; if Click sat at position 3 the ID would be 103.
			eid.EventID = 100 + Array.IndexOf(typeof(Button).GetEvents(), typeof(Button).GetEvent("Click"));
			clsPerformerActions acts = new clsPerformerActions();
			acts.ActionID = setText.nID;
			clsAction assign = new clsAction();
			assign.nMethodID = 1;
			assign.methodParams = new clsProperty[] { new clsProperty(), new clsProperty() };
			assign.methodParams[0].setProperty(eid);
			assign.methodParams[1].setProperty(acts);
			// Sent directly rather than from an event, so there is no sender or event argument.
			button.DO(assign, null, null);

			print(button);
			print(text);
			if (design)
			{
				// Design event IDs 0 to 4 are taken to be these five events, in this order.
				string[] names = new string[] { "MouseDown", "MouseMove", "MouseUp", "KeyDown", "KeyUp" };
				for (int i = 0; i < 5; i++)
				{
					string name = names[i];
					// name is declared inside the loop body, so each handler captures its own copy
					// and prints the event it was attached for.
					button.getEventByID(i).getBaseEvent().Fired += delegate(object sender, EPSTDEventArgs e) { Console.WriteLine("design event " + name + " on " + sender); };
					text.getEventByID(i).getBaseEvent().Fired += delegate(object sender, EPSTDEventArgs e) { Console.WriteLine("design event " + name + " on " + sender); };
				}
			}
			// The property window is opened once the page loads, placed just right of the page and
			// owned by it.
			page.Load += new EventHandler(showProperties);
			Application.Run(page);
		}

		/// <summary>
		/// The control is added to the page and positioned before OnDeserialize is called on its
		/// performer.
		/// </summary>
		static Performer wrap(int id, Type t, string name, Point location)
		{
			Performer p = Performer.CreatePerformer(id, page, t);
			p.SetFixedName(name);
			Control c = (Control)p.GetObject();
			c.Location = location;
			page.Controls.Add(c);
			p.OnDeserialize();
			return p;
		}

		static int indexOf(Performer p, string name)
		{
			for (int i = 0; i < p.Count; i++)
			{
				if (p.GetPropertyName(i) == name) return i;
			}
			return -1;
		}

		static void print(Performer p)
		{
			Console.WriteLine("== " + p.InstanceName + " (" + p.ObjType + ")");
			for (int i = 0; i < p.Count; i++)
				Console.WriteLine("property " + p.GetPropertyName(i) + " = " + p[i].ToDispString());
			for (int i = 0; i < p.getMethodCount(); i++)
				Console.WriteLine("action " + p.getMethod(i).Name + ": " + p.getMethod(i).Description);
			for (int i = 0; i < p.getEventCount(); i++)
				Console.WriteLine("event " + p.getEventNameByID(100 + i));
		}

		/// <summary>
		/// The host's property grid in its plainest form: name and value a line, and Edit...
		/// </summary>
		static void showProperties(object sender, EventArgs e)
		{
			Form frm = new Form();
			frm.Text = "Properties of " + button.InstanceName;
			frm.ClientSize = new Size(360, 400);
			frm.StartPosition = FormStartPosition.Manual;
			frm.Location = new Point(page.Right + 8, page.Top);
			lstProps = new ListBox();
			lstProps.SetBounds(8, 8, 344, 352);
			Button edit = new Button();
			edit.Text = "Edit...";
			edit.SetBounds(277, 368, 75, 23);
			edit.Click += new EventHandler(editProperty);
			frm.Controls.Add(lstProps);
			frm.Controls.Add(edit);
			listProperties();
			frm.Show(page);
		}

		static void listProperties()
		{
			int sel = lstProps.SelectedIndex;
			lstProps.Items.Clear();
			for (int i = 0; i < button.Count; i++)
			{
				clsPropertyDesc d = button[i];
				lstProps.Items.Add(button.GetPropertyName(i) + " = " + d.ToDispString() + (d.bReadOnly ? " (read-only)" : ""));
			}
			lstProps.SelectedIndex = sel;
		}

		static void editProperty(object sender, EventArgs e)
		{
			int i = lstProps.SelectedIndex;
			clsPropertyDesc d = button[i];
			if (d == null || !d.useSelectionDialog()) return;
			object v = d.objProperty.getCoreValue();
			// The editor gets the current core value by reference; a changed value goes through
			// setProperty unless the property is read-only, and the list is redrawn either way,
			// since the editor may have changed the value itself.
			if (d.showSelectionDialog(page, ref v))
			{
				if (!d.bReadOnly)
					button.setProperty(i, null, v);
				Console.WriteLine(button.GetPropertyName(i) + " is now " + button[i].ToDispString());
				listProperties();
			}
		}

		static void onThreadException(object sender, ThreadExceptionEventArgs e)
		{
			// Exceptions on the UI thread go to the host's notifier instead of the default Windows
			// Forms dialog.
			clsAppGlobals.NotifyException(sender, e.Exception);
		}
	}
}
