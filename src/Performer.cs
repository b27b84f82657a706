/*
 * Wraps an arbitrary .NET type or object as a designer performer, using reflection to expose its
 * public properties, fields, methods and events as numbered slots, actions and events. SetType
 * records a type, and initType then builds the slot descriptors, the method table and the event
 * parameter lists. SetObject attaches a live instance and hooks handlers that route each firing
 * into commonEventCallback. All property slots share one index: fixed base slots first, then
 * reflected properties, then public fields. Values whose types are not simple become child
 * performers, forming a tree whose IDs come from a counter kept on the topmost Performer. Status
 * moves from Empty to TypeInitialized to HasObject, and most members call initType on demand;
 * serialization saves the object as XML, and OnDeserialize finishes the links once the parent is
 * known.
 */
using System;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using EPControl;

namespace Performer
{
    /// <summary>
    /// Each instance stands for one wrapped object in the designer tree: a top-level performer made
    /// by CreatePerformer, or a child found in a property slot, an event parameter or an action
    /// return. Members that need the reflected layout build it on demand while status is Empty, so
    /// an instance can be created with only a type and filled in later.
    /// </summary>
    [Serializable]
	public class Performer : 
		IPerformer , 
		Iepid, 
		IProperties, 
		IChildPerformer,
		IPerformerParent,
		ICloneable,
		ISerializable,
		INoHelp,
		IEPDesign
	{
		/// <summary>
		/// Written under the key "ver" by GetObjectData; the deserializing constructor reads it but
		/// does not act on it.
		/// </summary>
		private const short VERSION = 1;	//this is a fixed value assigned once for all.
		/// <summary>
		/// Method IDs 0 and 1 are the two built-in actions every performer offers; initMethodNames
		/// numbers reflected public methods from BaseMethodCount upward, so the first reflected
		/// method has ID 2.
		/// </summary>
		private const int IDM_SetProp = 0;
		private const int IDM_AssignActs = 1;
		private const int BaseMethodCount = 2;
		/// <summary>
		/// Fixed property slots. Name is slot 0 for every type; slots 1 to 6 exist only when the
		/// wrapped type derives from Control, and then initProperties moves the event-data and
		/// action-return slots to 7 and 8.
		/// </summary>
		private const int ID_Name = 0;
		private const short ID_Left = 1;
		private const short ID_Top = 2;
		private const short ID_Width = 3;
		private const short ID_Height = 4;
		private const short ID_Visible = 5;
		private const short ID_Enabled = 6;
		/// <summary>
		/// Shared default icon, loaded once by ImageIcon for every instance that has no icon of its
		/// own.
		/// </summary>
		private static Image DefImg;

		/// <summary>
		/// Matches by reference against each element's GetObject result, so in run mode the scan
		/// may create objects for performers that had none; non-Performer entries are skipped, and
		/// null is returned when nothing matches or either argument is null.
		/// </summary>
		public static Performer FindPerformerByObject( IPerformer[] ps , object v)
		{
			if( (ps!=null) && (v != null) )
			{ for( int i=0; i < ps.Length; i++)
				{	Performer p = ps[i] as Performer;
					if ( (p != null) && (v == p.GetObject() ) )
						return p;
				}
			}
			return null;
		}
		/// <summary>
		/// Gives the design surface mouse and key input from a top-level control that has a parent,
		/// outside run mode only. Ordinary controls feed the five design events directly; an
		/// ActiveX host instead gets a semi-transparent frmDesign overlay that receives the input
		/// and is kept over the control's screen position.
		/// </summary>
		public void hookDesignEvents()
		{
			Control c = this.objNet as Control;
			if ( ( c != null ) && (c.Parent != null ) && (!clsAppGlobals.RunMode) && isTopLevel )
			{
				// The five design events are made once and keep IDs 0 to 4, the same numbers
				// getEventByID maps for Control types.
				if ( eMouseDown == null )
				{
					eMouseDown = new clsEPMouseEvent( 0 );
					eMouseMove = new clsEPMouseEvent( 1 );
					eMouseUp = new clsEPMouseEvent( 2 );
					eKeyDown = new clsEPKeyEvent( 3 );
					eKeyUp = new clsEPKeyEvent( 4 );
				}
				if ( this.tp.IsSubclassOf( typeof(AxHost))) // for ActiveX
				{	closeBK();
					if ( designer == null )
					{
						designer = new frmDesign();
						designer.SetOwner2( c );
						designer.BackColor = Color.White;
						designer.Opacity = 0.2;
						designer.MouseDown +=new MouseEventHandler( this.eMouseDown.epMouseHandler);
						designer.MouseMove +=new MouseEventHandler( this.eMouseMove.epMouseHandler);
						designer.MouseUp +=new MouseEventHandler( this.eMouseUp.epMouseHandler);
						designer.KeyDown +=new KeyEventHandler( this.eKeyDown.epKeyHandler);
						designer.KeyUp +=new KeyEventHandler( this.eKeyUp.epKeyHandler);
						// Every ancestor's Move is watched because moving any container shifts the
						// control on screen; removing the handler before adding it keeps a single
						// subscription per ancestor across repeated calls.
						for ( Control cp = c.Parent ; cp != null ; cp = cp.Parent )
						{	cp.Move -=new EventHandler( ctrl_Move);
							cp.Move +=new EventHandler( ctrl_Move);
						}
					}
					// Showing the overlay and then calling OnMoveSize lays it exactly over the
					// control's current screen rectangle.
					designer.Show();
					OnMoveSize();
				}
				else
				{
					c.MouseDown +=new MouseEventHandler( this.eMouseDown.epMouseHandler);
					c.MouseMove +=new MouseEventHandler( this.eMouseMove.epMouseHandler);
					c.MouseUp +=new MouseEventHandler( this.eMouseUp.epMouseHandler);
					c.KeyDown +=new KeyEventHandler( this.eKeyDown.epKeyHandler);
					c.KeyUp +=new KeyEventHandler( this.eKeyUp.epKeyHandler);
				}
			}
		}
		/// <summary>
		/// Closes the overlay unless it is already disposed, and always drops the reference so a
		/// later hookDesignEvents can make a new one.
		/// </summary>
		private void closeBK()
		{
			if ( designer != null )
			{	if ( !designer.IsDisposed )
					designer.Close();
				designer = null;
			}
		}
		/// <summary>
		/// typeof(void) means no type yet: initType does nothing for it and IsPerformerType rejects
		/// it.
		/// </summary>
		protected Type tp = typeof( void);
		/// <summary>
		/// Live wrapped instance; it may stay null at design time, or until GetObject creates it in
		/// run mode.
		/// </summary>
		protected object objNet = null;
		/// <summary>
		/// Position of this performer inside its parent; SetChildren and setChildData use its Index
		/// to find the parent's slot.
		/// </summary>
		protected ChildIndex propIndex = null;
		protected bool bReadOnly = false;
		/// <summary>
		/// Becomes TypeInitialized in initType and HasObject once an object is attached; SetType
		/// returns it to Empty when the type changes.
		/// </summary>
		protected enumPerformerStatus status = enumPerformerStatus.Empty;
		protected IPerformer parent = null;
		/// <summary>
		/// Set only by CreatePerformer and by deserialization; gates the design hooks and the
		/// object creation in OnDeserialize.
		/// </summary>
		protected bool isTopLevel = false;
		/// <summary>
		/// Set by OnClosing, after which events are no longer forwarded and the indexer no longer
		/// initializes the type.
		/// </summary>
		private bool bClosing = false;
		/// <summary>
		/// True only while the deserializing constructor runs; CreatePropDesc reads it through
		/// Loading and then leaves child slots empty.
		/// </summary>
		private bool bLoading = false;
		/// <summary>
		/// OnPropertyChange does nothing until setDefault or the end of OnDeserialize sets this.
		/// </summary>
		private bool bLoaded = false;
		//*********event variables
		private EventHandlerFactory factory = null;
		private frmDesign designer = null;
		/// <summary>
		/// Parallel to tp.GetEvents(): entry i is the delegate added to event i, or null when that
		/// event was not hooked. A non-null array means events are currently hooked.
		/// </summary>
		private Delegate[] handlers = null;
		/// <summary>
		/// Meaningful on the topmost Performer of a chain, where CreateNewChildID records the last
		/// ID it handed out so new IDs keep rising even when the tree scan finds lower ones.
		/// </summary>
		protected int nMaxUsedID = 0;

		/// <summary>
		/// Name imposed from outside, such as the property name of a child slot; it locks the Name
		/// slot once the type is initialized.
		/// </summary>
		private string sFixedName = "";

		//*********design time interface;
		private clsEPMouseEvent eMouseDown = null;
		private clsEPMouseEvent eMouseMove = null;
		private clsEPMouseEvent eMouseUp = null;
		private clsEPKeyEvent eKeyDown = null;
		private clsEPKeyEvent eKeyUp = null;	
		//*********design time properties
		private Image instImg = null;
		private int nParentID = 0;
		private int nID = 0;
		//Group management
		private IEPUIDesigner grpOwner = null;
		//*********static information
		private string TYPENAME = "Performer";
		private string sDesc = "Performer may have properties, methods and events.";
		//*********events
		private int IDE_Base = 100;
		private int eventCount = 0;
		private string[] EventNames = new string[0];
		private string[] EventDescs = new string[0];
		private IEvent[] EPevents = new IEvent[0];
		/// <summary>
		/// One flag per reflected event; setupEvents clears a flag when hooking that event fails so
		/// it is not tried again, and the flags are saved with the performer.
		/// </summary>
		private bool[] goodEvents = null;
		//*********methods
		private int MethodCount = BaseMethodCount;
		/// <summary>
		/// Rebuilt by initMethodNames with room for the two built-in methods plus one entry per
		/// kept reflected method.
		/// </summary>
		private clsMethod[] objMethods = new clsMethod[BaseMethodCount];
		//*********properties
		private bool bDirty = false;
		/// <summary>
		/// Defaults for non-control types, where slots 0 to 2 are Name, event data and action
		/// returns; initProperties raises them to 7, 8 and 9 for controls. Reflected properties
		/// start at BasePropertyCount and public fields follow them.
		/// </summary>
		private int ID_EventData = 1;
		private int ID_ActReturns = 2;
		private int BasePropertyCount = 3;
		private int nPropCount = 0;
		private int nFieldCount = 0;
		/// <summary>
		/// After initProperties, PROPNames, PROPDescs and propDescs all have PropertyCount entries
		/// and share one slot index.
		/// </summary>
		private int PropertyCount = 3;
		private string[] PROPNames = new string[3];
		private string[] PROPDescs = new string[3];
		private clsPropertyDesc[] propDescs = new clsPropertyDesc[3];

		public  Performer()
		{	Init();
		}
		private void Init()
		{
		}
		public enumPerformerStatus Status
		{	get{	return this.status;	}
		}

		public void SetParent( IPerformer p )
		{	this.parent = p;
		}
		public bool ReadOnly
		{	get
			{	return bReadOnly;	}
			set
			{	bReadOnly = value;	}
		}
		public int MaxUsedID
		{	get
			{	return nMaxUsedID;	}
			set
			{	nMaxUsedID = value;	}
		}
		public bool Loading
		{	get
			{	return bLoading;	}
		}
		/// <summary>
		/// called when the value is no longer valid because the underlying object has been changed.
		/// </summary>
		public void CheckInit()
		{
			if ( status == enumPerformerStatus.Empty )
				initType();
		}
		/// <summary>
		/// Rebuilds the reflected layout for tp, removing existing handlers first. initProperties
		/// must run before the method and event setup, because both read the descriptors it creates
		/// for the action-return and event-data slots. objNet is kept as it is; the status becomes
		/// TypeInitialized.
		/// </summary>
		public void initType()
		{	clearEvents();
			if ( !tp.Equals( typeof(void) ) )
			{	factory = new EventHandlerFactory( tp.Name );
				initProperties();
				initMethodNames();
				initEvents();
				status = enumPerformerStatus.TypeInitialized;
			}
		}

		/// <summary>
		/// Converts a stored value to the type a reflected property or field expects, choosing a
		/// helper by the target's TypeCode. Enums report the code of their underlying type, so an
		/// Int32-based enum goes through Enum.Parse of the value's text, for example "Bottom" or
		/// "2", while enums on other underlying types get the plain numeric conversion. bOK turns
		/// false only in the Object branch, and then null is returned.
		/// </summary>
		public static object Convert( object val , Type targetType , out bool bOK)
		{ bOK = true;
			switch ( Type.GetTypeCode( targetType ) )
			{	case TypeCode.Boolean:
				return clsProperty.ToBool( val );
			case TypeCode.Byte:
				return clsProperty.ToByte( val );
			case TypeCode.Char:
				return clsProperty.ToChar( val );
			case TypeCode.DateTime:
				return clsProperty.ToDateTime( val );
			case TypeCode.Decimal:
				return clsProperty.ToDecimal( val );
			case TypeCode.Double:
				return clsProperty.ToDouble( val );
			case TypeCode.Int16:
				return clsProperty.ToInt16( val );
			case TypeCode.Int32:
				if ( targetType.IsEnum )
					return Enum.Parse( targetType , val.ToString() );
				else if ( targetType.Equals( typeof( IntPtr )))
					return new IntPtr( clsProperty.ToInt( val ) );
				return clsProperty.ToInt( val );
			case TypeCode.Int64:
				return clsProperty.ToLong( val );
			case TypeCode.SByte:
				return clsProperty.ToSByte( val );
			case TypeCode.Single:
				return clsProperty.ToFloat( val );
			case TypeCode.String:
				return clsProperty.ToString( val );
			case TypeCode.UInt16:
				return clsProperty.ToU16( val );
			case TypeCode.UInt32:
				return clsProperty.ToU32( val );
			case TypeCode.UInt64:
				return clsProperty.ToU64( val );
			case TypeCode.DBNull:
				return DBNull.Value;
			// A null target type gives TypeCode.Empty, and the result is null.
			case TypeCode.Empty:
				return null;
			// Drawing and cursor types use their own converters; any other object type accepts the
			// value only if it already has that type or a subclass of it.
			case TypeCode.Object:
				if ( targetType.Equals( typeof(System.Drawing.Color)) )
				{	return clsProperty.ToColor( val );	}
				else if ( targetType.Equals( typeof(System.Drawing.Font)) )
				{	return clsPropFont.ToFont( val );	}
				else if ( targetType.Equals( typeof(System.Windows.Forms.Cursor)) )
				{	return clsPropCursor.ToCursor( val );	}
				else if ( targetType.Equals( typeof(System.Drawing.Point)) )
				{	return clsPropPoint.ToPoint( val );	}
				else if ( targetType.Equals( typeof(System.Drawing.Size)) )
				{	return clsPropSize.ToSize( val );	}
				else if ( targetType.Equals( typeof(System.Drawing.Rectangle)) )
				{	return clsPropRect.ToRect( val );  }
				else if ( val != null )
				{	Type t = val.GetType();
					// Other object types pass through unchanged only if the value already is, or
					// derives from, the target type; an IntPtr is built from an int; otherwise bOK
					// is cleared.
					if ( t.Equals( targetType ) || t.IsSubclassOf( targetType ) )
						return val;
					else if ( targetType.Equals( typeof( IntPtr ) ) )
						return new IntPtr( clsProperty.ToInt( val ) );
					else
						bOK = false;
				}
				// Reached for a null value with an unlisted object type, which yields null with
				// bOK still true, or after bOK was cleared.
				break;

			}
			return null;
		}

		/// <summary>
		/// Builds a child performer for one slot of this performer. An id of 0 goes to
		/// CreateNewChildID, -1 leaves the ID at 0, and any other value is used as given. Children
		/// typed as EPForm are always read-only. SetType leaves the child Empty, so its own
		/// descriptors are built only when first used.
		/// </summary>
		public Performer CreateChildPerformer( Type t , int id , int propIdx , enumChildType ct , bool bRdOnly )
		{	Performer p = new Performer();
			if ( id == 0 )	//to be assigned. we assign beforehand since we may have navigate thru the object first.
				p.ID = CreateNewChildID();
			else if ( id != -1)
				p.ID = id;	
			p.PropertyIndex = new ChildIndex( ct , propIdx );
			// Assigned after PropertyIndex; the setter also copies this performer's ParentID when
			// that is set.
			p.ParentPerformer = this;
			p.ReadOnly = bRdOnly || t.Equals( typeof(EPForm) );
			p.SetType( t , null );
			return p;
		}
		/// <summary>
		/// Makes a top-level performer and its object; t needs a public parameterless constructor
		/// for Activator. The given ID also seeds MaxUsedID, and isTopLevel is set before SetObject
		/// so the design hooks made while attaching see it.
		/// </summary>
		public static Performer CreatePerformer( int id , IPerformer owner , Type t  )
		{
			Performer p = new Performer();
			p.ID = id;
			p.MaxUsedID = id;
			p.ParentID = owner.ID;
			p.ParentPerformer = owner;
			object o = Activator.CreateInstance( t );
			p.isTopLevel = true;
			p.SetObject( o );
			return p;
		}
		/// <summary>
		/// Highest ID under a control subtree: the control itself if it is an IPerformer, the
		/// children it reports as an IPerformerParent, and every nested control recursively; 0 when
		/// nothing carries an ID.
		/// </summary>
		protected static int GetMaxControlID( Control ctrl )
		{
			int id , maxID;
			maxID = 0;
			if ( ctrl is IPerformer )
				maxID = ((IPerformer)ctrl).ID;
			IPerformerParent pc = ctrl as IPerformerParent;
			if ( pc != null )
			{	id = GetMaxChildID( pc);
				if ( id > maxID )
					maxID = id;
			}		
			int i;
			for ( i = 0 ; i < ctrl.Controls.Count ; i++ )
			{	id = GetMaxControlID( ctrl.Controls[i] );
				if ( id > maxID )
					maxID = id;
			}
			return maxID;
		}
		/// <summary>
		/// return the maximum ID of all child performers, not including itself.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		protected static int GetMaxChildID( IPerformerParent p )
		{
			int id = 0;
			Performer p1 = p as Performer;
			if ( p1 != null )
			{	id = p1.GetMaximumUsedID();
			}
			else
			{
				int count = p.ItemCount;
				int i;
				for ( i = 0 ; i < count ; i++ )
				{	int mId = GetMaxChildID( p.Items( i , enumChildCreation.eNone ) );
					if ( mId > id )
						id = mId;
				}
			}
			return id;
		}
		/// <summary>
		/// return the maximum ID of this and all its child performers.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		protected static int GetMaxChildID( IPerformer p )
		{	int id = p.ID;
			if ( p is IPerformerParent )
			{	int pid = GetMaxChildID( (IPerformerParent)p );
				if ( pid > id )
					id = pid;
			}
			return id;
		}
		/// <summary>
		/// return the maximum ID of the performer and all its child performers.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		protected static int GetMaxUsedID( IPerformer p )
		{	int id = 0;
			if ( p is EPForm )
			{	EPForm f = (EPForm)p;
				int i , pid ;
				for ( i = 0 ; i < f.Controls.Count ; i++ )
				{	pid = GetMaxControlID( f.Controls[i] );
					if ( pid > id )
						id = pid;
				}
				IPerformer[] children = f.Children;
				if ( children != null )
				{	for ( i = 0 ; i < children.Length ; i++ )
					{	if ( children[i].ID >= id )
							id = children[i].ID;
						if ( children[i] is IPerformerParent )
						{	pid = GetMaxChildID( (IPerformerParent)children[i] );
							if ( pid > id )
								id = pid;
						}
					}
				}
			}
			else if ( p is IPerformerParent )
			{	int pid = GetMaxChildID( (IPerformerParent)p );
				if ( pid > id )
					id = pid;
			}
			return id;
		}
		/// <summary>
		/// Highest ID in this performer's subtree, own ID included: child performers in reflected
		/// property and field slots, performers in event parameters and performers in action
		/// returns, recursing into each Performer. An ID of 0 or an Empty status gives 0, so
		/// unnumbered or uninitialized branches add nothing. FindChildByID and FindChild walk the
		/// same places in the same order.
		/// </summary>
		public int GetMaximumUsedID()
		{
			int id = ID;
			if ( id == 0 )
				return 0;
			if ( status == enumPerformerStatus.Empty )
				return 0;
			int i, n;
			IPerformer p;
			Performer p1;
			// This loop and the next one together cover every slot from BasePropertyCount to
			// PropertyCount: reflected properties first, then public fields.
			for ( i = 0 ; i < nPropCount ; i++ )
			{   n = i+BasePropertyCount;
				if ( this.propDescs[n] is PropChildPerformerDesc )
				{
					p = this.propDescs[n].objProperty.getCoreValue() as IPerformer;
					if ( p != null )
					{	if ( p.ID > id )
							id = p.ID;
						p1 = p as Performer;
						if ( p1 != null )
						{	int mId = p1.GetMaximumUsedID();
							if ( mId > id )
								id = mId;
						}
					}
				}
			}
			n = BasePropertyCount + nPropCount;
			for ( ; n < this.PropertyCount ; n++ )
			{   
				if ( this.propDescs[n] is PropChildPerformerDesc )
				{
					p = this.propDescs[n].objProperty.getCoreValue() as IPerformer;
					if ( p != null )
					{	if ( p.ID > id )
							id = p.ID;
						p1 = p as Performer;
						if ( p1 != null )
						{	int mId = p1.GetMaximumUsedID();
							if ( mId > id )
								id = mId;
						}
					}
				}
			}
			//for the events
			EventParamsList eList = PropEventParams.ToEventParamsList( propDescs[ ID_EventData].objProperty.getCoreValue() );
			int eCount = eList.EventCount;
			int e;
			for ( e = 0 ; e < eCount ; e++ )
			{	EventParams ep1 = eList.GetParameters( e );
				if ( ep1 != null )
				{	int eC = ep1.ParameterCount;
					for ( n = 0 ; n < eC ; n++)
					{	EventParam ep2 = ep1[n];
						if ( ep2 != null )
						{	p = ep2.RawData as IPerformer;
							if ( p != null )
							{	if ( p.ID > id )
									id = p.ID;
								p1 = p as Performer;
								if ( p1 != null )
								{	int mId = p1.GetMaximumUsedID();
									if ( mId > id )
										id = mId;
								}
							}
						}
					}
				}
			}
			//for the returns
			MethodReturnList mList = PropMethodReturns.ToMethodReturnList( propDescs[ ID_ActReturns].objProperty.getCoreValue() );
			eCount = mList.MethodCount;
			for ( n = 0 ; n < eCount ; n++ )
			{	MethodReturn r = mList[n];
				if ( r != null )
				{	int mCount = r.ActionCount;
					int i1;
					for ( i1 = 0 ; i1 < mCount ; i1++ )
					{	ActionReturn r1 = r.GetReturnValue( i1 );
						if ( r1 != null )
						{	p1 = r1.RawData as Performer;
							if ( p1 != null )
							{	if ( p1.ID > id )
									id = p1.ID;
								int mId = p1.GetMaximumUsedID();
								if ( mId > id )
									id = mId;
							}
						}
					}
				}
			}
			return id;
		}
		/// <summary>
		/// Request to set the name , make it readonly and do fixed naming
		/// </summary>
		/// <param name="name"></param>

		public void SetFixedName( string name )
		{	sFixedName = name;
			if ( status != enumPerformerStatus.Empty )
			{	propDescs[ ID_Name ].objProperty.setProperty(name);
				propDescs[ ID_Name ].bReadOnly = true;
				propDescs[ ID_Name ].bRuntimeReadOnly = true;
			}
		}
		/// <summary>
		/// create a new ID for a child of this performer. ID is unique for the top level performer and all its children.
		/// </summary>
		/// <returns></returns>
		protected int CreateNewChildID()
		{	if ( this.parent == null )
				return 0;
			Performer p = this;
			while ( p.parent != null )
			{	if ( !( p.parent is Performer ) )
					break;
				p = p.parent as Performer;
			}
			if ( p.parent != null )
			{	int id = GetMaxUsedID( p.parent ) + 1;
				if ( id <= p.MaxUsedID )
					id = p.MaxUsedID + 1;
				p.MaxUsedID = id;
				return id;
			}
			return 0;
		}
		/// <summary>
		/// Value types, primitives and enums included, are returned unchanged; any reference object
		/// is wrapped in a new Performer with the object attached. v must not be null, since its
		/// type is read first.
		/// </summary>
		public static object CreateDataObject( object v )
		{	Type t = v.GetType();
			if ( t.IsPrimitive )
				return v;
			else if( t.IsValueType )
				return v;
			else if ( t.IsEnum )
				return v;
			Performer p = new Performer();
			p.SetObject( v );
			return p;
		}
		// implementing ICPerformer
		public ChildIndex PropertyIndex
		{	get
			{	return propIndex;
			}
			set{	propIndex = value;
			}
		}

		/// <summary>
		/// Initializes the type while Empty unless the type is object. With bData, a child asks its
		/// Performer parent to read the child's current value out of the parent's object, through
		/// SetChildren and setChildData.
		/// </summary>
		public void RefreshObject( bool bData)
		{	if ( (status == enumPerformerStatus.Empty) && (!tp.Equals(typeof(object))) )
				initType();
			if ( status != enumPerformerStatus.Empty )
			{	if ( bData && (parent != null)  )
				{	Performer pp = parent as Performer;
					if ( pp != null )
						pp.SetChildren( this , bData);
				}
			}
		}

		/// <summary>
		/// Binds a child to the slot named by its PropertyIndex. Only Property children are
		/// handled; method and event children are accepted and ignored. For a child-performer slot,
		/// an unnumbered child is repaired, and with bData the parent makes sure its own object
		/// exists, possibly recursing up the chain, and reads the slot again. Event-data and
		/// action-return slots pass silently; other slot kinds and out-of-range indexes are
		/// reported.
		/// </summary>
		public void SetChildren(  Performer child , bool bData )
		{
			int i = child.PropertyIndex.Index;
			if ( child.PropertyIndex.ChildType == enumChildType.Property )
			{	if ( i >= 0 && i < PropertyCount )
				{	if ( propDescs[i] is PropChildPerformerDesc )
					{	if ( child.ID == 0 )
						{	clsAppGlobals.NotifyException( this , new Exception( "Child ID not set" ) );
							// The reported child is repaired here: default name, same page ID,
							// this performer as parent, a new ID, and the slot's property name as
							// its fixed name.
							child.setDefault();
							child.ParentID = this.ParentID;
							child.ParentPerformer = this;
							child.ID = CreateNewChildID();
							child.SetFixedName( this.PROPNames[ i ] );
						}
						if ( bData )
						{	if ( this.objNet == null )
								RefreshObject( true );
							this.setChildData( child.PropertyIndex.Index );
						}
					}
					else if ( !(propDescs[ i ] is PropMethodReturnsDesc ) && !(propDescs[ i ] is PropEventParamsDesc ) )
					{	clsAppGlobals.NotifyException( this , new Exception( "SetChildren: property index is not a child performer:" + i.ToString() + " for " + InstanceName ) );
						return ;
					}
				}
				else
				{	clsAppGlobals.NotifyException( this , new Exception( "SetChildren: property index is out of range:" + i.ToString() + ", " + PropertyCount.ToString() + " for " + InstanceName ) );
					return ;
				}
			}
			else if ( child.PropertyIndex.ChildType == enumChildType.Method )
			{
			}
			else if ( child.PropertyIndex.ChildType == enumChildType.Event )
			{
			}
		}
		/// <summary>
		/// Reads the live value of the reflected property or field in slot index from objNet into
		/// its descriptor. Base slots, a missing object, an ActiveX host without its control, or a
		/// property without a getter leave the descriptor as it is. PropInfoIndex points into
		/// tp.GetProperties() or tp.GetFields(), so it relies on reflection giving the same order
		/// on each call.
		/// </summary>
		protected void setChildData( int index )
		{	
			if ( this.objNet != null && (index >= BasePropertyCount ) )
			{	bool bOK = true;
				object v = null;
				// With nPropCount 40 and BasePropertyCount 9, slot 49 gives i = 40, past the
				// properties, so it is read as the first field.
				int i = index - BasePropertyCount ;
				if ( this.IsAxHost ) //Addin for 080
				{
					AxHost a = this.objNet as AxHost;
					if ( a.GetOcx() == null )
						bOK = false;
				}
				if ( bOK )
				{ bOK = false;
					if ( i < this.nPropCount )
					{	System.Reflection.PropertyInfo prop = this.tp.GetProperties()[propDescs[index].PropInfoIndex];
						if ( prop.CanRead )
						{	v = prop.GetValue( objNet , null );
							bOK = true;
						}
					}
					else	//is a field
					{	System.Reflection.FieldInfo f = this.tp.GetFields()[propDescs[index].PropInfoIndex];
						v = f.GetValue( objNet );
						bOK = true;
					}
				}
				// A child-performer slot keeps its Performer and hands it the new object through
				// SetObject, after refreshing the child's index and letting SetChildren, without
				// data, number it if needed. Other slots just store the value.
				if ( bOK )
				{	if ( this.propDescs[ index ] is PropChildPerformerDesc )
					{	Performer v1 = this.propDescs[ index ].objProperty.getCoreValue() as Performer;
						v1.PropertyIndex.Index = index;
						this.SetChildren( v1 , false );
						v1.SetObject( v );
					}
					else
						this.propDescs[ index ].objProperty.setProperty( v );										
				}					
			}		
		}
		// implementing IPerformer
		public bool IsPerformer
		{	get
			{	return IsPerformerType( tp );
			}
		}
		/// <summary>
		/// Only subclasses count: a tp of exactly Control gives false.
		/// </summary>
		public bool IsControl
		{	get
			{	return tp.IsSubclassOf(typeof(System.Windows.Forms.Control));
			}
		}
		public bool IsAxHost //Addin for 080
		{	get
			{	return tp.IsSubclassOf(typeof(System.Windows.Forms.AxHost));
			}
		}
		/// <summary>
		/// True when tp implements any of the three non-generic collection interfaces, looked up by
		/// full name.
		/// </summary>
		public bool IsCollection
		{
			get
			{	bool b = (tp.GetInterface( "System.Collections.ICollection" ) != null );
				if ( !b )
				{	b = ( tp.GetInterface ( "System.Collections.IDictionary" ) != null ) ;
					if ( !b )
					{	b = (tp.GetInterface ( "System.Collections.IList" ) != null) ; 
					}
				}
				return b;
			}
		}
		/// <summary>
		/// Decides whether a type is wrapped as a child performer rather than edited as a value.
		/// Any type whose TypeCode is not Object, which covers primitives, string, DateTime,
		/// decimal and enums, is rejected, as are the drawing, cursor and menu types that have
		/// their own editors, and void.
		/// </summary>
		public static bool IsPerformerType( Type t )
		{
			if ( t.IsPrimitive )
				return false;
			if ( Type.GetTypeCode( t ) != TypeCode.Object )		//in 081 when in design time, ocx object types can't be resolved at runtime.
				return false;
			if ( t.Equals(typeof(string)) )
				return false;
			if ( t.Equals(typeof(Font)) )
				return false;
			if ( t.Equals(typeof(Image)) )
				return false;
			if ( t.Equals(typeof(ContextMenu)) )
				return false;
			if ( t.Equals(typeof(Point)) )
				return false;
			if ( t.Equals(typeof(Size)) )
				return false;
			if ( t.Equals(typeof(Cursor)) )
				return false;
			if ( t.Equals(typeof(Rectangle)) )
				return false;
			if ( t.Equals(typeof(void)) )
				return false;
			return true;
		}
		/// <summary>
		/// Chooses the descriptor that edits a value of tp, with a matching default. Enum and
		/// object are tested before the value-type switch, so an enum never reaches it. Other value
		/// types get a zero of their own TypeCode, and a value type with an unlisted code, such as
		/// a struct, gets an empty-string descriptor. Any other reference type becomes a
		/// child-performer slot.
		/// </summary>
		public static clsPropertyDesc CreatePropDesc(int id , Performer prParent , Type tp , bool readOnly , enumChildType ct)
		{	clsPropertyDesc p = null;
			if ( tp.IsEnum )
				p = new PropEnumDesc( id , false , tp  );
			else if ( tp.Equals(typeof(object)) )
				p = new PropObjectDesc( id , false , tp  );
			else if ( tp.Equals(typeof(bool) ) )
				p = new clsPropBoolDesc( id , false , false );
			else if ( tp.Equals(typeof(string) ) )
				p = new clsPropMultiLangStringDesc( id , false , "");
			else if ( tp.Equals( typeof(System.Drawing.Color) ) )
				p = new clsEPcolorDesc( id , false , System.Drawing.Color.Black );
			else if ( tp.Equals( typeof( DateTime ) ) )
				p = new clsPropertyDesc( id , false , DateTime.Now );
			else if ( tp.Equals( typeof( IntPtr ) ) )
				p = new clsPropertyDesc( id , false , System.IntPtr.Zero );
			else if ( tp.Equals( typeof(System.Drawing.Font)) )
				p = new clsPropFontDesc( id , false , Control.DefaultFont );
			else if ( tp.Equals( typeof(System.Drawing.Image)) )
				p = new clsPropFileDesc( id , false , "" );
			else if ( tp.Equals( typeof(System.Windows.Forms.ContextMenu)) )
				p = new clsPropMenuPerformerDesc( id ,false , null );
			else if ( tp.Equals( typeof(System.Drawing.Point)) )
				p = new clsPropPointDesc( id , false , Point.Empty );
			else if ( tp.Equals( typeof(System.Drawing.Size)) )
				p = new clsPropSizeDesc( id , false , Size.Empty );
			else if ( tp.Equals( typeof(System.Windows.Forms.Cursor)) )
				p = new clsPropCursorDesc( id , false , Cursors.Default );
			else if ( tp.Equals( typeof(System.Drawing.Rectangle)) )
				p = new clsPropRectDesc( id , false , Rectangle.Empty );
			else 
			{	if ( tp.IsValueType )
				{	TypeCode code = Type.GetTypeCode( tp );
					switch ( code )
					{	case TypeCode.Byte :
							p = new clsPropertyDesc( id , false , (byte)0 );
							break;
						case TypeCode.Char :
							p = new clsPropertyDesc( id , false , (char)0);
							break;
						case TypeCode.Decimal :
							p = new clsPropertyDesc( id , false , new Decimal(0) );
							break;
						case TypeCode.Double :
							p = new clsPropertyDesc( id , false , (double)0);
							break;
						case TypeCode.Int16 :
							p = new clsPropertyDesc( id , false , (Int16)0);
							break;
						case TypeCode.Int32 :
							p = new clsPropertyDesc( id , false , 0);
							break;
						case TypeCode.Int64 :
							p = new clsPropertyDesc( id , false , (Int64)0);
							break;
						case TypeCode.SByte :
							p = new clsPropertyDesc( id , false , (SByte)0);
							break;
						case TypeCode.Single :
							p = new clsPropertyDesc( id , false , (Single)0);
							break;
						case TypeCode.UInt16 :
							p = new clsPropertyDesc( id , false , (UInt16)0);
							break;
						case TypeCode.UInt32 :
							p = new clsPropertyDesc( id , false , (UInt32)0);
							break;
						case TypeCode.UInt64 :
							p = new clsPropertyDesc( id , false , (UInt64)0);
							break;
						default :
							p = new clsPropertyDesc( id , false , "" );
							break;
					}
				}
				else//child performer
				{	Performer v = null;
					if ( !prParent.Loading ) //when loading the child preformers are bound to the parent
					{	
						v =  prParent.CreateChildPerformer( tp , 0 , id , ct , readOnly );
						v.SetFixedName( prParent.GetPropertyName( id ) );
					}
					p = new PropChildPerformerDesc ( id , false , null );
					p.objProperty.setTypeAndValue( v );
				}
			}
			// The read-only flag applies both at design time and at run time.
			p.bReadOnly = readOnly;
			p.bRuntimeReadOnly = readOnly;
			return p;
		}

		/// <summary>
		/// Gives an ID to the unnumbered child performer in slot i. eForceCreate always does so;
		/// eLazyCreate does so only when no ancestor wraps the child's type or a base of it, so a
		/// child repeating an ancestor's type stays unnumbered; any other mode does nothing.
		/// Failures are reported rather than thrown.
		/// </summary>
		protected void createChild(int i , enumChildType ct , enumChildCreation create )
		{	if ( i < 0 || i >= PropertyCount )
				return;
			Performer v = propDescs[i].objProperty.getCoreValue() as Performer;
			if ( v != null && v.ID == 0 )
			{	bool bCreate = false;
				switch(create)
				{	case enumChildCreation.eForceCreate :
						bCreate = true;
						break;
					case enumChildCreation.eLazyCreate :
						bCreate =! FindParentType( parent , v.ObjType );
						break;
				}
				if ( bCreate )
				{	try
					{	v.PropertyIndex = new ChildIndex( ct , i );
						this.SetChildren( v , false );
					}
					catch( Exception e1)
					{	clsAppGlobals.NotifyException( this , e1 );
					}
				}
			}
		}
		/// <summary>
		/// True when tp equals or derives from the wrapped type of parentPerformer or of any
		/// ancestor reached through IChildPerformer.ParentPerformer. A Performer contributes its
		/// ObjType, any other performer its own runtime type; the walk stops at a null parent or
		/// one that is not an IChildPerformer.
		/// </summary>
		public static bool FindParentType( IPerformer parentPerformer , Type tp )
		{	if ( parentPerformer == null)
				return false;
			Type x = parentPerformer.GetType();
			if ( parentPerformer is Performer )
				x = ((Performer)parentPerformer).ObjType;
			if ( tp.Equals( x ) )
				return true;
			else if ( tp.IsSubclassOf( x ) )
				return true;
			IChildPerformer cp = parentPerformer as IChildPerformer;
			if ( cp == null )
				return false;
			return FindParentType( cp.ParentPerformer , tp );
		}
		/// <summary>
		/// Joins the parent's property name and the parent's instance name: property Font on a
		/// performer named label1 gives "Font.label1".
		/// </summary>
		public static string FormNewName(IPerformer parentPerformer , int propID)
		{	return parentPerformer.GetPropertyName(propID) + "." + parentPerformer.InstanceName;
		}
		/// <summary>
		/// Find a child object by its ID.
		/// </summary>
		/// <param name="id">The ID to find</param>
		/// <returns></returns>
		public IPerformer FindChildByID( int id )
		{	if ( status == enumPerformerStatus.Empty )
				return null;
			int i;
			for ( i = 0 ; i < nPropCount ; i++ )
			{
				int j = i+BasePropertyCount;
				if ( this.propDescs[j] is PropChildPerformerDesc )
				{
					IPerformer p = this.propDescs[j].objProperty.getCoreValue() as IPerformer;
					if ( p != null )
					{	if ( p.ID == id )
							return p;
						else
						{	Performer p1 = p as Performer;
							if ( p1 != null )
							{	p = p1.FindChildByID( id );
								if ( p != null )
									return p;
							}
						}
					}
				}
			}
			i = BasePropertyCount + nPropCount;
			for ( ; i < this.PropertyCount ; i++ )
			{
				if ( this.propDescs[ i ] is PropChildPerformerDesc )
				{
					IPerformer p = this.propDescs[ i ].objProperty.getCoreValue() as IPerformer;
					if ( p != null )
					{	if ( p.ID == id )
							return p;
						else
						{	Performer p1 = p as Performer;
							if ( p1 != null )
							{	p = p1.FindChildByID( id );
								if ( p != null )
									return p;
							}
						}
					}
				}
			}
			EventParamsList eList = PropEventParams.ToEventParamsList( propDescs[ ID_EventData].objProperty.getCoreValue() );
			int eCount = eList.EventCount;
			int e;
			for ( e = 0 ; e < eCount ; e++ )
			{	EventParams ep1 = eList.GetParameters( e );
				if ( ep1 != null )
				{	int eC = ep1.ParameterCount;
					for ( i = 0 ; i < eC ; i++)
					{	EventParam ep2 = ep1[ i ];
						if ( ep2 != null )
						{	IPerformer p = ep2.RawData as IPerformer;
							if ( p != null )
							{	if ( p.ID == id )
									return p;
								else
								{	Performer p1 = p as Performer;
									if ( p1 != null )
									{	p = p1.FindChildByID( id );
										if ( p != null )
											return p;
									}
								}
							}
						}
					}
				}
			}
			//for the returns
			MethodReturnList mList = PropMethodReturns.ToMethodReturnList( propDescs[ ID_ActReturns].objProperty.getCoreValue() );
			eCount = mList.MethodCount;
			for ( i = 0 ; i < eCount ; i++ )
			{	MethodReturn r = mList[ i ];
				if ( r != null )
				{	int mCount = r.ActionCount;
					int i1;
					for ( i1 = 0 ; i1 < mCount ; i1++ )
					{	ActionReturn r1 = r.GetReturnValue( i1 );
						if ( r1 != null )
						{	Performer p1 = r1.RawData as Performer;
							if ( p1 != null )
							{	if ( p1.ID == id )
									return p1;
								IPerformer p = p1.FindChildByID( id );
								if ( p != null )
									return p;
							}
						}
					}
				}
			}
			return null;
		}		
		//Implementing iEPStaticID	- they remain the same for all performers of the same type.
		public void SetType( Type t , Image ico)
		{	if ( !tp.Equals( t ) )
			{	if ( t.FullName != "System.__ComObject" )
				{	tp = t;
					TYPENAME = this.tp.ToString();
					sDesc = this.TYPENAME ;
					if ( ico != null )
						this.instImg = ico;
					status = enumPerformerStatus.Empty;
				}
			}
		}
		/// <summary>
		/// Attaches an instance. A Type argument only sets the type, and a Performer argument is
		/// unwrapped to its object. Replacing an object of the exact same type closes the overlay
		/// and moves the event handlers to the new object; a subclass instance keeps tp and moves
		/// the handlers; an instance of an unrelated type is not taken. Null detaches and falls
		/// back to TypeInitialized. With no previous object, the type is set up from the value
		/// first.
		/// </summary>
		public void SetObject( object v )
		{	if ( v != null && v is Type )
			{	SetType( (Type)v , null );
				return;
			}
			object v1 = v;
			if ( v is Performer )
				v1 = ( (Performer)v ).GetObject();
			if ( this.objNet != v1 )
			{	if ( this.objNet != null ) //there may be some design time properties that need to hold
				{	
					if ( v1 != null )
					{	if ( this.objNet.GetType().Equals(v1.GetType()) )	//make sure the type matches.
						{
							this.closeBK();
							this.clearEvents();
							objNet = v1;
							this.setupEvents();
						}
						else if ( v1.GetType().IsSubclassOf( this.objNet.GetType() ) )	//make sure the type matches.
						{
							this.clearEvents();
							objNet = v1;
							this.setupEvents();
						}
					}
					else
					{	clearEvents();
						objNet = null;
						if ( this.status == enumPerformerStatus.HasObject)
							this.status = enumPerformerStatus.TypeInitialized;
					}
				}
				else
				{	if ( v1 != null)
					{	if ( (status == enumPerformerStatus.Empty ) || ( !tp.Equals( v1.GetType() ) ) )	// in the case the type is not set.
						{	this.SetType( v1.GetType() , null );	
							this.initType();
						}
						if ( status != enumPerformerStatus.Empty )
						{	objNet = v1;
							setupEvents();
						}
					}
				}
			}
			// Every branch that leaves an object attached ends with status HasObject.
			if ( objNet != null )
				status = enumPerformerStatus.HasObject;
		}
		/// <summary>
		/// Outside run mode returns the object as it is, possibly null. In run mode a missing
		/// object is fetched from the parent for a child; a parentless initialized performer
		/// creates one through the default constructor and then pushes each stored value from slot
		/// 1 on into it, skipping Name in slot 0. Creation errors are reported and null is
		/// returned.
		/// </summary>
		public object GetObject()
		{	if ( (objNet == null) && clsAppGlobals.RunMode )
			{	if ( parent != null )
					this.RefreshObject( true );
				else if ( status != enumPerformerStatus.Empty )
				{	try
					{	
						objNet = Activator.CreateInstance( tp );
						status = enumPerformerStatus.HasObject;
						bool b = false;
						int i;
						for ( i = 1 ; i < PropertyCount ; i++ )
							OnPropertyChange( i , null , ref b);
					}
					catch( Exception e1 )
					{	clsAppGlobals.NotifyException( this , e1 );
					}
				}
			}
			return objNet;
		}
		public System.Type ObjType
		{	get
			{
				return tp;
			}
		}
		
		public override string ToString()
		{
			return "Performer::" + this.tp.ToString();
		}
		/// <summary>
		/// Like FindChildByID, but returns the path to the match as linked ChildIndex values: each
		/// level's ParentIndex is the index passed in by its caller, so the result chains from the
		/// found child back to the root index. Property steps carry the slot, event steps the event
		/// position with the parameter position in Index2 and the event name in Key, and action
		/// steps the method and action IDs.
		/// </summary>
		public ChildIndex FindChild( ChildIndex index , int id )
		{
			if ( status == enumPerformerStatus.Empty )
				return null;
			int i;
			for ( i = 0 ; i < nPropCount ; i++ )
			{
				int j = i+BasePropertyCount;
				if ( this.propDescs[j] is PropChildPerformerDesc )
				{
					IPerformer p = this.propDescs[j].objProperty.getCoreValue() as IPerformer;
					if ( p != null )
					{	ChildIndex c1 = new ChildIndex( enumChildType.Property , j);
						c1.ParentIndex = index;
						if ( p.ID == id )
							return c1;
						else
						{	Performer p1 = p as Performer;
							if ( p1 != null )
							{	ChildIndex c2 = p1.FindChild( c1 , id );
								if ( c2 != null )
									return c2;
							}
						}
					}
				}
			}
			i = BasePropertyCount + nPropCount;
			for ( ; i < this.PropertyCount ; i++ )
			{
				if ( this.propDescs[ i ] is PropChildPerformerDesc )
				{
					IPerformer p = this.propDescs[ i ].objProperty.getCoreValue() as IPerformer;
					if ( p != null )
					{	ChildIndex c1 = new ChildIndex( enumChildType.Property , i);
						c1.ParentIndex = index;
						if ( p.ID == id )
							return c1;
						else
						{	Performer p1 = p as Performer;
							if ( p1 != null )
							{	ChildIndex c2 = p1.FindChild( c1 , id );
								if ( c2 != null )
									return c2;
							}
						}
					}
				}
			}
			EventParamsList eList = PropEventParams.ToEventParamsList( this.propDescs[ ID_EventData].objProperty.getCoreValue() );
			int eCount = eList.EventCount;
			int e;
			for ( e = 0 ; e < eCount ; e++ )
			{	EventParams ep1 = eList.GetParameters( e );
				if ( ep1 != null )
				{	int eC = ep1.ParameterCount;
					for ( i = 0 ; i < eC ; i++)
					{	EventParam ep2 = ep1[ i ];
						if ( ep2 != null )
						{	IPerformer p = ep2.RawData as IPerformer;
							if ( p != null )
							{	
								ChildIndex c1 = new ChildIndex( enumChildType.Event , e );
								c1.ParentIndex = index;
								c1.Index2 = i;
								c1.Key = ep1.EventName;
								if ( p.ID == id )
									return c1;
								else
								{	Performer p1 = p as Performer;
									if ( p1 != null )
									{	ChildIndex c2 = p1.FindChild( c1 , id );
										if ( c2 != null )
											return c2;
									}
								}
							}
						}
					}
				}
			}
			//for the returns
			MethodReturnList mList = PropMethodReturns.ToMethodReturnList( propDescs[ ID_ActReturns].objProperty.getCoreValue() );
			eCount = mList.MethodCount;
			for ( i = 0 ; i < eCount ; i++ )
			{	MethodReturn r = mList[ i ];
				if ( r != null )
				{	int mCount = r.ActionCount;
					int i1;
					for ( i1 = 0 ; i1 < mCount ; i1++ )
					{	ActionReturn r1 = r.GetReturnValue( i1 );
						if ( r1 != null )
						{	Performer p1 = r1.RawData as Performer;
							if ( p1 != null )
							{	ChildIndex c1 = new ChildIndex( enumChildType.Action , r.MethodID , r1.ActionID );
								c1.ParentIndex = index;
								if ( p1.ID == id )
									return c1;
								ChildIndex c2 = p1.FindChild( c1 , id );
								if ( c2 != null )
									return c2;
							}
						}
					}
				}
			}
			return null;
		}
		//*********static information
		public string StaticCategory
		{	get
			{	return clsAppGlobals.objUIText.GetText( (IUIText)ep.objCtrlTypes , (ushort)11 );
			}
		}
		/// <summary>
		/// Set from tp.ToString() by SetType and by deserialization.
		/// </summary>
		public string StaticTypeName
		{	get
			{	return TYPENAME;	}
			set
			{	TYPENAME = value;	}
		}
		public string StaticParentCategory
		{	get
			{	return "";	}
		}
		public string StaticDescription
		{	get
			{	return sDesc;	}
			set
			{	sDesc = value;	}
		}
		/// <summary>
		/// A per-instance icon wins; otherwise the shared default is loaded on first use.
		/// </summary>
		public Image ImageIcon
		{	get
			{	if ( instImg != null )
					return instImg;
				if ( DefImg == null )
					DefImg = FRMres.LoadDefIcon();
				return DefImg;
			}
			set
			{	instImg = value;	}
		}
		/// <summary>
		/// An Empty performer shows its fixed name with ":Uninitialized" appended, for example
		/// "Font:Uninitialized". Once initialized, the Name slot's value is used, falling back to
		/// the fixed name when it is null. Setting the name initializes the type first and marks
		/// the performer changed.
		/// </summary>
		public string InstanceName
		{	get
			{	if ( status == enumPerformerStatus.Empty )
					return sFixedName + ":Uninitialized";
				if ( propDescs != null )
				{	object v = propDescs[ ID_Name ].objProperty.getCoreValue();
					if ( v == null )
						return sFixedName;
					return v.ToString();
				}
				return "";
			}
			set
			{	if ( status == enumPerformerStatus.Empty )
					initType();
				propDescs[ ID_Name ].objProperty.setProperty( value );
				Changed = true;
			}
		}
		/// <summary>
		/// 0 stands for an unnumbered performer: GetMaximumUsedID returns 0 for it and SetChildren
		/// repairs such children.
		/// </summary>
		public int ID
		{	get
			{	return nID;	}
			set
			{	nID = value;	}
		}
		//*********events
		protected void commonEventCallback( Type EventType , object[] args )
		{	bool bFound = false;
			if ( clsAppGlobals.RunMode && status == enumPerformerStatus.HasObject && !bClosing )
			{	try
				{	EventParamsList eList = PropEventParams.ToEventParamsList( propDescs[ ID_EventData].objProperty.getCoreValue() );
					for ( int i = 0 ; i < eventCount ; i++ )
					{	if ( EventNames[i] == EventType.Name )
						{	bFound = true;
							// An event marked bad is skipped and the search goes on, but bFound
							// still prevents the not-found report.
							if ( goodEvents[i] )
							{	EventParams eps = eList.GetParameters( i );
								if ( eps == null )
									throw new Exception( "Event parameters not found. " + EventType.Name );
								if ( args != null && args.Length > 0 )
									eps.SetValues( args );
								if ( EPevents[i].hasHandler() )
									((clsEPEvent)EPevents[i]).epHandler( this , null );
								if ( args != null && args.Length > 0 )
									eps.GetValues( args );
								break;
							}
						}
					}
					if ( !bFound )
						throw new Exception( "Event not found. " + EventType.Name );
				}
				catch( Exception e1 )
				{	clsAppGlobals.NotifyException( this , e1 );
				}
			}
		}
		/// <summary>
		/// Turns an event ID into a position: 103 gives 3. Positions at or past eventCount give -1,
		/// and IDs below 100 give negative values, which each caller's range check rejects.
		/// </summary>
		public int EventIDtoIndex( int ID )
		{	int i = ID - IDE_Base;
			if ( i >= eventCount )
				i = -1;
			return i;
		}
		/// <summary>
		/// Builds one EventParams per reflected event of tp, with parameters taken from the
		/// delegate's Invoke signature, and stores them in the event-data slot. A parameter named
		/// sender of type object and any parameter typed exactly EventArgs are dropped:
		/// MouseEventHandler keeps only its MouseEventArgs, and a plain EventHandler keeps none.
		/// Event objects get IDs from 100 upward by position.
		/// </summary>
		private void initEvents()
		{	if ( !tp.Equals( typeof(object) ) )
			{	hookDesignEvents();
				EventParamsList eList = PropEventParams.ToEventParamsList( propDescs[ ID_EventData].objProperty.getCoreValue() );
				eList.SetOwner( this );
				EventInfo[] evs = tp.GetEvents();
				if ( evs != null )
				{	eventCount = evs.Length;
					EventNames = new string[eventCount];
					EventDescs = new string[eventCount];
					EPevents = new IEvent[eventCount];
					EventParams[] eps = new EventParams[eventCount];
					for ( int i = 0 ; i < eventCount ; i++ )
					{	EventNames[i] = evs[i].Name;
						EventDescs[i] = evs[i].Name;
						EPevents[i] = new clsEPEvent( i + IDE_Base );
						eps[i] = new EventParams();
						eps[i].SetOwner( eList );
						eps[i].EventName = evs[i].Name;
						MethodInfo mi = evs[i].EventHandlerType.GetMethod( "Invoke" );
						if ( mi != null )
						{	ParameterInfo[] pifs = mi.GetParameters();
							if ( pifs != null )
							{	int nCount = 0;
								EventParam[] pars = new EventParam[pifs.Length];
								for ( int k = 0 ; k < pifs.Length ; k++ )
								{	if ( ( pifs[k].Name.ToLower() == "sender" && pifs[k].ParameterType.Equals( typeof(object) ) ) || pifs[k].ParameterType.Equals( typeof(EventArgs) ) )
										pars[k] = null;
									else
									{	pars[k] = new EventParam();
										pars[k].SetOwner( eps[i] );
										// ActionID keeps the parameter's position in the delegate
										// signature, so after compaction it can differ from the
										// array position: MouseEventHandler's kept parameter sits
										// at 0 with ActionID 1.
										pars[k].ActionID = k;
										pars[k].ActionName = pifs[k].Name;
										pars[k].EventParamDataType = pifs[k].ParameterType;
										pars[k].SetName( pifs[k].Name );
										nCount++;
									}
								}
								if ( nCount < pifs.Length )
								{	EventParam[] pars2 = new EventParam[nCount];
									int n = 0;
									for ( int k = 0 ; k < pars.Length ; k++ )
									{	if ( pars[k] != null )
											pars2[n++] = pars[k];
									}
									pars = pars2;
								}
								eps[i].SetEventParams( pars );
							}
						}
					}
					eList.SetParameterObjects( eps );
				}
			}
		}
		/// <summary>
		/// Unhooks the delegates added by setupEvents, reporting removal errors one by one.
		/// handlers is cleared in every case, so the next setupEvents builds a fresh set.
		/// </summary>
		private void clearEvents()
		{	if ( handlers != null && objNet != null )
			{	EventInfo[] evs = tp.GetEvents();
				// Handlers are removed by position from the type's events, as setupEvents added
				// them, so this is only attempted when the lengths still match.
				if ( evs != null && handlers.Length == evs.Length )
				{	for ( int i = 0 ; i < evs.Length ; i++ )
					{	try
						{	if ( handlers[i] != null )
								evs[i].RemoveEventHandler( objNet , handlers[i] );
						}
						catch( Exception e1 )
						{	clsAppGlobals.NotifyException( this , e1 );
						}
					}
				}
			}
			handlers = null;
		}
		/// <summary>
		/// Hooks each good event of the attached object. For each event, the factory's handler
		/// object gets its CustomEventHandler bound to the event and its CommonEvent bound to
		/// commonEventCallback, so each firing comes back here. Nothing is done while handlers
		/// already exist, so callers clear first to rebuild. The flag array is reset to all true
		/// whenever its length differs from the event count.
		/// </summary>
		private void setupEvents()
		{	hookDesignEvents();
			if ( objNet != null && handlers == null )
			{	EventInfo[] evs = tp.GetEvents();
				if ( evs != null && evs.Length > 0 )
				{	eventCount = evs.Length;
					int i;
					if ( goodEvents == null || goodEvents.Length != eventCount )
					{	goodEvents = new bool[eventCount];
						for ( i = 0 ; i < eventCount ; i++ )
							goodEvents[i] = true;
					}
					handlers = new Delegate[eventCount];
					for ( i = 0 ; i < eventCount ; i++ )
					{	if ( goodEvents[i] )
						{	object h = factory.GetEventHandler( evs[i] );
							// step records how far hooking got and is used only in the design-time
							// failure report.
							int step = 0;
							try
							{	handlers[i] = Delegate.CreateDelegate( evs[i].EventHandlerType , h , "CustomEventHandler" );
								step = 1;
								evs[i].AddEventHandler( objNet , handlers[i] );
								step = 2;
								EventInfo ce = h.GetType().GetEvent( "CommonEvent" );
								step = 3;
								Delegate d = Delegate.CreateDelegate( ce.EventHandlerType , this , "commonEventCallback" );
								step = 4;
								ce.AddEventHandler( h , d );
								step = 5;
							}
							catch( Exception e1 )
							{	if ( !clsAppGlobals.RunMode )
								{	StringBuilder sb = new StringBuilder( "event creation faile for event " + evs[i].Name + " in type " + tp.AssemblyQualifiedName );
									sb.Append( "\r\nStep " + step.ToString() + " \r\n" );
									sb.Append( "Event handler :" + evs[i].EventHandlerType.AssemblyQualifiedName );
									MethodInfo mi = evs[i].EventHandlerType.GetMethod( "Invoke" );
									if ( mi != null )
									{	ParameterInfo[] pifs = mi.GetParameters();
										if ( pifs != null )
										{	for ( int k = 0 ; k < pifs.Length ; k++ )
												sb.Append( "\r\nParameter " + k.ToString() + ": " + pifs[k].Name + " " + pifs[k].ParameterType.Name );
										}
									}
									sb.Append( "\r\nException message:" );
									sb.Append( clsAppGlobals.FormExceptionMessage( e1 ) );
									clsAppGlobals.NotifyException( this , new Exception( sb.ToString() ) );
								}
								// A failed event is marked bad, and the flag is saved with the
								// performer, so later hookups skip it; Changed marks the performer
								// for saving at design time.
								goodEvents[i] = false;
								Changed = true;
								handlers[i] = null;
							}
						}
						else
							handlers[i] = null;
					}
				}
			}
		}
		public void SetEventObject( int index , IEvent ev )
		{	EPevents[index] = ev;
		}
		public int getEventCount()
		{	return eventCount;
		}
		public IEvent getEventByIndex( int Index )
		{	if ( Index >= 0 && Index < EPevents.Length )
				return EPevents[Index];
			return null;
		}
		/// <summary>
		/// For Control types, IDs 0 to 4 name the design-time mouse and key events made by
		/// hookDesignEvents, null if those were never made; any other ID is an offset event ID, so
		/// 100 gives the first reflected event.
		/// </summary>
		public IEvent getEventByID( int eventID )
		{	if ( tp.IsSubclassOf( typeof(Control) ) )
			{	switch ( eventID )
				{	case 0 :
						return eMouseDown;
					case 1 :
						return eMouseMove;
					case 2 :
						return eMouseUp;
					case 3 :
						return eKeyDown;
					case 4 :
						return eKeyUp;
				}
			}
			int i = EventIDtoIndex( eventID );
			if ( i >= 0 && i < EPevents.Length )
				return EPevents[i];
			return null;
		}
		public string getEventNameByID( int eventID )
		{	int i = EventIDtoIndex( eventID );
			if ( i >= 0 && i < EventNames.Length )
				return EventNames[i];
			return "";
		}
		public string getEventDescByID( int eventID )
		{	int i = EventIDtoIndex( eventID );
			if ( i >= 0 && i < EventDescs.Length )
				return EventDescs[i];
			return "";
		}
		//*********methods
		private void initMethodNames()
		{	int nCount = 0;
			MethodCount = BaseMethodCount;
			MethodReturn[] rets = null;
			MethodInfo[] mifs = null;
			int i;
			if ( !tp.Equals( typeof(object) ) )
			{	mifs = tp.GetMethods();
				if ( mifs != null )
				{	MethodReturn[] all = new MethodReturn[mifs.Length];
					for ( i = 0 ; i < all.Length ; i++ )
					{	if ( TypeUtil.IsMethod( mifs[i] , tp ) )
						{	all[i] = new MethodReturn();
							all[i].MethodIndex = i;
							all[i].ObjType = mifs[i].ReturnType;
							all[i].MethodName = mifs[i].Name;
							nCount++;
						}
					}
					if ( nCount > 0 )
					{	rets = new MethodReturn[nCount];
						int k = 0;
						for ( i = 0 ; i < all.Length ; i++ )
						{	if ( all[i] != null )
								rets[k++] = all[i];
						}
						MethodCount = BaseMethodCount + nCount;
					}
				}
			}
			objMethods = new clsMethod[MethodCount];
			// Set property takes a property of this same performer and a value of any kind.
			objMethods[IDM_SetProp] = new clsMethodSetProp( "Set property" , "Change the property of this object" , IDM_SetProp , 2 );
			objMethods[IDM_SetProp].setParamDesc( 0 , "Property" , "The property to change" );
			clsPropPerformerPropDesc propDesc = new clsPropPerformerPropDesc();
			propDesc.bRestrictToOwner = true;
			propDesc.nAttributes = 2;
			propDesc.bAllowInPlaceEdit = false;
			objMethods[IDM_SetProp].setParameterType( 0 , propDesc );
			objMethods[IDM_SetProp].setParamDesc( 1 , "Value" , "The value to set the property to" );
			objMethods[IDM_SetProp].setParameterType( 1 , new clsPropertyDesc() );
			// AssignActions takes an event, starting at event ID 100 with owner IDs 0, and the
			// actions to attach to it.
			objMethods[IDM_AssignActs] = new clsMethod( "AssignActions" , "Assign actions to an event." , IDM_AssignActs , 2 );
			objMethods[IDM_AssignActs].setParamDesc( 0 , "Event" , "The event to assign the actions to." );
			clsEventID eid = new clsEventID();
			clsPerformer owner = new clsPerformer();
			owner.ControlID = 0;
			owner.PageID = 0;
			eid.EventID = IDE_Base;
			eid.EventOwner = owner;
			clsPropEventDesc evDesc = new clsPropEventDesc( 0 , false , eid );
			evDesc.bWritableEvent = false;
			objMethods[IDM_AssignActs].setParameterType( 0 , evDesc );
			objMethods[IDM_AssignActs].setParamDesc( 1 , "Actions" , "The action(s) to be assigned to the event." );
			objMethods[IDM_AssignActs].setParameterType( 1 , new clsPropActionsDesc( 1 , false , null ) );
			if ( rets != null )
			{	for ( i = 0 ; i < rets.Length ; i++ )
				{	ParameterInfo[] pifs = mifs[rets[i].MethodIndex].GetParameters();
					int nParams = 0;
					if ( pifs != null )
						nParams = pifs.Length;
					rets[i].MethodID = i + BaseMethodCount;
					rets[i].ControlID = nID;
					rets[i].PageID = nParentID;
					// The description is the signature text: Add(int a, int b) returning int gives
					// "System.Int32=Add(System.Int32 a,System.Int32 b)", and a parameterless void
					// method Clear gives "void Clear()".
					string sDef = "";
					if ( rets[i].HasReturnType )
					{	sDef += rets[i].ObjType.ToString();
						sDef += "=";
					}
					else
						sDef += "void ";
					sDef += rets[i].MethodName;
					sDef += "(";
					int k;
					for ( k = 0 ; k < nParams ; k++ )
					{	if ( k > 0 )
							sDef += ",";
						sDef += pifs[k].ParameterType.ToString();
						sDef += " ";
						sDef += pifs[k].Name;
					}
					sDef += ")";
					objMethods[rets[i].MethodID] = new clsMethod( mifs[rets[i].MethodIndex].Name , sDef , rets[i].MethodID , nParams );
					// Each parameter gets the descriptor CreatePropDesc picks for its type, so
					// reference-typed parameters get child performers.
					for ( k = 0 ; k < nParams ; k++ )
						objMethods[rets[i].MethodID].DefineParameter( k , pifs[k].Name , pifs[k].Name , CreatePropDesc( k , this , pifs[k].ParameterType , false , enumChildType.Method ) );
				}
			}
			MethodReturnList mList = PropMethodReturns.ToMethodReturnList( propDescs[ ID_ActReturns].objProperty.getCoreValue() );
			mList.SetData( rets );
			propDescs[ ID_ActReturns].objProperty.setTypeAndValue( mList );
		}
		/// <summary>
		/// Runs one action against this performer. Set property writes the chosen slot through
		/// setProperty, which then pushes it into the object; AssignActions loads a task through
		/// the global loader and attaches it to the event's base event; any other ID calls a
		/// reflected method. All exceptions are reported instead of thrown.
		/// </summary>
		public void DO( clsAction objAction , object sender , EPSTDEventArgs e )
		{	try
			{	if ( status == enumPerformerStatus.Empty )
					initType();
				switch ( objAction.nMethodID )
				{	case IDM_SetProp :
					{	clsPropPerformerProp pp = objAction.methodParams[0] as clsPropPerformerProp;
						clsPerformerProp prop = objAction.methodParams[0].getValue() as clsPerformerProp;
						if ( prop != null && pp != null )
							setProperty( prop.PropertyID , prop.AdditionalID , objAction.methodParams[1].getCoreValue( prop.AdditionalID ) );
						break;
					}
					case IDM_AssignActs :
					{	clsEventID eid = objAction.methodParams[0].getCoreValue() as clsEventID;
						if ( eid != null )
						{	clsPerformerActions acts = objAction.methodParams[1].getCoreValue() as clsPerformerActions;
							if ( acts != null )
							{	IEvent ev = getEventByID( eid.EventID );
								if ( ev != null && clsAppGlobals.OnLoadEventHandler != null )
								{	clsTask task = clsAppGlobals.OnLoadEventHandler( !acts.bIsTask , acts.ActionID );
									ev.getBaseEvent().setTask( task );
								}
							}
						}
						break;
					}
					default :
					{	if ( objNet == null )
							RefreshObject( true );
						if ( objNet != null )
						{	MethodReturnList mList = PropMethodReturns.ToMethodReturnList( propDescs[ ID_ActReturns].objProperty.getCoreValue() );
							// For example method ID 5 selects list entry 3, whose MethodIndex
							// picks the MethodInfo out of tp.GetMethods().
							int n = objAction.nMethodID - BaseMethodCount;
							MethodInfo[] mifs = tp.GetMethods();
							if ( n >= 0 && n < mList.MethodCount )
							{	if ( mList[n].MethodIndex >= 0 && mList[n].MethodIndex < mifs.Length )
								{	MethodInfo mi = mifs[mList[n].MethodIndex];
									object[] vs = null;
									ParameterInfo[] pifs = mi.GetParameters();
									int nParams = 0;
									if ( pifs != null )
									{	nParams = pifs.Length;
										if ( nParams > 0 )
										{	vs = new object[nParams];
											// Unset positions hold Missing.Value; action
											// parameters beyond the method's count are ignored.
											for ( int i = 0 ; i < nParams ; i++ )
												vs[i] = Missing.Value;
											if ( objAction.methodParams != null )
											{	for ( int i = 0 ; i < nParams && i < objAction.methodParams.Length ; i++ )
													vs[i] = objAction.methodParams[i].getCoreValue();
											}
										}
									}
									// A result is stored under the method's list position and the
									// action's ID, to be read later through the action-return
									// slot.
									if ( mi.ReturnType != typeof(void) )
									{	object ret = mi.Invoke( objNet , vs );
										mList.SetReturnValue( this , ret , n , objAction.nID );
									}
									else
										mi.Invoke( objNet , vs );
								}
								else
									clsAppGlobals.NotifyException( this , new Exception( "invalid method count" ) );
							}
							else
								clsAppGlobals.NotifyException( this , new Exception( "invalid method index" ) );
						}
						break;
					}
				}
			}
			catch( Exception err )
			{	clsAppGlobals.NotifyException( this , err );
			}
		}
		public short Version
		{	get
			{	return VERSION;	}
		}
		/// <summary>
		/// Copied to children by ParentPerformer, CreatePerformer and OnDeserialize; reflected
		/// methods record it as their PageID.
		/// </summary>
		public int ParentID
		{	get
			{	return nParentID;	}
			set
			{	nParentID = value;	}
		}
		public void OnLanguageChange()
		{
		}
		/// <summary>
		/// Writes the current display name back into the Name slot and enables OnPropertyChange.
		/// </summary>
		public void setDefault()
		{	propDescs[ ID_Name ].objProperty.setProperty( InstanceName );
			bLoaded = true;
		}
		/// <summary>
		/// Finishes a deserialized performer once its parent is known. A top-level initialized
		/// performer gets an object if the XML gave none, and a control is added to its parent
		/// control with its geometry copied into slots 1 to 4. Then the return and event lists are
		/// reattached, child performers get this as parent and are finished recursively, other
		/// slots go through OnPropertyChange, and events are hooked. Errors are swallowed, and
		/// bLoaded is set true at the end in every case.
		/// </summary>
		public void OnDeserialize()
		{	try
			{	bLoaded = false;
				if ( isTopLevel && status == enumPerformerStatus.TypeInitialized )
				{	if ( objNet == null )
						objNet = Activator.CreateInstance( tp );
					status = enumPerformerStatus.HasObject;
					if ( IsControl )
					{	Control pc = null;
						if ( parent != null )
							pc = parent as Control;
						if ( pc == null )
							clsAppGlobals.NotifyException( this , new Exception( "Parent control not assigned" ) );
						else
						{	Control c = objNet as Control;
							pc.Controls.Add( c );
							propDescs[ ID_Left ].objProperty.setTypeAndValue( c.Left );
							propDescs[ ID_Top ].objProperty.setTypeAndValue( c.Top );
							propDescs[ ID_Width ].objProperty.setTypeAndValue( c.Width );
							propDescs[ ID_Height ].objProperty.setTypeAndValue( c.Height );
						}
					}
				}
				if ( status != enumPerformerStatus.Empty )
				{	MethodReturnList mList = PropMethodReturns.ToMethodReturnList( propDescs[ ID_ActReturns].objProperty.getCoreValue() );
					EventParamsList eList = PropEventParams.ToEventParamsList( propDescs[ ID_EventData].objProperty.getCoreValue() );
					mList.OnDeserialize( this );
					eList.OnDeserialize( this );
					try
					{	bool b = false;
						for ( int i = 1 ; i < PropertyCount ; i++ )
						{	if ( propDescs[i] is PropChildPerformerDesc )
							{	Performer p = PropChildPerformer.ToPerformer( propDescs[i].objProperty.getCoreValue() );
								p.ParentID = ParentID;
								p.parent = this;
								p.OnDeserialize();
							}
							else
								OnPropertyChange( i , null , ref b );
						}
					}
					catch
					{
					}
					if ( status == enumPerformerStatus.HasObject )
						setupEvents();
				}
			}
			catch( Exception )
			{
			}
			bLoaded = true;
		}
		public void setRunData( string dataName , object data )
		{
		}
		public object getRunData( string dataName )
		{	return null;
		}
		public void OnModeChange( bool bRun )
		{
		}
		/// <summary>
		/// Marks the performer as closing so event callbacks stop, then removes the overlay and the
		/// event handlers.
		/// </summary>
		public void OnClosing()
		{	bClosing = true;
			closeBK();
			clearEvents();
		}
		public void OnRebindData()
		{
		}
		public IEPUIDesigner GroupOwner
		{	get
			{	return grpOwner;	}
			set
			{	grpOwner = value;	}
		}
		public int getMethodCount()
		{	return MethodCount;
		}
		/// <summary>
		/// Returns the shared method entry after setting this performer as owner of it and of each
		/// of its parameter descriptors; null outside 0 to MethodCount - 1.
		/// </summary>
		public clsMethod getMethod( int index )
		{	if ( index >= 0 && index < MethodCount )
			{	objMethods[index].owner = this;
				for ( int i = 0 ; i < objMethods[index].ParamCount ; i++ )
					objMethods[index].getParameterType( i ).SetOwner( this );
				return objMethods[index];
			}
			return null;
		}
		/// <summary>
		/// Always answers Retry without changing the action.
		/// </summary>
		public DialogResult SetActionParameters( clsMethod Method , clsAction objAct )
		{	return DialogResult.Retry;
		}
		public void OnSetMethodParameter( clsMethod Method )
		{
		}
		//*********properties
		private void initProperties()
		{	bool bControl = IsControl;
			PropertyInfo[] props = null;
			FieldInfo[] fields = null;
			nPropCount = 0;
			nFieldCount = 0;
			int i;
			if ( !tp.Equals( typeof(object) ) )
			{	props = tp.GetProperties();
				fields = tp.GetFields();
				if ( props != null )
					nPropCount = props.Length;
				if ( fields != null )
				{	for ( i = 0 ; i < fields.Length ; i++ )
					{	if ( fields[i].IsPublic )
							nFieldCount++;
					}
				}
				if ( bControl )
				{	ID_EventData = 7;
					ID_ActReturns = 8;
					BasePropertyCount = 9;
				}
			}
			PropertyCount = nPropCount + nFieldCount + BasePropertyCount;
			PROPNames = new string[PropertyCount];
			PROPDescs = new string[PropertyCount];
			propDescs = new clsPropertyDesc[PropertyCount];
			if ( bControl )
			{	PROPNames[ ID_Left ] = "Left";
				PROPDescs[ ID_Left ] = "Left side position";
				PROPNames[ ID_Top ] = "Top";
				PROPDescs[ ID_Top ] = "Top side position";
				PROPNames[ ID_Width ] = "Width";
				PROPDescs[ ID_Width ] = "Width";
				PROPNames[ ID_Height ] = "Height";
				PROPDescs[ ID_Height ] = "Height";
				PROPNames[ ID_Visible ] = "Visible";
				PROPDescs[ ID_Visible ] = "Determines whether it is visible or hidden";
				PROPNames[ ID_Enabled ] = "Enabled";
				PROPDescs[ ID_Enabled ] = "Indicates whether it is enabled.";
				propDescs[ ID_Left ] = new clsPropertyDesc( ID_Left , true , 0 );
				propDescs[ ID_Top ] = new clsPropertyDesc( ID_Top , true , 0 );
				propDescs[ ID_Width ] = new clsPropertyDesc( ID_Width , true , 100 );
				propDescs[ ID_Height ] = new clsPropertyDesc( ID_Height , true , 100 );
				propDescs[ ID_Visible ] = new clsPropBoolDesc( ID_Visible , true , true );
				propDescs[ ID_Enabled ] = new clsPropBoolDesc( ID_Enabled , true , true );
			}
			PROPNames[ ID_Name ] = "Name";
			PROPDescs[ ID_Name ] = "The performer name";
			PROPNames[ ID_EventData ] = "EventParameters";
			PROPDescs[ ID_EventData ] = "This property holds all the event parameters. The values of the event parameters are valid only when the related events occur.";
			PROPNames[ ID_ActReturns ] = "ActionReturns";
			PROPDescs[ ID_ActReturns ] = "This property holds all the return values of actions. The values are valid only after the related actions are executed successfully.";
			propDescs[ ID_Name ] = new clsPropertyDesc( ID_Name , false , "" );
			propDescs[ ID_Name ].bRuntimeReadOnly = true;
			propDescs[ ID_Name ].nAttributes = 1;
			// A fixed name or a read-only performer locks the Name slot at design time, storing
			// the fixed name even when it is empty.
			if ( sFixedName.Length > 0 || bReadOnly )
			{	propDescs[ ID_Name ].objProperty.setProperty( sFixedName );
				propDescs[ ID_Name ].bReadOnly = true;
			}
			propDescs[ ID_EventData ] = new PropEventParamsDesc( ID_EventData , false , tp );
			propDescs[ ID_EventData ].bReadOnly = true;
			propDescs[ ID_ActReturns ] = new PropMethodReturnsDesc( ID_ActReturns , false , tp );
			propDescs[ ID_ActReturns ].bReadOnly = true;
			propDescs[ ID_ActReturns ].bRuntimeReadOnly = true;
			int n;
			bool bRd;
			for ( i = 0 ; i < nPropCount ; i++ )
			{	n = i + BasePropertyCount;
				PROPNames[n] = props[i].Name;
				PROPDescs[n] = props[i].PropertyType.ToString();
				// A property is read-only when it has no setter, the performer is read-only, it is
				// typed EPForm, or its name is one of the listed container and host properties.
				bRd = !props[i].CanWrite || bReadOnly || PROPNames[n] == "Parent" || PROPNames[n] == "OcxState" || PROPNames[n] == "ContainingControl" || props[i].PropertyType.Equals( typeof(EPForm) );
				propDescs[n] = CreatePropDesc( n , this , props[i].PropertyType , bRd , enumChildType.Property );
				propDescs[n].PropInfoIndex = i;
				propDescs[n].bReadOnly = bRd;
				propDescs[n].bRuntimeReadOnly = bRd;
			}
			if ( fields != null )
			{	int k = 0;
				for ( i = 0 ; i < fields.Length ; i++ )
				{	if ( fields[i].IsPublic )
					{	n = k + BasePropertyCount + nPropCount;
						PROPNames[n] = fields[i].Name;
						PROPDescs[n] = fields[i].FieldType.ToString();
						bRd = bReadOnly || fields[i].IsInitOnly || fields[i].IsLiteral || fields[i].FieldType.Equals( typeof(EPForm) );
						propDescs[n] = CreatePropDesc( n , this , fields[i].FieldType , bRd , enumChildType.Property );
						propDescs[n].PropInfoIndex = i;
						propDescs[n].bReadOnly = bRd;
						propDescs[n].bRuntimeReadOnly = bRd;
						k++;
					}
				}
			}
			clsProperty.AssignOwner( this );
		}
		/// <summary>
		/// Returns the descriptor of slot index after refreshing it from the live object. Controls
		/// copy position and size into slots 1 to 4; at design time Visible and Enabled are forced
		/// true on the control instead of being read. Outside run mode the action-return slot is
		/// rebuilt from the actions defined for each reflected method ID; other slots are re-read
		/// through setChildData. Refresh errors are swallowed, and an out-of-range index gives
		/// null.
		/// </summary>
		public clsPropertyDesc this[int index]
		{	get
			{	if ( status == enumPerformerStatus.Empty && !bClosing )
					initType();
				clsPropertyDesc p = null;
				if ( index >= 0 && index < propDescs.Length )
				{	RefreshObject( true );
					p = propDescs[index];
					try
					{	if ( IsControl && objNet != null )
						{	Control c = objNet as Control;
							switch ( index )
							{	case ID_Left :
									p.objProperty.setProperty( c.Location.X );
									break;
								case ID_Top :
									p.objProperty.setProperty( c.Location.Y );
									break;
								case ID_Width :
									p.objProperty.setProperty( c.Size.Width );
									break;
								case ID_Height :
									p.objProperty.setProperty( c.Size.Height );
									break;
								case ID_Visible :
									if ( clsAppGlobals.RunMode )
										p.objProperty.setProperty( c.Visible );
									else
										c.Visible = true;
									break;
								case ID_Enabled :
									if ( clsAppGlobals.RunMode )
										p.objProperty.setProperty( c.Enabled );
									else
										c.Enabled = true;
									break;
							}
						}
						if ( index == ID_ActReturns )
						{	if ( !clsAppGlobals.RunMode && clsAppGlobals.GetActions != null )
							{	MethodReturnList mList = PropMethodReturns.ToMethodReturnList( propDescs[ ID_ActReturns].objProperty.getCoreValue() );
								for ( int i = BaseMethodCount ; i < MethodCount ; i++ )
								{	clsAction[] acts = clsAppGlobals.GetActions( ParentID , nID , i );
									mList.CreateReturns( i - BaseMethodCount , acts );
								}
							}
						}
						else
							setChildData( index );
					}
					catch
					{
					}
				}
				return p;
			}
		}
		/// <summary>
		/// Pushes the value stored in slot index into the live object. Nothing happens for a
		/// read-only performer, outside run mode, before loading ends, or for a run-time read-only
		/// slot. Control base slots set geometry, visibility and enablement; reflected slots
		/// convert the value with Convert and assign it, skipping it when conversion fails, a field
		/// is init-only, or the setter throws. A Performer value is unwrapped to its object first.
		/// </summary>
		public void OnPropertyChange( int index , object rawData , ref bool bReload )
		{	if ( bReadOnly )
				return;
			if ( !clsAppGlobals.RunMode || !bLoaded )
				return;
			if ( status == enumPerformerStatus.Empty )
				initType();
			if ( index >= 0 && index < PropertyCount )
			{	try
				{	if ( propDescs[index].bRuntimeReadOnly && clsAppGlobals.RunMode )
						return;
					if ( objNet == null && clsAppGlobals.RunMode )
						RefreshObject( true );
					if ( objNet != null )
					{	object v = propDescs[index].objProperty.getCoreValue();
						if ( v != null )
						{	if ( IsControl )
							{	Control c = objNet as Control;
								if ( c != null )
								{	switch ( index )
									{	case ID_Left :
											c.Left = clsProperty.ToInt( v );
											if ( !clsAppGlobals.RunMode && designer != null && !designer.IsDisposed )
												designer.Left = c.Left;
											break;
										case ID_Top :
											c.Top = clsProperty.ToInt( v );
											if ( !clsAppGlobals.RunMode && designer != null && !designer.IsDisposed )
												designer.Top = c.Top;
											break;
										case ID_Width :
											c.Width = clsProperty.ToInt( v );
											if ( !clsAppGlobals.RunMode && designer != null && !designer.IsDisposed )
												designer.Width = c.Width;
											break;
										case ID_Height :
											c.Height = clsProperty.ToInt( v );
											if ( !clsAppGlobals.RunMode && designer != null && !designer.IsDisposed )
												designer.Height = c.Height;
											break;
										case ID_Visible :
											if ( clsAppGlobals.RunMode )
												c.Visible = clsProperty.ToBool( v );
											else
												c.Visible = true;
											break;
										case ID_Enabled :
											if ( clsAppGlobals.RunMode )
												c.Enabled = clsProperty.ToBool( v );
											else
												c.Enabled = true;
											break;
									}
								}
							}
							if ( index >= BasePropertyCount )
							{	bool bOK = true;
								if ( tp.IsSubclassOf( typeof(AxHost) ) )
								{	AxHost a = objNet as AxHost;
									if ( a.GetOcx() == null )
										bOK = false;
								}
								if ( bOK )
								{	object v1 = v;
									if ( v is Performer )
										v1 = ((Performer)v).GetObject();
									int i = index - BasePropertyCount;
									if ( i < nPropCount )
									{	PropertyInfo prop = tp.GetProperties()[propDescs[index].PropInfoIndex];
										if ( prop.CanWrite )
										{	bool bConverted = false;
											object v2 = Convert( v1 , prop.PropertyType , out bConverted );
											if ( bConverted )
											{	try
												{	prop.SetValue( objNet , v2 , null );
												}
												catch
												{
												}
											}
										}
									}
									else
									{	FieldInfo f = tp.GetFields()[propDescs[index].PropInfoIndex];
										if ( !f.IsInitOnly )
										{	bool bConverted = false;
											object v2 = Convert( v1 , f.FieldType , out bConverted );
											if ( bConverted )
												f.SetValue( objNet , v2 );
										}
									}
								}
							}
						}
					}
					Changed = true;
				}
				catch( Exception e1 )
				{	clsAppGlobals.NotifyException( this , e1 );
				}
			}
		}
		public int Count
		{	get
			{	return PropertyCount;	}
		}
		public string GetPropertyName( int index )
		{	if ( index >= 0 && index < PROPNames.Length )
				return PROPNames[index];
			return "";
		}
		public string GetPropertyDesc( int index )
		{	if ( index >= 0 && index < PROPDescs.Length )
				return PROPDescs[index];
			return "";
		}
		public clsPropertyDesc GetDescObject( int index )
		{	if ( propDescs != null && index >= 0 && index < propDescs.Length )
				return propDescs[index];
			return null;
		}
		/// <summary>
		/// Changes are recorded only at design time; setting it in run mode has no effect.
		/// </summary>
		public bool Changed
		{	get
			{	return bDirty;	}
			set
			{	if ( !clsAppGlobals.RunMode )
					bDirty = value;
			}
		}
		/// <summary>
		/// Stores a value in slot index, under key when the property holds several values, and
		/// pushes it into the object only when the store accepted it.
		/// </summary>
		public void setProperty( int index , object key , object oValue )
		{	if ( index >= 0 && index < propDescs.Length )
			{	bool bSet;
				if ( propDescs[index].objProperty.IsMultipleValued() )
					bSet = propDescs[index].objProperty.setProperty( key , oValue );
				else
					bSet = propDescs[index].objProperty.setProperty( oValue );
				if ( bSet )
				{	bool b = false;
					OnPropertyChange( index , oValue , ref b );
				}
			}
		}
		/// <summary>
		/// Reads through the indexer, so the slot is refreshed from the live object before its
		/// value is returned.
		/// </summary>
		public object getProperty( int index , object key )
		{	clsPropertyDesc p = this[ index ];
			if ( p != null )
			{	if ( p.objProperty.IsMultipleValued() )
					return p.objProperty.getCoreValue( key );
				return p.objProperty.getCoreValue();
			}
			return null;
		}
		/// <summary>
		/// Path of the assembly defining the attached object's type, or an empty string when there
		/// is no object or the assembly is in the global assembly cache.
		/// </summary>
		public string DistributionFiles()
		{	string s = "";
			if ( objNet != null )
			{	Type t = objNet.GetType();
				if ( !t.Assembly.GlobalAssemblyCache )
					s = t.Assembly.Location;
			}
			return s;
		}
		// implementing IChildPerformer
		public IPerformer ParentPerformer
		{	get
			{	return parent;	}
			// Also copies the parent's ParentID unless it is 0 or -1.
			set
			{	parent = value;
				if ( parent != null && parent.ParentID != 0 && parent.ParentID != -1 )
					ParentID = parent.ParentID;
			}
		}
		// implementing IPerformerParent
		public IPerformer Items( int Index , enumChildCreation create )
		{	return null;
		}
		public int ItemCount
		{	get
			{	return 0;	}
		}
		/// <summary>
		/// Copies identity, index, read-only flag, type and current icon; the PropertyIndex object
		/// is shared, not copied. The rest of an initialized performer's state is copied by
		/// clsAppGlobals.ClonePerformer.
		/// </summary>
		public object Clone()
		{	Performer p = new Performer();
			p.ID = ID;
			p.ParentID = ParentID;
			p.PropertyIndex = PropertyIndex;
			p.ReadOnly = ReadOnly;
			p.SetType( tp , ImageIcon );
			p.ParentPerformer = ParentPerformer;
			if ( status != enumPerformerStatus.Empty )
				clsAppGlobals.ClonePerformer( this , p );
			return p;
		}
		/// <summary>
		/// Saves the performer as named values that the constructor below reads back. Event flags
		/// go under gev0, gev1 and so on after their count. The object as an XML string, plus the
		/// action-return and event-data properties, are written only for an initialized performer
		/// with a nonzero ID; GetObject may create the object first in run mode.
		/// </summary>
		public void GetObjectData( SerializationInfo info , StreamingContext context )
		{	info.AddValue( "ver" , VERSION );
			info.AddValue( "objType" , tp , typeof(Type) );
			info.AddValue( "id" , nID );
			info.AddValue( "topLevel" , isTopLevel );
			if ( propIndex == null )
				info.AddValue( "propH" , false );
			else
			{	info.AddValue( "propH" , true );
				info.AddValue( "prop" , propIndex , typeof(ChildIndex) );
			}
			info.AddValue( "rd" , bReadOnly );
			info.AddValue( "status" , (int)status );
			info.AddValue( "fixName" , sFixedName );
			if ( instImg == null )
				info.AddValue( "hasIcon" , false );
			else
			{	info.AddValue( "hasIcon" , true );
				info.AddValue( "Icon" , instImg , typeof(Image) );
			}
			if ( goodEvents == null )
				info.AddValue( "eventCount" , 0 );
			else
			{	info.AddValue( "eventCount" , goodEvents.Length );
				for ( int i = 0 ; i < goodEvents.Length ; i++ )
					info.AddValue( "gev" + i.ToString() , goodEvents[i] );
			}
			if ( status != enumPerformerStatus.Empty && nID != 0 )
			{	ObjectXMLSerializer xs = new ObjectXMLSerializer();
				string sXml = xs.WriteXMLString( GetObject() );
				info.AddValue( "objXML" , sXml );
				info.AddValue( "ActReturns" , propDescs[ ID_ActReturns].objProperty , typeof(clsProperty) );
				info.AddValue( "EventData" , propDescs[ ID_EventData].objProperty , typeof(clsProperty) );
			}
		}
		/// <summary>
		/// Rebuilds a saved performer. bLoading stays true throughout, so CreatePropDesc leaves
		/// child slots empty. When the saved status was not Empty, initType builds fresh lists and,
		/// for a nonzero ID, the object is read back from XML and the saved returns and event data
		/// are merged in. The saved status is not restored; status comes from initType. Parent
		/// links and event hooks are completed later by OnDeserialize.
		/// </summary>
		protected Performer( SerializationInfo info , StreamingContext context )
		{	bLoading = true;
			info.GetInt16( "ver" );
			tp = (Type)info.GetValue( "objType" , typeof(Type) );
			nID = info.GetInt32( "id" );
			isTopLevel = info.GetBoolean( "topLevel" );
			if ( info.GetBoolean( "propH" ) )
				propIndex = (ChildIndex)info.GetValue( "prop" , typeof(ChildIndex) );
			bReadOnly = info.GetBoolean( "rd" );
			enumPerformerStatus st = (enumPerformerStatus)info.GetInt32( "status" );
			sFixedName = info.GetString( "fixName" );
			if ( info.GetBoolean( "hasIcon" ) )
				instImg = (Image)info.GetValue( "Icon" , typeof(Image) );
			int n = info.GetInt32( "eventCount" );
			goodEvents = new bool[n];
			for ( int i = 0 ; i < goodEvents.Length ; i++ )
				goodEvents[i] = info.GetBoolean( "gev" + i.ToString() );
			TYPENAME = tp.ToString();
			if ( st != enumPerformerStatus.Empty )
			{	initType();
				MethodReturnList mList = PropMethodReturns.ToMethodReturnList( propDescs[ ID_ActReturns].objProperty.getCoreValue() );
				EventParamsList eList = PropEventParams.ToEventParamsList( propDescs[ ID_EventData].objProperty.getCoreValue() );
				// Child-performer slots lose their read-only flag here, before the saved data is
				// merged.
				if ( nID != 0 )
				{	for ( int i = 0 ; i < propDescs.Length ; i++ )
					{	if ( propDescs[i] is PropChildPerformerDesc && propDescs[i].bReadOnly )
							propDescs[i].bReadOnly = false;
					}
					System.Collections.ArrayList errors = new System.Collections.ArrayList();
					string sXml = info.GetString( "objXML" );
					ObjectXMLSerializer xs = new ObjectXMLSerializer();
					objNet = xs.ReadXML( sXml , errors );
					clsProperty actReturns = (clsProperty)info.GetValue( "ActReturns" , typeof(clsProperty) );
					clsProperty eventData = (clsProperty)info.GetValue( "EventData" , typeof(clsProperty) );
					MethodReturnList mList2 = PropMethodReturns.ToMethodReturnList( actReturns.getCoreValue() );
					mList.Merge( mList2 );
					EventParamsList eList2 = PropEventParams.ToEventParamsList( eventData.getCoreValue() );
					eList.Merge( eList2 );
					clsProperty.AssignOwner( this );
				}
			}
			bLoading = false;
		}
		// implementing INoHelp
		public bool GenerateHelp
		{	get
			{	return false;	}
		}
		// implementing IEPDesign
		public Control desiner
		{	get
			{	return designer;	}
		}
		/// <summary>
		/// After the control moves to another container, watches Move on each ancestor of its new
		/// parent chain, moves the overlay into the control's parent and realigns it.
		/// </summary>
		public void OnChangeContainer()
		{	if ( designer != null )
			{	Control c = objNet as Control;
				if ( c != null )
				{	for ( Control cp = c.Parent ; cp != null ; cp = cp.Parent )
						cp.Move +=new EventHandler( ctrl_Move);
					designer.Parent = c.Parent;
					OnMoveSize();
				}
			}
		}
		/// <summary>
		/// Places the overlay on the control's screen rectangle. The control's bounds are in its
		/// parent's client coordinates: with the parent's client origin at screen point (200, 150),
		/// a control at (10, 20) sized 80 by 30 gives overlay bounds (210, 170, 80, 30).
		/// </summary>
		public void OnMoveSize()
		{	if ( designer != null )
			{	Control c = objNet as Control;
				if ( c != null )
				{	Control cp = c.Parent;
					if ( cp != null )
					{	Rectangle rc = cp.RectangleToScreen( new Rectangle( c.Left , c.Top , c.Width , c.Height ) );
						designer.SetBounds( rc.X , rc.Y , rc.Width , rc.Height );
					}
				}
			}
		}
		/// <summary>
		/// Shows or hides the overlay along with its host, unless the overlay is disposed.
		/// </summary>
		public void OnHostVisibleChange( bool bVisible )
		{	if ( designer != null && !designer.IsDisposed )
				designer.Visible = bVisible;
		}
		/// <summary>
		/// Bound to Move of each ancestor container so the overlay follows the control.
		/// </summary>
		private void ctrl_Move( object sender , EventArgs e )
		{	OnMoveSize();
		}
	}
}
