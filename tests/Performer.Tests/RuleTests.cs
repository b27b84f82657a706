/*
 * Checks the conversion, method-filter and enum rules of Performer on small sample types. Convert
 * is driven once per target type, both from text and from other value types. It is then tried with
 * objects that must match the target by assignment. IsMethod is checked against accessors and
 * inherited members, and PropEnum and its descriptor are checked for name, number and selection
 * mapping.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace Performer.Tests
{
	public class RuleTests
	{
		/// <summary>
		/// Wraps Performer.Convert for the cases expected to succeed, and fails the test if bOK
		/// comes back false.
		/// </summary>
		static object Convert(object v, Type t)
		{
			bool bOK;
			object r = Performer.Convert(v, t, out bOK);
			Assert.True(bOK);
			return r;
		}

		[Fact]
		public void Convert_TakesEachTypeCodeBranchAndRefusesOtherObjects()
		{
			Assert.Equal(true, Convert("True", typeof(bool)));
			Assert.Equal((byte)7, Convert("7", typeof(byte)));
			Assert.Equal('x', Convert("x", typeof(char)));
			Assert.Equal(new DateTime(2020, 1, 2), Convert("2020-01-02", typeof(DateTime)));
			Assert.Equal(1.5m, Convert("1.5", typeof(decimal)));
			// Non-string sources convert as well, such as a float to a double or a long to an int;
			// 2.5 is exact in both float and double, so the equality holds.
			Assert.Equal(2.5, Convert(2.5f, typeof(double)));
			Assert.Equal((short)-3, Convert("-3", typeof(short)));
			Assert.Equal(42, Convert(42L, typeof(int)));
			Assert.Equal(Shade.Deep, Convert("Deep", typeof(Shade)));
			Assert.Equal(5L, Convert("5", typeof(long)));
			Assert.Equal((sbyte)-1, Convert(-1, typeof(sbyte)));
			Assert.Equal(0.5f, Convert("0.5", typeof(float)));
			Assert.Equal("12", Convert(12, typeof(string)));
			Assert.Equal((ushort)1, Convert("1", typeof(ushort)));
			Assert.Equal(2u, Convert(2, typeof(uint)));
			Assert.Equal(3ul, Convert("3", typeof(ulong)));
			Assert.Equal(DBNull.Value, Convert("x", typeof(DBNull)));
			Assert.Equal(Color.Red, Convert("Red", typeof(Color)));
			// Color, Font, Point, Size and Rectangle are parsed from their text forms; the Font is
			// checked only by its size.
			Assert.Equal(8f, ((Font)Convert("Arial, 8pt", typeof(Font))).Size);
			Assert.Equal(Cursors.Hand, Convert(Cursors.Hand, typeof(Cursor)));
			Assert.Equal(new Point(1, 2), Convert("1, 2", typeof(Point)));
			Assert.Equal(new Size(3, 4), Convert("3, 4", typeof(Size)));
			Assert.Equal(new Rectangle(1, 2, 3, 4), Convert("1, 2, 3, 4", typeof(Rectangle)));

			// A reference value is returned as is when the target type is assignable from it, and
			// null passes through. A Button asked for as a TextBox gives null with bOK false,
			// while text that won't parse throws instead of reporting false.
			Button b = new Button();
			Assert.Same(b, Convert(b, typeof(Button)));
			Assert.Same(b, Convert(b, typeof(Control)));
			Assert.Null(Convert(null, typeof(Control)));
			bool bOK;
			Assert.Null(Performer.Convert(b, typeof(TextBox), out bOK));
			Assert.False(bOK);
			Assert.ThrowsAny<Exception>(delegate { Performer.Convert("abc", typeof(int), out bOK); });
		}

		[Fact]
		public void IsMethod_LeavesOutAccessorsAndObjectsMethods()
		{
			// Public methods declared on the type count; property and event accessors and
			// GetHashCode, which comes from object, do not.
			Assert.True(TypeUtil.IsMethod(typeof(Calc).GetMethod("Add"), typeof(Calc)));
			Assert.True(TypeUtil.IsMethod(typeof(RefSource).GetMethod("Ask"), typeof(RefSource)));
			Assert.False(TypeUtil.IsMethod(typeof(Inner).GetMethod("get_Number"), typeof(Inner)));
			Assert.False(TypeUtil.IsMethod(typeof(Inner).GetMethod("set_Label"), typeof(Inner)));
			Assert.False(TypeUtil.IsMethod(typeof(RefSource).GetMethod("add_Asked"), typeof(RefSource)));
			Assert.False(TypeUtil.IsMethod(typeof(RefSource).GetMethod("remove_Asked"), typeof(RefSource)));
			Assert.False(TypeUtil.IsMethod(typeof(Calc).GetMethod("GetHashCode"), typeof(Calc)));
		}

		[Fact]
		public void PropEnum_MapsNamesAndNumbersAndTheDescriptorListsTheMembers()
		{
			// The descriptor starts at Shade.Deep; ToEnum accepts a name in any letter case, an
			// underlying number or the enum value itself, while setProperty refuses a plain int.
			PropEnumDesc d = new PropEnumDesc(0, false, Shade.Deep);
			PropEnum p = (PropEnum)d.objProperty;
			Assert.Equal(Shade.Dark, p.ToEnum("dark"));
			Assert.Equal(Shade.Deep, p.ToEnum(5));
			Assert.Equal(Shade.Light, p.ToEnum(3));
			Assert.Equal(Shade.Dark, p.ToEnum(Shade.Dark));
			Assert.False(p.setProperty(1));

			// The selection list follows declaration order, so SelectIndex is a list position and
			// not the enum value: Deep (5) sits at index 2, and after Dark is set the index
			// becomes 1.
			stPropertySelection[] sels = d.GetSelectionList();
			Assert.Equal(new string[] { "Light", "Dark", "Deep" }, new string[] { sels[0].sName, sels[1].sName, sels[2].sName });
			Assert.Equal(Shade.Deep, sels[2].Value);
			Assert.Equal(2, d.SelectIndex());
			Assert.Equal("Deep", d.ToDispString());
			Assert.True(p.setProperty(Shade.Dark));
			Assert.Equal(1, d.SelectIndex());
			Assert.Equal("Dark", d.ToDispString());
		}
	}
}
