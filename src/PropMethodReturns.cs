/*
 * Wraps a MethodReturnList as a multi-valued property and exposes its methods' per-action return
 * values to the property editor through IPropertyIndexer. getCoreValue reads one value by treating
 * an indexer's Parent as the method ID and its AdditionalID as the action ID. ValueCollection
 * lists only methods with a non-void return type, keyed by MethodID. PropMethodReturnsDesc creates
 * an empty instance and accepts only MethodReturnList values.
 */
using System;
using System.Xml.Serialization; 
using System.ComponentModel; 
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Design;
using EPControl;
using System.Runtime.Serialization;
namespace Performer
{
	[Serializable]	
	public class PropMethodReturns : clsProperty, ISerializable, ICloneable, IPropertyIndexer
	{
		/// <summary>
		/// Any input that is not a list, including null, yields a new empty list rather than an
		/// exception, so callers always get a list to query.
		/// </summary>
		public static MethodReturnList ToMethodReturnList(object p)
		{
			if ( p == null ) 
				return new MethodReturnList();

			if ( p is MethodReturnList ) 
				return (MethodReturnList) p;

			return new MethodReturnList();
		}

		public PropMethodReturns()
		{
			oValue = new MethodReturnList();
		}

		public PropMethodReturns( object p )
		{
			oValue = ToMethodReturnList(p);
		}

		/// <summary>
		/// Unlike the object constructor, an invalid value is rejected here and leaves oValue
		/// unchanged instead of replacing it with an empty list.
		/// </summary>
		public override bool setProperty(object oVal)
		{
			if ( PropMethodReturnsDesc.IsValidValue(oVal) ) 
			{
				oValue = oVal ;
				return true;
			}
			return false;
		}

		public override bool IsMultipleValued()
		{
			return true;
		}

		/// <summary>
		/// returns return value from the method returns for a method, 
		/// which is specified by the indexer key
		/// </summary>
		public override object getCoreValue(object key) 
		{
			PropertyIndexer prop = key as PropertyIndexer;
			// Parent and AdditionalID are unboxed as int, so they must hold boxed ints; for
			// example, Parent 3 and AdditionalID 7 return action 7's value for the method whose
			// MethodID is 3.
			if ( prop != null && prop.Parent != null &&prop.AdditionalID != null )
			{
				MethodReturnList lst = ToMethodReturnList(oValue);
				return lst.GetReturnValue( (int) prop.Parent, (int)prop.AdditionalID);
			}
			return null;
		}

		public override void GetObjectData( SerializationInfo info, StreamingContext context ) 
		{
			base.GetObjectData( info, context );		
			// Writes an empty list when oValue is not a list, so the deserializing constructor
			// always finds the key "c".
			MethodReturnList lst = ToMethodReturnList(oValue);
			info.AddValue( "c", lst ,typeof(MethodReturnList));
		}
		protected PropMethodReturns(SerializationInfo info,StreamingContext context) : base(info, context)
		{ 
			oValue = info.GetValue( "c", typeof( MethodReturnList) );
		}

		public object Clone()
		{
			return Clone2();
		}

		#region IPropertyIndexer Members

		[Browsable(false)]
		public string IndexerName
		{
			get
			{
				return "Action Return Values";
			}
		}

		[Browsable( false )]
		public Hashtable ValueCollection
		{
			get
			{
				Hashtable h = new Hashtable();
				MethodReturnList lst = ToMethodReturnList(oValue);
				int nCount = lst.MethodCount;
				for (int i =0; i < nCount; i ++ ) 
				{
					// Hashtable.Add throws on a duplicate key, so two entries with return types
					// and the same MethodID make this getter fail.
					if ( lst[i].HasReturnType)
						h.Add(lst[i].MethodID, lst[i] );

				}
				return h;
			}
		}

		[Browsable( false )]
		public bool TypeInEdit
		{
			get
			{
				return false;
			}
		}

		public object SelectIndex( Form caller, object indexer )
		{
			return null;
		}

		[Browsable( false )]
		public bool AsProperty
		{
			get
			{
				return false;
			}
		}

		[Browsable( false )]
		public void OnLoad()
		{		
		}

		[Browsable( false )]
		public int IconType 
		{
			get
			{
				return 6;
			}
		}
		
		[Browsable( false )]
		public clsPropertyDesc CreateValueDescObject(object AdditionalID)
		{
			return new clsPropertyDesc();
		}

		#endregion

	}

	public class PropMethodReturnsDesc : clsPropertyDesc, ICloneable
	{
		protected override void clsInit()
		{
			objProperty = new PropMethodReturns();
		}
		public PropMethodReturnsDesc() 
		{
		}
		public PropMethodReturnsDesc(int idx, bool common, object sample ):base(idx, common, sample)
		{
		}

		public static bool IsValidValue( object v )
		{
			if ( v != null && v is  MethodReturnList   )
				return true;
			return false;
		}

		public override bool allowInPlaceEditing()
		{
			return false;
		}
		
		public override bool useSelectionDialog()
		{
			return false;
		}

		object ICloneable.Clone()
		{
			return Clone2();
		}
	}
}
