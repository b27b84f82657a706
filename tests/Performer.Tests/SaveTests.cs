/*
 * Checks that a Performer survives saving and loading through BinaryFormatter, and cloning.
 * RoundTrip serializes the performer, re-parents the copy on a page and runs OnDeserialize, the
 * same load step that Host.Add runs. The tests then compare property values, IDs, stored action
 * returns, child performers and event hooking with the original.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace Performer.Tests
{
	public class SaveTests
	{
		static Performer RoundTrip(Performer p, EPForm page)
		{
			MemoryStream ms = new MemoryStream();
			new BinaryFormatter().Serialize(ms, p);
			ms.Position = 0;
			Performer q = (Performer)new BinaryFormatter().Deserialize(ms);
			// The parent is assigned before OnDeserialize, in the same order as Host.Add, which
			// creates the performer on its page and then loads it.
			q.ParentID = page.ID;
			q.ParentPerformer = page;
			q.OnDeserialize();
			return q;
		}

		[Fact]
		public void SavedPerformerLoadsWithItsObjectReturnsAndChildren()
		{
			EPForm page = Host.NewPage(true);
			Performer text = Host.Add(page, 1, typeof(TextBox));
			text.SetFixedName("text1");
			text.setProperty(Host.IndexOf(text, "Text"), null, "saved");
			text.setProperty(Host.IndexOf(text, "Width"), null, 150);
			// The method index is looked up by name because its position depends on the type's
			// reflected methods; the action then runs FindForm and stores its result under action
			// ID 40.
			int findForm = -1;
			for (int i = 0; i < text.getMethodCount(); i++)
			{
				if (text.getMethod(i).Name == "FindForm") findForm = i;
			}
			clsAction a = new clsAction();
			a.nID = 40;
			a.nMethodID = findForm;
			text.DO(a, null, null);
			MethodReturn mr = ((MethodReturnList)text.GetDescObject(Host.IndexOf(text, "ActionReturns")).objProperty.getCoreValue()).GetMethodReturnByName("FindForm");
			Performer ret = (Performer)mr.GetReturnValue(0).RawData;
			Assert.Same(page, ret.GetObject());

			// An event that failed to hook stays marked bad after loading, and is not hooked again.
			bool[] good = (bool[])Host.Field(text, "goodEvents");
			// Event slots in goodEvents are indexed by event ID minus 100.
			good[EventTests.EventID(typeof(TextBox), "Click") - 100] = false;

			// NewPage empties the global registries and registers a new page, again with ID 1, so
			// the loaded copy sits on a different form.
			EPForm page2 = Host.NewPage(true);
			Performer q = RoundTrip(text, page2);
			TextBox box = (TextBox)q.GetObject();
			Assert.Equal("saved", box.Text);
			Assert.Equal(150, box.Width);
			Assert.Equal(1, q.ID);
			Assert.Equal(typeof(TextBox), q.ObjType);
			Assert.Equal("text1", q.InstanceName);
			MethodReturn mr2 = ((MethodReturnList)q.GetDescObject(Host.IndexOf(q, "ActionReturns")).objProperty.getCoreValue()).GetMethodReturnByName("FindForm");
			Performer ret2 = (Performer)mr2.GetReturnValue(0).RawData;
			// The return value is restored as a child performer with the same ID, FindChildByID
			// finds it, and the value stored for action 40 loads as an EPForm.
			Assert.Equal(ret.ID, ret2.ID);
			Assert.Same(ret2, q.FindChildByID(ret.ID));
			Assert.IsType<EPForm>(mr2.GetValue(40));

			// Click was marked bad before saving, so raising it leaves the text unchanged, while
			// Leave runs the action and sets the text.
			page2.Children = new IPerformer[] { q };
			EventTests.SetPropertyAction(10, q, Host.IndexOf(q, "Text"), null, "clicked");
			EventTests.AssignAction(q, EventTests.EventID(typeof(TextBox), "Click"), 10);
			EventTests.AssignAction(q, EventTests.EventID(typeof(TextBox), "Leave"), 10);
			EventTests.Raise(box, "OnClick", EventArgs.Empty);
			Assert.Equal("saved", box.Text);
			EventTests.Raise(box, "OnLeave", EventArgs.Empty);
			Assert.Equal("clicked", box.Text);
		}

		[Fact]
		public void PerformerWithIDZeroIsSavedWithoutObjectOrReturns()
		{
			EPForm page = Host.NewPage(true);
			// A Performer made with new and SetObject keeps ID 0; the count shows that method ID 2
			// ran Calc.Add once.
			Performer p = new Performer();
			p.SetObject(new Calc());
			clsAction a = new clsAction();
			a.nID = 30;
			a.nMethodID = 2;
			a.methodParams = new clsProperty[] { new clsProperty(), new clsProperty() };
			p.DO(a, null, null);
			Assert.Equal(1, ((Calc)p.GetObject()).Count);

			// After loading, an ID-0 performer has its type but only TypeInitialized status, and
			// the return list for Add holds no actions.
			Performer q = RoundTrip(p, page);
			Assert.Equal(0, q.ID);
			Assert.Equal(typeof(Calc), q.ObjType);
			Assert.Equal(enumPerformerStatus.TypeInitialized, q.Status);
			MethodReturnList list = (MethodReturnList)q.GetDescObject(Host.IndexOf(q, "ActionReturns")).objProperty.getCoreValue();
			Assert.Equal(0, list.GetMethodReturnByName("Add").ActionCount);
		}

		[Fact]
		public void CloneHasTheTypeIDAndPropertyValuesOfTheOriginal()
		{
			EPForm page = Host.NewPage(true);
			Performer text = Host.Add(page, 1, typeof(TextBox));
			text.setProperty(Host.IndexOf(text, "Text"), null, "cloned");
			text.setProperty(Host.IndexOf(text, "Width"), null, 120);
			// The clone's values are read from its descriptors rather than from a control.
			Performer c = (Performer)text.Clone();
			Assert.Equal(1, c.ID);
			Assert.Equal(typeof(TextBox), c.ObjType);
			Assert.Equal("cloned", c.GetDescObject(Host.IndexOf(c, "Text")).objProperty.getCoreValue());
			Assert.Equal(120, c.GetDescObject(Host.IndexOf(c, "Width")).objProperty.getCoreValue());
		}
	}
}
