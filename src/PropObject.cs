/*
 * Wraps an arbitrary object as a property value together with a recorded Type, which can differ
 * from the value's own type when set directly or through the selection dialog. setProperty treats
 * a Type argument as a type change and anything else as a new value. Serialization writes the
 * value only when the recorded type is serializable. PropObjectDesc edits the property through
 * dlgObject and stores both the value and the type the dialog returns.
 */
using System;
using System.Xml.Serialization; 
using System.ComponentModel; 
using System.Windows.Forms;
using System.Drawing.Design;
using EPControl;
using System.Runtime.Serialization;

namespace Performer
{
	[Serializable]	
	public class PropObject : clsProperty, ISerializable, ICloneable
	{
		//store the type of the data
		private Type tp=typeof(object); 

		public PropObject()
		{
			oValue = new object();
		}
				
		public PropObject( object p )
		{
			oValue = p;
			if ( p != null ) 
				tp = p.GetType();
		}
		[Browsable( false )]
		public Type DataType
		{
			get 
			{
				return tp;
			}
			set 
			{
				tp = value;
			}
		}
		public override bool setProperty(object oVal)
		{
			// A Type argument changes only tp and keeps the current value, so a Type object cannot
			// be stored as the value through this method.
			if ( oVal is Type ) 
			{
				tp = (Type) oVal;
			}
			else 
			{
				oValue = oVal;
				if ( oVal != null ) 
					tp = oVal.GetType();
			}
			return true;

		}

		
		public override void GetObjectData( SerializationInfo info, StreamingContext context ) 
		{
			base.GetObjectData( info, context );
			info.AddValue( "dataType",tp, typeof( System.Type));
			// Tests the recorded type, not the value's runtime type; a non-serializable type
			// writes hasData as false, so the value is not restored on load.
			if ( tp.IsSerializable) 
			{
				if ( oValue == null ) 
				{
					info.AddValue( "hasData", false);
				}
				else 
				{
					info.AddValue( "hasData", true);
					info.AddValue( "data", oValue, tp);
				}
			}
			else 
			{
				info.AddValue( "hasData", false);
			}
		}
		protected PropObject(SerializationInfo info,StreamingContext context) : base(info, context)
		{ 
			tp = (System.Type) info.GetValue( "dataType", typeof(System.Type) );
			if ( info.GetBoolean("hasData") == true ) 
			{
				// When hasData is false, oValue is not assigned here.
				oValue = info.GetValue("data",tp);
			}
		}

		public object Clone()
		{
			// Sets the clone's DataType to this instance's recorded type after Clone2.
			PropObject p = (PropObject) Clone2();
			p.DataType = tp;
			return p;
		}

		//for field column of the property editor
		public override string ToString()
		{
			if ( oValue == null ) 
				return "";
			return oValue.ToString();
		}
		
		//for field column for the designer property editor
		public override string ToDispString()
		{
			return ToString();
		}
		
	}

	public class PropObjectDesc : clsPropertyDesc, ICloneable
	{
		protected override void clsInit()
		{
			objProperty = new PropObject();
		}
		public PropObjectDesc() 
		{
		}
		public PropObjectDesc(int idx, bool common, object sample ):base(idx, common, sample)
		{
		}

		object ICloneable.Clone()
		{
			return Clone2();
		}
		public override bool showSelectionDialog(Form frmOwner, ref object retValue)
		{
			object v=objProperty.getCoreValue();
			dlgObject d = new dlgObject();
			d.LoadData(  ((PropObject)objProperty).DataType, v);
			
			if (d.ShowDialog(frmOwner) == DialogResult.OK)
			{
				retValue = d.objRet ;
				
				// setProperty sets DataType from the value's runtime type first, and the next line
				// then replaces it with the type chosen in the dialog.
				objProperty.setProperty(retValue);
				((PropObject)objProperty).DataType = d.objType ;
				d.Dispose();
				return true;
			}			
			d.Dispose();
			return false;
		}

		public override bool allowInPlaceEditing()
		{
			return true;
		}

		public override bool useSelectionDialog()
		{
			return true;
		}
	}

}
