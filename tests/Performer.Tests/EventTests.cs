/*
 * Tests that a wrapped control's events run their assigned actions at run time and expose their
 * arguments, including ref arguments, through the EventParameters property. The static helpers are
 * shared with ActionTests. Raise fires a control's protected On method by reflection, and EventID
 * gives the event number. SetPropertyAction registers a set-property action in
 * clsAppGlobals.Actions, and AssignAction ties a registered action to an event by running method 1
 * of the performer through DO.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace Performer.Tests
{
	public delegate void AskHandler(object sender, ref int value);

	public class RefSource
	{
		public event AskHandler Asked;
		public int Ask()
		{
			// The value starts at 1 and each handler may change it through ref; Ask returns
			// whatever the handlers leave behind.
			int v = 1;
			if (Asked != null) Asked(this, ref v);
			return v;
		}
	}

	public class EventTests
	{
		public static void Raise(Control c, string method, EventArgs e)
		{
			// The method is looked up by the exact runtime type of e, so a MouseEventArgs matches
			// OnMouseDown(MouseEventArgs). A name that is not found makes GetMethod return null,
			// and the Invoke then throws a NullReferenceException.
			c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { e.GetType() }, null).Invoke(c, new object[] { e });
		}

		public static int EventID(Type t, string name)
		{
			// For example, an event at position 3 of t.GetEvents() gets ID 103. An unknown name
			// gives GetEvent null, and its index -1 then gives 99.
			return 100 + Array.IndexOf(t.GetEvents(), t.GetEvent(name));
		}

		/// <summary>
		/// The host's "Set property" action: value into property prop (key: AdditionalID) of p.
		/// </summary>
		public static clsAction SetPropertyAction(int id, Performer p, int prop, object key, object value)
		{
			// The first method parameter names the target property; its value object is taken from
			// the new clsPropPerformerProp and filled in place. The second parameter carries the
			// value.
			clsPropPerformerProp pp = new clsPropPerformerProp();
			clsPerformerProp target = (clsPerformerProp)pp.getValue();
			target.PageID = p.ParentID;
			target.PerformerID = p.ID;
			target.PropertyID = prop;
			target.AdditionalID = key;
			clsProperty v = new clsProperty();
			v.setProperty(value);
			clsAction a = new clsAction();
			a.nID = id;
			a.nMethodID = 0;
			a.PageID = p.ParentID;
			a.PerformerID = p.ID;
			a.methodParams = new clsProperty[] { pp, v };
			// The action is only registered here; callers either run it through DO or attach it to
			// an event.
			clsAppGlobals.Actions[id] = a;
			return a;
		}

		/// <summary>
		/// The "AssignActions" action of p: the registered action actionID on event eventID.
		/// </summary>
		public static void AssignAction(Performer p, int eventID, int actionID)
		{
			clsEventID eid = new clsEventID();
			eid.EventID = eventID;
			clsPerformerActions acts = new clsPerformerActions();
			acts.ActionID = actionID;
			clsProperty p0 = new clsProperty();
			p0.setProperty(eid);
			clsProperty p1 = new clsProperty();
			p1.setProperty(acts);
			// This action is not registered in clsAppGlobals.Actions; it runs at once on p.
			clsAction a = new clsAction();
			a.nMethodID = 1;
			a.methodParams = new clsProperty[] { p0, p1 };
			p.DO(a, null, null);
		}

		[Fact]
		public void ClickRunsTheAssignedActionAtRunTimeOnly()
		{
			EPForm page = Host.NewPage(true);
			Performer button = Host.Add(page, 1, typeof(Button));
			Performer text = Host.Add(page, button.GetMaximumUsedID() + 1, typeof(TextBox));
			Performer other = Host.Add(page, text.GetMaximumUsedID() + 1, typeof(Button));
			SetPropertyAction(10, text, Host.IndexOf(text, "Text"), null, "clicked");
			AssignAction(button, EventID(typeof(Button), "Click"), 10);

			// A click on a different button leaves the text empty, so the action is bound to the
			// one event it was assigned to.
			Raise((Control)other.GetObject(), "OnClick", EventArgs.Empty);
			Assert.Equal("", ((TextBox)text.GetObject()).Text);
			Raise((Control)button.GetObject(), "OnClick", EventArgs.Empty);
			Assert.Equal("clicked", ((TextBox)text.GetObject()).Text);

			clsAppGlobals.RunMode = false;
			((TextBox)text.GetObject()).Text = "";
			Raise((Control)button.GetObject(), "OnClick", EventArgs.Empty);
			Assert.Equal("", ((TextBox)text.GetObject()).Text);
		}

		[Fact]
		public void EventParametersAreReadableDuringTheActionsAndByRefValuesReachTheSource()
		{
			EPForm page = Host.NewPage(true);
			Performer button = Host.Add(page, 1, typeof(Button));
			int evData = Host.IndexOf(button, "EventParameters");
			PropertyIndexer key = new PropertyIndexer();
			// The key names the event in Parent and the event handler's parameter name in
			// AdditionalID.
			key.Parent = "MouseDown";
			key.AdditionalID = "e";
			object seen = null;
			clsEPEvent ev = button.getEventByID(EventID(typeof(Button), "MouseDown")).getBaseEvent();
			ev.setTask(new clsTask());
			ev.Fired += delegate(object sender, EPSTDEventArgs e) { seen = button.getProperty(evData, key); };
			MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 1, 5, 7, 0);
			Raise((Control)button.GetObject(), "OnMouseDown", args);
			// Assert.Same shows that the parameter read during the event is the very
			// MouseEventArgs instance that was raised.
			Assert.Same(args, seen);

			Performer source = Host.Add(page, button.GetMaximumUsedID() + 1, typeof(RefSource));
			PropertyIndexer refKey = new PropertyIndexer();
			refKey.Parent = "Asked";
			refKey.AdditionalID = "value";
			SetPropertyAction(20, source, Host.IndexOf(source, "EventParameters"), refKey, 42);
			AssignAction(source, EventID(typeof(RefSource), "Asked"), 20);
			// Ask starts at 1 and returns 42, so the action's write to the "value" parameter went
			// back through the ref argument to RefSource.
			Assert.Equal(42, ((RefSource)source.GetObject()).Ask());
		}
	}
}
