using System;
using System.Xml.Serialization; 
using System.Collections;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using EPControl;

namespace Performer
{
	//used to store the return value for a method that has a void type as return value
	public enum enumVoid { VOID };

	/// <summary>
	/// Stored as numbers, so keep the explicit values stable when adding or reordering members.
	/// </summary>
	public enum enumChildType { Property = 0, Method = 1, Event = 2, Action = 3, Control = 4 };

	public enum enumPerformerStatus { Empty = 0, TypeInitialized = 1, HasObject = 2 };

	public delegate void CommonEventHandlerDlgt( Type EventType, object[] args );

	/// <summary>
	/// Saved through GetObjectData and the protected constructor, so the field names written there
	/// are the storage format.
	/// </summary>
	[Serializable]
	public class MethodReturn : ISerializable, ICloneable, IPropertyIndexer
	{
		//the index in the groups method array
		protected int nMethodIndex=-1;
		//the return value type
		protected Type tp=typeof(void);
		//used to store the return values for one method object called by actions
		//for future enhancement, one method in one page can be called multiple times
		//by different actions, each of these actions can have a different return value
		protected ActionReturn[] retValues=null;
		//the method name
		public string MethodName="";
		public int PageID=-1;		
		public int ControlID=-1;	
		public int MethodID=-1; 
		
		public MethodReturn()
		{
		}

		/// <summary>
		/// Only the return values are taken, and the array is shared with mr rather than copied, so
		/// later changes to one show in the other.
		/// </summary>
		public void Merge( MethodReturn mr )
		{
			//only update the return values and leave others untouched
			retValues = mr.retValues;
		}
		public void OnDeserialize(Performer parent) 
		{	
			// PageID is never written by GetObjectData, so after loading it comes from the parent
			// and stays -1 until this runs.
			PageID = parent.ParentID;
  
			// ActionReturn items only get their owner and parent here; other return types are left
			// as loaded.
			if ( Performer.IsPerformerType(tp) && retValues != null ) {
				//it is a performer type deserialized in standard way
				//retValues are created by .NET's standard deserialization
				for (int i = 0; i < retValues.Length; i++) {
					retValues[i].SetValueOwner(this);
					retValues[i].OnDeserialize(parent); 
				}
			}

		}

		/// <summary>
		/// Set a return value from an action on a method
		/// </summary>
		public void SetReturnValue( Performer parent, object v, int actID ) 
		{
			// Array lengths always match ActionCount, so when retValues is null the loop is
			// skipped and a new one-element array is built.
			int nCount = ActionCount;
			for ( int i = 0;i< nCount; i++ )
			{
				//see if the return value set for the same action
				//if exists overwrite the return value
				if ( retValues[i].ActionID == actID ) {   
					// The second argument is the slot position, so an existing action keeps the
					// index it was first given.
					retValues[i].SetData(parent,i, tp, v);
					return;
				}
			}

			//if no such return value object found in the return value array
			//create a new return value object
			ActionReturn[] returns = new ActionReturn[nCount + 1];
			for (int i = 0;i< nCount; i++ ) 
				returns[i] = retValues[i];

			retValues = returns ;
			retValues[nCount] = new ActionReturn();
			retValues[nCount].ActionID = actID ;
			retValues[nCount].SetData(parent,nCount, tp, v);
			// Entries created here get an owner straight away; loaded ones only get it in
			// OnDeserialize.
			retValues[nCount].SetValueOwner(this);
		}
		public int MethodIndex 
		{
			get {return nMethodIndex;}
			set{nMethodIndex = value;}
		}
		[Browsable(false)]
		public virtual Type ObjType
		{
			get { return tp;}
			set {
				// A null type is stored as void, so tp is never null and HasReturnType can call
				// Equals without a check.
				if (value == null)
					tp=typeof(void);
				else
					tp = value;
			}
		}
		[Browsable(false)]
		public bool HasReturnType
		{
			get { return !tp.Equals(typeof(void)); }
		}
		[Browsable(false)]
		public int ActionCount
		{
			get {
				if ( retValues == null )
					return 0;
				return retValues.Length;
			}
			
		}
		public ActionReturn GetReturnValue( int i )
		{
			// Out-of-range indexes return null instead of throwing.
			if ( i >= 0 && i < ActionCount  ) 
				return retValues[i]; 

			return null;
		}

		public object GetValue( int actID)
		{
			int nCount = ActionCount;
			for ( int i = 0; i < nCount; i ++ ) 
			{
				// ActionIDs are matched in array order, so if an ID appears twice the first entry
				// wins.
				if ( retValues[i].ActionID == actID ) 
					return retValues[i].Data;
			}	
			return null;
		}
		/// <summary>
		/// A null input leaves the current values in place; it does not clear them.
		/// </summary>
		public void CloneData( ActionReturn[] rets )
		{
			if ( rets != null ) 
			{
				retValues = new ActionReturn[rets.Length];
				for (int i = 0;i< rets.Length; i++ ) 
				{
					retValues[i] = (ActionReturn) rets[i].Clone();
				}
			}
		}
		/// <summary>
		/// Rebuilds the array to match acts one to one and in the same order. Saved values are kept
		/// by ActionID, and values for actions that are gone are dropped.
		/// </summary>
		public void CreateReturns( clsAction[] acts )
		{
			// A null list clears every saved value.
			if ( acts == null ) {
				retValues = null;
				return ;
			}

			ActionReturn[] rets = new ActionReturn[acts.Length];
			for (int i = 0; i < acts.Length; i ++ )
			{
				bool bFound=false;
				if ( retValues != null ) {
					for ( int n=0; n<retValues.Length; n++ )
					{
						if ( retValues[n].ActionID == acts[i].nID ) 
						{
							//copy return value data from saved array
							rets[i] = retValues[n];
							// Names are refreshed from the current action because an action may
							// have been renamed since its value was saved.
							rets[i].ActionName = acts[i].sName;
							bFound = true;
							break;
						}
					}
				}
				if ( ! bFound ) {
					//create a new return value
					rets[i] = new ActionReturn();
					rets[i].ActionID = acts[i].nID;
					rets[i].ActionName = acts[i].sName;
					rets[i].SetValueOwner(this);
				}
			}//for

			retValues = rets;
		}

		//draw the tostring
		public override string ToString()
		{
			return MethodName;
		}

		//for serialization
		public void GetObjectData( SerializationInfo info, StreamingContext context ) 
		{

			// Entries are stored as "i0".."i{n-1}" after the count "n"; the constructor below
			// reads them back with the same keys.
			int nCount = ActionCount;
			info.AddValue( "id",MethodID);
			info.AddValue( "idx",nMethodIndex);
			info.AddValue( "tp",tp,typeof( Type) );
			info.AddValue( "name", MethodName);
			info.AddValue( "n",nCount);
			for (int i = 0; i < nCount ; i ++ ) 
			{
				info.AddValue( "i"+i.ToString(), retValues[i],typeof(ActionReturn));
			}

		}
		protected MethodReturn(SerializationInfo info,StreamingContext context) 
		{
			MethodID = info.GetInt32("id");
			nMethodIndex = info.GetInt32("idx"); 
			tp = (Type) info.GetValue( "tp" , typeof(Type) );
			MethodName =  info.GetString("name"); 
			int n =info.GetInt32( "n" );
			// With a count of 0 retValues stays null rather than becoming an empty array.
			if ( n > 0 ) 
			{
				retValues = new ActionReturn[n];
				for (int i = 0; i < n ; i ++ ) 
				{
					retValues[i] = (ActionReturn) info.GetValue( "i"+i.ToString(),typeof( ActionReturn) );
				}	
			}

		}
		public object Clone()
		{
			MethodReturn mr2 = new MethodReturn();
			mr2.MethodIndex = nMethodIndex;
			mr2.ObjType = tp;
			mr2.MethodName = MethodName;
			mr2.PageID = PageID;
			mr2.ControlID = ControlID;
			mr2.MethodID = MethodID;
			// Return values are cloned one by one, so the copy does not share ActionReturn objects
			// with this instance.
			mr2.CloneData(retValues);
			return mr2;
			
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
				if (retValues != null) 
				{
					for (int i = 0;i<retValues.Length;i++ )
						h.Add(retValues[i].ActionID, retValues[i]);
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
			if (clsAppGlobals.GetActions != null) 
			{
				// The action list is looked up by page, control and method ID, so PageID must
				// already be set (see OnDeserialize).
				clsAction [] acts = clsAppGlobals.GetActions( this.PageID,this.ControlID, this.MethodID );				
				CreateReturns(acts);
			}
		}

		[Browsable( false )]
		public int IconType 
		{
			get
			{
				return 18;
			}
		}

		[Browsable( false )]
		public clsPropertyDesc CreateValueDescObject(object AdditionalID)
		{
			return new clsPropertyDesc();
		}

		#endregion
	}
}
