/*
 * Checks how a Performer wraps a type: a Button added through Host gets fixed leading properties,
 * a descriptor class chosen by member kind, two leading actions ahead of the type's own methods,
 * and event IDs derived from reflection order. A second test checks which icon SetType keeps.
 */
using System;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace Performer.Tests
{
	public class PerformerTests
	{
		[Fact]
		public void WrapsAButtonWithItsPropertiesActionsAndEvents()
		{
			EPForm page = Host.NewPage(false);
			Performer p = Host.Add(page, 1, typeof(Button));

			// The first nine property slots are fixed, so the type's own properties, such as Text,
			// start at index 9 or later.
			Assert.Equal(new string[] { "Name", "Left", "Top", "Width", "Height", "Visible", "Enabled", "EventParameters", "ActionReturns" },
				new string[] { p.GetPropertyName(0), p.GetPropertyName(1), p.GetPropertyName(2), p.GetPropertyName(3), p.GetPropertyName(4), p.GetPropertyName(5), p.GetPropertyName(6), p.GetPropertyName(7), p.GetPropertyName(8) });
			int text = Host.IndexOf(p, "Text");
			Assert.True(text >= 9);
			// FlatStyle is an enum, Tag is a plain object and FlatAppearance is a nested object,
			// and each gets a different descriptor class.
			Assert.IsType<PropEnumDesc>(p[Host.IndexOf(p, "FlatStyle")]);
			Assert.IsType<PropObjectDesc>(p[Host.IndexOf(p, "Tag")]);
			Assert.IsType<PropChildPerformerDesc>(p[Host.IndexOf(p, "FlatAppearance")]);

			Assert.Equal("Set property", p.getMethod(0).Name);
			Assert.Equal("AssignActions", p.getMethod(1).Name);
			string focus = null;
			// Indices 0 and 1 are the fixed actions, so the type's methods are searched from 2;
			// the description joins the return type and the call signature with "=".
			for (int i = 2; i < p.getMethodCount(); i++)
			{
				if (p.getMethod(i).Name == "Focus") focus = p.getMethod(i).Description;
			}
			Assert.Equal("System.Boolean=Focus()", focus);

			// An event ID is the event's position in typeof(Button).GetEvents() plus 100, so the
			// same reflection order is used to find Click.
			int click = Array.IndexOf(typeof(Button).GetEvents(), typeof(Button).GetEvent("Click"));
			Assert.Equal("Click", p.getEventNameByID(100 + click));
		}

		[Fact]
		public void DefaultIconIsFRMresImageUnlessTheTypeHasItsOwn()
		{
			Performer p = new Performer();
			p.SetType(typeof(Button), null);
			// Without its own image, SetType falls back to a 32 by 32 icon; when a bitmap is
			// given, that same object is kept.
			Assert.Equal(new System.Drawing.Size(32, 32), p.ImageIcon.Size);

			System.Drawing.Bitmap own = new System.Drawing.Bitmap(16, 16);
			Performer q = new Performer();
			q.SetType(typeof(Button), own);
			Assert.Same(own, q.ImageIcon);
		}
	}
}
