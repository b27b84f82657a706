/*
 * Tests the dialogs that edit a property: the object-value dialog (typed text of a basic type, a
 * property of another performer, or the editor of a property that is not edited in place),
 * ObjEditor with its ValueWrapper, and the dlgProperties editor of a child performer. The dialogs
 * are modal, so a test first hands Host.OnDialog a callback that fills in and clicks the next
 * dialog shown, then opens the dialog. A callback can register another callback for a dialog that
 * its own clicks open. Results are checked on the returned value, on the descriptor's PropObject
 * and on the wrapped objects.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace Performer.Tests
{
	public class DialogTests
	{
		[Fact]
		public void TypedTextOfABasicTypeBecomesTheObjectPropertysValueAndType()
		{
			EPForm page = Host.NewPage(true);
			Performer button = Host.Add(page, 1, typeof(Button));
			int tag = Host.IndexOf(button, "Tag");
			clsPropertyDesc d = button[tag];
			Host.OnDialog(delegate(Form f)
			{
				ListBox types = (ListBox)Host.Field(f, "listBox1");
				// The type list holds Type objects, so the int entry is found by typeof(int).
				types.SelectedIndex = types.Items.IndexOf(typeof(int));
				((TextBox)Host.Field(f, "txtData")).Text = "42";
				((Button)Host.Field(f, "btOK")).PerformClick();
			});
			object v = null;
			Assert.True(d.showSelectionDialog(page, ref v));
			// The typed text "42" comes back as the int 42, and the chosen type is recorded on the
			// descriptor's PropObject.
			Assert.Equal(42, v);
			Assert.Equal(typeof(int), ((PropObject)d.objProperty).DataType);
			button.setProperty(tag, null, v);
			Assert.Equal(42, ((Button)button.GetObject()).Tag);
		}

		[Fact]
		public void APropertyOfAnotherPerformerGivesItsValueAndType()
		{
			EPForm page = Host.NewPage(true);
			Performer button = Host.Add(page, 1, typeof(Button));
			Performer text = Host.Add(page, button.GetMaximumUsedID() + 1, typeof(TextBox));
			// The page's Children are filled in here; the stub's RequestFindPerformer looks
			// performers up only through this array.
			page.Children = new IPerformer[] { button, text };
			text.SetFixedName("text1");
			text.setProperty(Host.IndexOf(text, "Text"), null, "from text1");
			clsPropertyDesc d = button[Host.IndexOf(button, "Tag")];
			Host.OnDialog(delegate(Form f)
			{
				((TextBox)Host.Field(f, "txtData")).Text = "typed before";
				Host.OnDialog(delegate(Form picker)
				{
					ListBox props = (ListBox)picker.Controls[0];
					// The picker lists entries as the performer's fixed name, a dot and the
					// property name, hence "text1.Text".
					props.SelectedIndex = props.Items.IndexOf("text1.Text");
					picker.AcceptButton.PerformClick();
				});
				((Button)Host.Field(f, "btProp")).PerformClick();
				((Button)Host.Field(f, "btOK")).PerformClick();
			});
			object v = null;
			Assert.True(d.showSelectionDialog(page, ref v));
			// The picked property's value replaces the text typed earlier, and its type, string,
			// becomes the data type.
			Assert.Equal("from text1", v);
			Assert.Equal(typeof(string), ((PropObject)d.objProperty).DataType);
		}

		[Fact]
		public void SelectOpensTheEditorOfAPropertyThatIsNotEditedInPlace()
		{
			EPForm page = Host.NewPage(true);
			Performer outer = Host.Add(page, 1, typeof(Outer));
			outer.SetFixedName("outer1");
			bool shown = false;
			dlgObject d = new dlgObject();
			Host.OnDialog(delegate(Form f)
			{
				Host.OnDialog(delegate(Form picker)
				{
					ListBox props = (ListBox)picker.Controls[0];
					props.SelectedIndex = props.Items.IndexOf("outer1.Inner");
					picker.AcceptButton.PerformClick();
				});
				((Button)Host.Field(f, "btProp")).PerformClick();
				// OnDialog returns a Timer, which is stopped below once the editor opened by
				// btSelect has been handled.
				Timer editor = Host.OnDialog(delegate(Form child)
				{
					shown = child is dlgProperties;
					((Button)Host.Field(child, "btOK")).PerformClick();
				});
				((Button)Host.Field(f, "btSelect")).PerformClick();
				editor.Stop();
				((Button)Host.Field(f, "btOK")).PerformClick();
			});
			Assert.Equal(DialogResult.OK, d.ShowDialog());
			Assert.True(shown);
			// Picking "outer1.Inner" yields the child performer itself as the returned object.
			Assert.IsType<Performer>(d.objRet);
		}

		[Fact]
		public void TextThatDoesNotConvertKeepsTheDialogOpen()
		{
			dlgObject d = new dlgObject();
			d.LoadData(typeof(int), 5);
			((TextBox)Host.Field(d, "txtData")).Text = "abc";
			// Host.Handle calls the handler by reflection, so the conversion failure on "abc"
			// surfaces as a TargetInvocationException. The dialog is not closed with OK and objRet
			// keeps the loaded 5.
			Assert.Throws<TargetInvocationException>(delegate { Host.Handle(d, "btOK_Click"); });
			Assert.NotEqual(DialogResult.OK, d.DialogResult);
			Assert.Equal(5, d.objRet);
		}

		[Fact]
		public void ObjEditorWrapsValueTypesEditsClassesDirectlyAndMakesDefaults()
		{
			ObjEditor ed = new ObjEditor();
			PropertyGrid grid = (PropertyGrid)Host.Field(ed, "propertyGrid1");
			ed.LoadData("p", 0, typeof(Point));
			// A value type such as Point is shown through a ValueWrapper, while a class such as
			// Inner is put in the grid as is, and GetData returns that same instance.
			Assert.IsType<ValueWrapper>(grid.SelectedObject);
			Assert.Equal(Point.Empty, ed.GetData());
			ed.LoadData("i", 0, typeof(Inner));
			Assert.IsType<Inner>(grid.SelectedObject);
			Assert.Same(grid.SelectedObject, ed.GetData());

			System.Collections.Hashtable used = new System.Collections.Hashtable();
			// The same 'used' table is passed to every call. The asserted defaults are
			// short.MinValue for short, 0 for int, Shade.Light for Shade, "" for string, null for
			// Inner and an empty Size.
			Assert.Equal(short.MinValue, ValueWrapper.CreateDefaultValue(typeof(short), used));
			Assert.Equal(0, ValueWrapper.CreateDefaultValue(typeof(int), used));
			Assert.Equal(Shade.Light, ValueWrapper.CreateDefaultValue(typeof(Shade), used));
			Assert.Equal("", ValueWrapper.CreateDefaultValue(typeof(string), used));
			Assert.Null(ValueWrapper.CreateDefaultValue(typeof(Inner), used));
			Assert.Equal(new Size(0, 0), ValueWrapper.CreateDefaultValue(typeof(Size), used));

			ValueWrapper w = new ValueWrapper("w");
			w.Data = 5;
			// Changing the wrapper's type drops the old value 5, and the wrapper's default
			// property takes the new type.
			w.SetType(typeof(Inner));
			Assert.Null(w.Data);
			Assert.Equal(typeof(Inner), w.GetDefaultProperty().PropertyType);
		}

		/// <summary>
		/// Edits Number to 9 and Tone to combo entry 1 in the child performer's dlgProperties, then
		/// closes with OK or Cancel, and returns what showSelectionDialog returns. The list index
		/// used is the property's own index.
		/// </summary>
		static bool EditInner(Performer outer, bool ok)
		{
			clsPropertyDesc d = outer[Host.IndexOf(outer, "Inner")];
			Host.OnDialog(delegate(Form f)
			{
				Performer pr = ((dlgProperties)f).pr;
				ListBox props = (ListBox)Host.Field(f, "listBox1");
				props.SelectedIndex = Host.IndexOf(pr, "Number");
				((TextBox)Host.Field(f, "txtValue")).Text = "9";
				((Button)Host.Field(f, "btSet")).PerformClick();
				props.SelectedIndex = Host.IndexOf(pr, "Tone");
				((ComboBox)Host.Field(f, "cbValues")).SelectedIndex = 1;
				// Setting SelectedIndex from code does not raise the WinForms
				// SelectionChangeCommitted event, so its handler is invoked by reflection.
				Host.Handle(f, "cbValues_SelectionChangeCommitted");
				((Button)Host.Field(f, ok ? "btOK" : "btCancel")).PerformClick();
			});
			object v = null;
			// The page that owns outer serves as the dialog's owner form.
			return d.showSelectionDialog((Form)outer.ParentPerformer, ref v);
		}

		[Fact]
		public void OKAppliesTheEditedValuesToTheChildPerformerAndItsObject()
		{
			EPForm page = Host.NewPage(true);
			Performer outer = Host.Add(page, 1, typeof(Outer));
			Assert.True(EditInner(outer, true));
			Inner inner = ((Outer)outer.GetObject()).Inner;
			Assert.Equal(9, inner.Number);
			Assert.Equal(Shade.Dark, inner.Tone);
			// Label was not edited and keeps "one"; combo entry 1 became Shade.Dark.
			Assert.Equal("one", inner.Label);
			Performer child = (Performer)outer[Host.IndexOf(outer, "Inner")].objProperty.getCoreValue();
			// The new value also reaches the descriptor of the child performer, not only the Inner
			// object.
			Assert.Equal(9, child[Host.IndexOf(child, "Number")].objProperty.getCoreValue());
		}

		[Fact]
		public void CancelLeavesTheChildPerformerUntouched()
		{
			EPForm page = Host.NewPage(true);
			Performer outer = Host.Add(page, 1, typeof(Outer));
			Assert.False(EditInner(outer, false));
			Inner inner = ((Outer)outer.GetObject()).Inner;
			// After Cancel, Inner keeps its starting values, 1 and Shade.Light.
			Assert.Equal(1, inner.Number);
			Assert.Equal(Shade.Light, inner.Tone);
		}
	}
}
