using System;
using System.ComponentModel;
using System.Xml.Serialization; 
using System.Windows.Forms;
using System.Reflection; 
using System.Collections;
using System.Reflection.Emit;

namespace Performer 
{
	/// <summary>
	/// performer events does have the name patterns for 
	/// delegates and event handlers, other methods should not 
	/// as this class deal with two kinds of struture
	/// </summary>
	public class TypeUtil 
	{
		public TypeUtil()
		{
		}

		//check if a method belongs to a type
		public static bool IsMethod(MethodInfo mif, Type tp)
		{
			// Any public, non-constructor method counts unless it belongs to object or is an event
			// or property accessor of tp.
			bool bRet=false;

			//do not find object
			if ( mif.DeclaringType != null && mif.DeclaringType.Equals(typeof(object)) ) 
				return false;
						
			if ( mif.IsPublic && ! mif.IsConstructor)
			{
				string sSrch;
				
				//search if the names contains potential event names
				EventInfo [] evts = tp.GetEvents();
				bRet = true;

				if ( evts != null )
				{
					for (int i = 0;i<evts.Length;i++ )
					{
						// Accessors are found only by the add_/remove_/get_/set_ naming pattern
						// against tp's public events and properties.
						sSrch = "add_"+evts[i].Name;					
						if ( sSrch== mif.Name)  
						{
							bRet = false;
							break;
						}
						sSrch = "remove_"+evts[i].Name;
						if ( sSrch== mif.Name) 
						{
							bRet = false;
							break;
						}

					}
				}

				if ( bRet ) 
				{
				//search if the names contains potential property mehtods
					PropertyInfo [] props = tp.GetProperties();
					if ( props != null )
					{
						for (int i = 0;i<props.Length;i++ )
						{
							sSrch = "get_"+props[i].Name;					
							if ( sSrch== mif.Name)  
							{
								bRet = false;
								break;
							}

							sSrch = "set_"+props[i].Name;
							if ( sSrch== mif.Name)  
							{
								bRet = false;
								break;
							}

						}
					}
				}

			}
			
			return bRet;
		}
	}

	#region value descriptor and data wrapper providing an object wrapper for lazy loading
	/// <summary>
	/// in-Active class: this class is used to create a property descriptor that is 
	/// used in property grid to display value
	/// for performerID and ObjInstanceID. it has to be recreate each time because type 
	/// is not clear until a method is called
	/// </summary>
	public class ValueDescriptor : PropertyDescriptor
	{
		protected object _data = null;
		protected Type _type = typeof(string);
		protected object _defaultData=null;
		public ValueDescriptor( string name,Attribute[] attrs ) : base ( name, attrs  )
		{
		}
		public override object GetValue(object component)
		{
			return _data;
		}
		public override void SetValue(object component,object value)
		{
			_data = value;
			if ( _data != null ) 
				_type = _data.GetType();
		}
		public override bool CanResetValue(object component)
		{
			if ( _defaultData == null ) return false;
			// Compares references, so a boxed value type equal to the default still counts as
			// resettable.
			return ! (_defaultData == _data);
		}
		public override Type ComponentType 
		{
			get 
			{
				return _type;
			}
		}
		public override bool IsReadOnly 
		{ 
			get 
			{ 
				return false;
			}
		}
		public override Type PropertyType 
		{
			get{ return _type;}
		}
		public override void ResetValue(object component) 
		{
			_data = _defaultData;
		}
		public override bool ShouldSerializeValue(object component) 
		{
			if ( _defaultData == null && _data == null ) return false;
			return ! object.Equals(_data, _defaultData);
		}
		public void SetDataType(Type t) 
		{
			_type = t;
		}

		public void SetDefaultData(object v) 
		{
			// A null default clears the value and keeps the type, which SetType then records.
			_defaultData = v;
			_data = v;
			if ( v!= null )
				_type = _defaultData.GetType();
		}

	}
	/// <summary>
	/// in-Active class: this class is used for condition operands without compiling 
	/// them into actual expression
	/// it is also used by the brush editing to open up the editing type name
	/// </summary>
	public class ValueWrapper : ICustomTypeDescriptor 
	{
		protected ValueDescriptor _prop;
		public ValueWrapper( string name ) 
		{
			_prop = new ValueDescriptor( name, null );
		}

		[Browsable( false )]
		public object Data 
		{
			get
			{
				return _prop.GetValue(null);
			}
			set 
			{
				_prop.SetDefaultData(value);
			}

		}

		[Browsable( false )]
		public string Name 
		{
			get
			{
				return _prop.Name;
			}
		}
		/// <summary>
		/// A new default is built only when there is no value or its type differs from t. If no
		/// default can be created, only the type is recorded.
		/// </summary>
		public void SetType( Type t) 
		{
			object v = Data;
			Hashtable usedTypes = new Hashtable();
			if ( v == null ) 
			{
				Data = CreateDefaultValue(t, usedTypes );
				if ( Data == null ) 
					_prop.SetDataType(t);
			}
			else 
			{
				if ( ! t.Equals(v.GetType()) ) 
				{
					Data = CreateDefaultValue(t,usedTypes);
					if ( Data == null )
						_prop.SetDataType(t);
				}
			}
		}

		public static object CreateObject( Type t,Hashtable usedTypes ) 
		{
			object o = null;
			int nParamLength = 0;
			ConstructorInfo inf = t.GetConstructor( Type.EmptyTypes );
			// Add throws if this hash code is already listed, so callers must check usedTypes
			// before calling; CreateDefaultValue does.
			usedTypes.Add(t.GetHashCode(), t);
			if ( inf == null )
			{
				ConstructorInfo[] infs = t.GetConstructors();
				//find the constructor with least number of parameters and with primitive value types
				if ( infs != null && infs.Length > 0 ) 
				{
					nParamLength = int.MaxValue;
					for (int i = 0;i < infs.Length; i ++ ) 
					{
						bool bMatch = true;
						ParameterInfo [] pis = infs[i].GetParameters();
						for (int j =0; j < pis.Length; j ++ ) 
						{
							// Rejects a constructor whose non-primitive parameter is a type
							// already being built, which stops endless recursion through nested
							// structs.
							if ( !pis[j].ParameterType.IsPrimitive
								&& usedTypes[pis[j].ParameterType.GetHashCode()] != null ) 
							{
								bMatch = false;
								break;
							}
						}
						// The constructor with the fewest qualifying parameters wins, and on a tie
						// the first one in GetConstructors order is kept.
						if ( bMatch && pis.Length < nParamLength ) 
						{
							nParamLength = pis.Length;
							inf = infs[i];	
						}
					}//for each
				}
			}
				//call construtor
			if ( inf != null ) 
			{
				// nParamLength stays 0 when a parameterless constructor exists, so that
				// constructor is invoked with an empty array.
				object [] initvs = new object[nParamLength];
				ParameterInfo [] pis = inf.GetParameters();
				for (int i = 0;i < nParamLength; i ++ ) 
				{
					// Parameters with no default, such as reference types, are passed as null,
					// which the constructor may reject.
					initvs[i] = CreateDefaultValue(pis[i].ParameterType, usedTypes);
				}
				o = inf.Invoke( initvs);
			}

			return o;

		}
		public static object CreateDefaultValue ( Type t, Hashtable usedTypes ) 
		{
			switch ( Type.GetTypeCode(t)) 
			{

				case TypeCode.Boolean :
					return false;
				case TypeCode.Byte :
					return ((byte) 0);
				case TypeCode.Char :
					return ((char) 0);
				case TypeCode.DateTime :
					return DateTime.MinValue;
				case TypeCode.DBNull :
					return System.DBNull.Value;
				case TypeCode.Decimal :
					return new decimal(0);
				case TypeCode.Double :
					return ((double)0);
				case TypeCode.Empty :
					return null;
				case TypeCode.Int16 : 
					// Int16 and Int64 default to their minimum values, not zero, while the other
					// integers default to 0.
					return Int16.MinValue;
				case TypeCode.Int32 : 
					// An enum defaults to its first value in Enum.GetValues order, and to plain 0
					// when it has no members.
					if ( t.IsEnum ) 
					{
						Array values = Enum.GetValues(t);
						if ( values != null && values.Length > 0)
							return values.GetValue(0);
						else
							return 0;

					}
					if ( t.Equals(typeof(IntPtr))) //pointer
					{
						return IntPtr.Zero;
					}
					return 0;
				case TypeCode.Int64 :
					return Int64.MinValue;
				case TypeCode.Object :
					// Only value types are built by reflection, and reference types always come
					// back null.
					if ( t.IsValueType && usedTypes[t.GetHashCode()] == null ) 
						return CreateObject(t, usedTypes);
					break; // set it as null
				case TypeCode.SByte :
					return ((sbyte) 0);
				case TypeCode.Single :
					return (float) 0;
				case TypeCode.String :
					return "";
				case TypeCode.UInt16 :
					return (UInt16) 0;
				case TypeCode.UInt32 :
					return (UInt32) 0;
				case TypeCode.UInt64 :
					return (UInt64) 0;
			}
			return null;
		}
		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptorCollection GetEvents( Attribute[] attributes  )
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents( )
		{
			return TypeDescriptor.GetEvents(this, true );
		}
		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}
		public object GetPropertyOwner( PropertyDescriptor pd )
		{
			return this;
		}
		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public PropertyDescriptorCollection GetProperties( Attribute[] attributes )
		{
			ArrayList a = new ArrayList();
			a.Add(_prop);
			PropertyDescriptor[] pds = (PropertyDescriptor[]) a.ToArray(typeof( PropertyDescriptor) );
			return new PropertyDescriptorCollection( pds);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties( )
		{
			return GetProperties(new Attribute[0]);
		}
		public object GetEditor( Type editorBaseType )
		{
			return TypeDescriptor.GetEditor(this, editorBaseType,true);
		}
		public PropertyDescriptor GetDefaultProperty()
		{
			return _prop;
		}
		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this,true);
		}
		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this,true);
		}

	}
	#endregion //value descriptor and data wrapper with lazy loading
}
