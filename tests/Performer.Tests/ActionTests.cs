/*
 * Tests how a Performer passes property values to and from the object it wraps, runs registered
 * actions on that object's methods and keeps their return values per action, numbers and finds
 * nested child performers, and stops reacting to events once closed. Each test builds a page
 * through Host, registers actions in the shared static clsAppGlobals.Actions table, and drives the
 * performer with setProperty, getProperty and DO. Several tests switch clsAppGlobals.RunMode
 * partway through to check how the same calls behave at design time.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace Performer.Tests
{
	public class ActionTests
	{
		[Fact]
		public void SetPropertyReachesTheObjectAtRunTimeAndStaysOnTheDescriptorAtDesignTime()
		{
			EPForm page = Host.NewPage(true);
			Performer text = Host.Add(page, 1, typeof(TextBox));
			// The second ID is one above the largest ID the text performer uses, so it cannot
			// clash with any child performer IDs that the text performer has taken.
			Performer calc = Host.Add(page, text.GetMaximumUsedID() + 1, typeof(Calc));
			TextBox box = (TextBox)text.GetObject();
			text.setProperty(Host.IndexOf(text, "Text"), null, "hello");
			text.setProperty(Host.IndexOf(text, "Width"), null, 150);
			// The string "7" reads back as the int 7 on the Calc object, so the value is converted
			// to the property's type on the way in.
			calc.setProperty(Host.IndexOf(calc, "Count"), null, "7");
			Assert.Equal("hello", box.Text);
			Assert.Equal(150, box.Width);
			Assert.Equal(7, ((Calc)calc.GetObject()).Count);
			box.Text = "typed";
			// After the box itself is changed, getProperty returns "typed", so at run time the
			// value is read from the live object and not from a stored copy.
			Assert.Equal("typed", text.getProperty(Host.IndexOf(text, "Text"), null));
			Assert.Equal(150, text[Host.IndexOf(text, "Width")].objProperty.getCoreValue());

			clsAppGlobals.RunMode = false;
			text.setProperty(Host.IndexOf(text, "Text"), null, "designed");
			// With RunMode false, the new value stays on the descriptor (checked below) and the
			// box keeps "typed".
			Assert.Equal("typed", box.Text);
			Assert.Equal("designed", text.GetDescObject(Host.IndexOf(text, "Text")).objProperty.getCoreValue());
		}

		/// <summary>
		/// Linear search over the performer's methods by name; gives -1 when none matches.
		/// </summary>
		static int MethodID(Performer p, string name)
		{
			for (int i = 0; i < p.getMethodCount(); i++)
			{
				if (p.getMethod(i).Name == name) return i;
			}
			return -1;
		}

		/// <summary>
		/// Writing into clsAppGlobals.Actions replaces any action already registered under the same
		/// id, which is how the later call with id 30 renames that action. Each value is wrapped in
		/// its own clsProperty as one method parameter.
		/// </summary>
		static clsAction MethodAction(Performer p, int id, string name, int method, params object[] values)
		{
			clsAction a = new clsAction();
			a.nID = id;
			a.sName = name;
			a.nMethodID = method;
			a.PageID = p.ParentID;
			a.PerformerID = p.ID;
			a.methodParams = new clsProperty[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				a.methodParams[i] = new clsProperty();
				a.methodParams[i].setProperty(values[i]);
			}
			clsAppGlobals.Actions[id] = a;
			return a;
		}

		/// <summary>
		/// The ActionReturns property takes a two-part key: Parent is the method index and
		/// AdditionalID is the action ID.
		/// </summary>
		static object Return(Performer p, int method, int action)
		{
			PropertyIndexer key = new PropertyIndexer();
			key.Parent = method;
			key.AdditionalID = action;
			return p.getProperty(Host.IndexOf(p, "ActionReturns"), key);
		}

		[Fact]
		public void MethodActionsKeepTheirReturnsByActionAndDesignTimeShapesTheSlots()
		{
			EPForm page = Host.NewPage(true);
			Performer calc = Host.Add(page, 1, typeof(Calc));
			int add = MethodID(calc, "Add");
			Assert.Equal("System.Int32=Add(System.Int32 a,System.Int32 b)", calc.getMethod(add).Description);
			// Both calls pass null for the sender and the event arguments. Add(2,3) gives 5 under
			// action 30 and Add(10,20) gives 30 under action 31. Count 2 shows that both calls
			// reached the same Calc object.
			calc.DO(MethodAction(calc, 30, "first", add, 2, 3), null, null);
			calc.DO(MethodAction(calc, 31, "second", add, 10, 20), null, null);
			Assert.Equal(2, ((Calc)calc.GetObject()).Count);
			Assert.Equal(5, Return(calc, add, 30));
			Assert.Equal(30, Return(calc, add, 31));

			// At design time the slots follow the host's action list: kept by ID, renamed, dropped, added.
			clsAppGlobals.RunMode = false;
			// The stub's findActions lists registered actions sorted by ID and filtered by page,
			// performer and method, so after these three changes the performer sees actions 30 and
			// 32 in that order.
			clsAppGlobals.Actions.Remove(31);
			MethodAction(calc, 30, "renamed", add);
			MethodAction(calc, 32, "third", add);
			MethodReturn mr = ((MethodReturnList)calc[Host.IndexOf(calc, "ActionReturns")].objProperty.getCoreValue()).GetMethodReturnByName("Add");
			// Slot 30 survives with its new name and keeps its value 5; slot 32 is new and empty;
			// slot 31 is gone, so its lookup also gives null.
			Assert.Equal(2, mr.ActionCount);
			Assert.Equal(30, mr.GetReturnValue(0).ActionID);
			Assert.Equal("renamed", mr.GetReturnValue(0).ActionName);
			Assert.Equal(5, mr.GetValue(30));
			Assert.Equal(32, mr.GetReturnValue(1).ActionID);
			Assert.Null(mr.GetValue(32));
			Assert.Null(mr.GetValue(31));
		}

		[Fact]
		public void SetPropertyActionChangesTheNamedProperty()
		{
			EPForm page = Host.NewPage(true);
			Performer text = Host.Add(page, 1, typeof(TextBox));
			// The action is run directly through DO, with no event involved; key null addresses
			// the plain, single-valued Text property.
			text.DO(EventTests.SetPropertyAction(10, text, Host.IndexOf(text, "Text"), null, "via action"), null, null);
			Assert.Equal("via action", ((TextBox)text.GetObject()).Text);
		}

		[Fact]
		public void ChildPerformersHaveUniqueIDsAndAreFoundByIDAndPath()
		{
			EPForm page = Host.NewPage(true);
			Performer outer = Host.Add(page, 1, typeof(Outer));
			int iInner = Host.IndexOf(outer, "Inner");
			int iMiddle = Host.IndexOf(outer, "Middle");
			Performer inner = (Performer)outer[iInner].objProperty.getCoreValue();
			Performer middle = (Performer)outer[iMiddle].objProperty.getCoreValue();
			int iDeep = Host.IndexOf(middle, "Deep");
			Performer deep = (Performer)middle[iDeep].objProperty.getCoreValue();
			// The child performer for Middle.Deep wraps the very object reached through the Outer
			// instance, not a copy.
			Assert.Same(((Outer)outer.GetObject()).Middle.Deep, deep.GetObject());

			int[] ids = new int[] { outer.ID, inner.ID, middle.ID, deep.ID };
			Array.Sort(ids);
			// Sorting the four IDs and requiring strict increase proves they are all different,
			// and the smallest is 1, the ID given to the outer performer.
			Assert.True(ids[0] == 1 && ids[0] < ids[1] && ids[1] < ids[2] && ids[2] < ids[3]);
			Assert.Same(deep, outer.FindChildByID(deep.ID));
			Assert.Same(inner, outer.FindChildByID(inner.ID));
			Assert.Null(outer.FindChildByID(999));
			// The path runs from the deepest level upward: Index is Deep's index in Middle,
			// ParentIndex.Index is Middle's index in Outer, and the chain ends with a null
			// ParentIndex.
			ChildIndex path = outer.FindChild(null, deep.ID);
			Assert.Equal(iDeep, path.Index);
			Assert.Equal(iMiddle, path.ParentIndex.Index);
			Assert.Null(path.ParentIndex.ParentIndex);
			Assert.Equal(ids[3], outer.GetMaximumUsedID());
		}

		[Fact]
		public void DesignTimeMouseReachesTheDesignEventAndClosingUnhooksTheEvents()
		{
			EPForm page = Host.NewPage(false);
			Performer button = Host.Add(page, 1, typeof(Button));
			int downs = 0;
			// Event ID 0 is a separate slot from the 100-based IDs that EventTests.EventID
			// produces for the control's own events.
			button.getEventByID(0).getBaseEvent().Fired += delegate(object sender, EPSTDEventArgs e) { downs++; };
			EventTests.Raise((Control)button.GetObject(), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
			EventTests.Raise((Control)button.GetObject(), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
			// A press and a release fire this handler once, so only the mouse-down reaches it.
			Assert.Equal(1, downs);

			clsAppGlobals.RunMode = true;
			Performer text = Host.Add(page, button.GetMaximumUsedID() + 1, typeof(TextBox));
			EventTests.SetPropertyAction(10, text, Host.IndexOf(text, "Text"), null, "clicked");
			// Action ID 10 is also registered by other tests; this registration overwrites theirs
			// in the shared table.
			EventTests.AssignAction(button, EventTests.EventID(typeof(Button), "Click"), 10);
			button.OnClosing();
			EventTests.Raise((Control)button.GetObject(), "OnClick", EventArgs.Empty);
			// The click comes after OnClosing, so the assigned action does not run and the box
			// stays empty.
			Assert.Equal("", ((TextBox)text.GetObject()).Text);
		}
	}
}
