// Stand-in for the host framework that loads the Performer plug-in: the descriptors that the
// host's property grid shows, one a property. The thin subclasses only carry the host's names.
using System;
using System.Windows.Forms;

namespace EPControl
{
	public class clsPropertyDesc
	{
		public clsProperty objProperty = null;
		public bool bReadOnly = false;
		public bool bRuntimeReadOnly = false;
		public int nAttributes = 0;
		public int PropInfoIndex = -1;
		public int nIndex = -1;
		protected IPerformer owner = null;

		public clsPropertyDesc()
		{	clsInit();
		}
		public clsPropertyDesc( int idx , bool common , object sample )
		{	clsInit();
			nIndex = idx;
			objProperty.setProperty( sample );
		}
		protected virtual void clsInit()
		{	objProperty = new clsProperty();
		}
		public virtual bool allowInPlaceEditing()
		{	return true;
		}
		public virtual bool useSelectionDialog()
		{	return false;
		}
		public virtual bool showSelectionDialog( Form frmOwner , ref object retValue )
		{	return false;
		}
		public virtual int SelectIndex()
		{	return -1;
		}
		public virtual stPropertySelection[] GetSelectionList()
		{	return new stPropertySelection[0];
		}
		public virtual string ToDispString()
		{	return objProperty.ToDispString();
		}
		public void SetOwner( IPerformer p )
		{	owner = p;
		}
		/// <summary>
		/// A copy of the same class whose property is cloned too.
		/// </summary>
		public clsPropertyDesc Clone2()
		{	clsPropertyDesc d = (clsPropertyDesc)Activator.CreateInstance( GetType() );
			d.bReadOnly = bReadOnly;
			d.bRuntimeReadOnly = bRuntimeReadOnly;
			d.nAttributes = nAttributes;
			d.PropInfoIndex = PropInfoIndex;
			d.nIndex = nIndex;
			d.owner = owner;
			if ( objProperty is ICloneable )
				d.objProperty = (clsProperty)((ICloneable)objProperty).Clone();
			else if ( objProperty != null )
				d.objProperty = objProperty.Clone2();
			return d;
		}
	}
	public class clsPropBoolDesc : clsPropertyDesc
	{
		public clsPropBoolDesc() {}
		public clsPropBoolDesc( int idx , bool common , object sample ) : base( idx , common , sample ) {}
	}
	public class clsPropMultiLangStringDesc : clsPropertyDesc
	{
		public clsPropMultiLangStringDesc() {}
		public clsPropMultiLangStringDesc( int idx , bool common , object sample ) : base( idx , common , sample ) {}
	}
	public class clsEPcolorDesc : clsPropertyDesc
	{
		public clsEPcolorDesc() {}
		public clsEPcolorDesc( int idx , bool common , object sample ) : base( idx , common , sample ) {}
	}
	public class clsPropFontDesc : clsPropertyDesc
	{
		public clsPropFontDesc() {}
		public clsPropFontDesc( int idx , bool common , object sample ) : base( idx , common , sample ) {}
	}
	public class clsPropFileDesc : clsPropertyDesc
	{
		public clsPropFileDesc() {}
		public clsPropFileDesc( int idx , bool common , object sample ) : base( idx , common , sample ) {}
	}
	public class clsPropMenuPerformerDesc : clsPropertyDesc
	{
		public clsPropMenuPerformerDesc() {}
		public clsPropMenuPerformerDesc( int idx , bool common , object sample ) : base( idx , common , sample ) {}
	}
	public class clsPropPointDesc : clsPropertyDesc
	{
		public clsPropPointDesc() {}
		public clsPropPointDesc( int idx , bool common , object sample ) : base( idx , common , sample ) {}
	}
	public class clsPropSizeDesc : clsPropertyDesc
	{
		public clsPropSizeDesc() {}
		public clsPropSizeDesc( int idx , bool common , object sample ) : base( idx , common , sample ) {}
	}
	public class clsPropCursorDesc : clsPropertyDesc
	{
		public clsPropCursorDesc() {}
		public clsPropCursorDesc( int idx , bool common , object sample ) : base( idx , common , sample ) {}
	}
	public class clsPropRectDesc : clsPropertyDesc
	{
		public clsPropRectDesc() {}
		public clsPropRectDesc( int idx , bool common , object sample ) : base( idx , common , sample ) {}
	}
	public class clsPropEventDesc : clsPropertyDesc
	{
		public bool bWritableEvent = true;
		public clsPropEventDesc() {}
		public clsPropEventDesc( int idx , bool common , object sample ) : base( idx , common , sample ) {}
	}
	public class clsPropActionsDesc : clsPropertyDesc
	{
		public clsPropActionsDesc() {}
		public clsPropActionsDesc( int idx , bool common , object sample ) : base( idx , common , sample ) {}
	}
}
