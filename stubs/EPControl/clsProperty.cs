// Stand-in for the host framework that loads the Performer plug-in: property values and their
// conversions. Conversions hand on to .NET (TypeDescriptor converters, System.Convert).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace EPControl
{
	[Serializable]
	public class clsProperty : ISerializable
	{
		protected object oValue = null;

		public clsProperty()
		{
		}
		/// <summary>
		/// The base writes no value; each property class saves its own.
		/// </summary>
		protected clsProperty( SerializationInfo info , StreamingContext context )
		{
		}
		public virtual void GetObjectData( SerializationInfo info , StreamingContext context )
		{
		}
		public virtual bool setProperty( object v )
		{	oValue = v;
			return true;
		}
		/// <summary>
		/// A property with one value ignores the key.
		/// </summary>
		public virtual bool setProperty( object key , object v )
		{	return setProperty( v );
		}
		public virtual object getCoreValue()
		{	return oValue;
		}
		public virtual object getCoreValue( object key )
		{	return getCoreValue();
		}
		public virtual bool IsMultipleValued()
		{	return false;
		}
		public virtual string ToDispString()
		{	if ( oValue == null )
				return "";
			return oValue.ToString();
		}
		public object getValue()
		{	return oValue;
		}
		/// <summary>
		/// Stores the value as it is, unchecked.
		/// </summary>
		public void setTypeAndValue( object v )
		{	oValue = v;
		}
		/// <summary>
		/// A new property of the same class with a copy of the value, cloned where it can be.
		/// </summary>
		public clsProperty Clone2()
		{	clsProperty p = (clsProperty)Activator.CreateInstance( GetType() );
			object v = oValue;
			if ( v is ICloneable )
				v = ((ICloneable)v).Clone();
			p.setTypeAndValue( v );
			return p;
		}
		/// <summary>
		/// The host's editors learn here whose properties they show; the stand-in has no such editors.
		/// </summary>
		public static void AssignOwner( IPerformer owner )
		{
		}
		/// <summary>
		/// Text goes through the type's converter, other values through System.Convert; a value that
		/// does not convert throws.
		/// </summary>
		public static object ToType( object v , Type t )
		{	if ( v != null && t.IsInstanceOfType( v ) )
				return v;
			if ( v is string )
				return TypeDescriptor.GetConverter( t ).ConvertFromString( null , CultureInfo.InvariantCulture , (string)v );
			return System.Convert.ChangeType( v , t , CultureInfo.InvariantCulture );
		}
		public static bool ToBool( object v )
		{	if ( v == null ) return false;
			return (bool)ToType( v , typeof(bool) );
		}
		public static byte ToByte( object v )
		{	if ( v == null ) return 0;
			return (byte)ToType( v , typeof(byte) );
		}
		public static char ToChar( object v )
		{	if ( v == null ) return (char)0;
			return (char)ToType( v , typeof(char) );
		}
		public static DateTime ToDateTime( object v )
		{	if ( v == null ) return DateTime.MinValue;
			return (DateTime)ToType( v , typeof(DateTime) );
		}
		public static decimal ToDecimal( object v )
		{	if ( v == null ) return 0;
			return (decimal)ToType( v , typeof(decimal) );
		}
		public static double ToDouble( object v )
		{	if ( v == null ) return 0;
			return (double)ToType( v , typeof(double) );
		}
		public static short ToInt16( object v )
		{	if ( v == null ) return 0;
			return (short)ToType( v , typeof(short) );
		}
		public static int ToInt( object v )
		{	if ( v == null ) return 0;
			if ( v is Enum )
				return System.Convert.ToInt32( v );
			return (int)ToType( v , typeof(int) );
		}
		public static long ToLong( object v )
		{	if ( v == null ) return 0;
			return (long)ToType( v , typeof(long) );
		}
		public static sbyte ToSByte( object v )
		{	if ( v == null ) return 0;
			return (sbyte)ToType( v , typeof(sbyte) );
		}
		public static float ToFloat( object v )
		{	if ( v == null ) return 0;
			return (float)ToType( v , typeof(float) );
		}
		public static string ToString( object v )
		{	if ( v == null ) return "";
			return v.ToString();
		}
		public static ushort ToU16( object v )
		{	if ( v == null ) return 0;
			return (ushort)ToType( v , typeof(ushort) );
		}
		public static uint ToU32( object v )
		{	if ( v == null ) return 0;
			return (uint)ToType( v , typeof(uint) );
		}
		public static ulong ToU64( object v )
		{	if ( v == null ) return 0;
			return (ulong)ToType( v , typeof(ulong) );
		}
		public static Color ToColor( object v )
		{	if ( v == null ) return Color.Empty;
			if ( v is int )
				return Color.FromArgb( (int)v );
			return (Color)ToType( v , typeof(Color) );
		}
	}
	[Serializable]
	public class clsPropFont : clsProperty
	{
		public static Font ToFont( object v )
		{	if ( v == null ) return Control.DefaultFont;
			return (Font)ToType( v , typeof(Font) );
		}
	}
	[Serializable]
	public class clsPropCursor : clsProperty
	{
		public static Cursor ToCursor( object v )
		{	if ( v == null ) return Cursors.Default;
			return (Cursor)ToType( v , typeof(Cursor) );
		}
	}
	[Serializable]
	public class clsPropPoint : clsProperty
	{
		public static Point ToPoint( object v )
		{	if ( v == null ) return Point.Empty;
			return (Point)ToType( v , typeof(Point) );
		}
	}
	[Serializable]
	public class clsPropSize : clsProperty
	{
		public static Size ToSize( object v )
		{	if ( v == null ) return Size.Empty;
			return (Size)ToType( v , typeof(Size) );
		}
	}
	[Serializable]
	public class clsPropRect : clsProperty
	{
		public static Rectangle ToRect( object v )
		{	if ( v == null ) return Rectangle.Empty;
			return (Rectangle)ToType( v , typeof(Rectangle) );
		}
	}
}
