// Stand-in for the host framework that loads the Performer plug-in: methods, actions, tasks and
// the events that run them. Not the host itself: just enough for the plug-in's code to run.
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace EPControl
{
	public class clsMethod
	{
		public string Name;
		public string Description;
		public int ID;
		public IPerformer owner = null;
		protected string[] paramNames;
		protected string[] paramDescs;
		protected clsPropertyDesc[] paramTypes;

		public clsMethod( string name , string desc , int id , int nParams )
		{	Name = name;
			Description = desc;
			ID = id;
			paramNames = new string[nParams];
			paramDescs = new string[nParams];
			paramTypes = new clsPropertyDesc[nParams];
		}
		public int ParamCount
		{	get
			{	return paramTypes.Length;	}
		}
		public void setParamDesc( int i , string name , string desc )
		{	paramNames[i] = name;
			paramDescs[i] = desc;
		}
		public void setParameterType( int i , clsPropertyDesc p )
		{	paramTypes[i] = p;
		}
		public void DefineParameter( int i , string name , string desc , clsPropertyDesc p )
		{	setParamDesc( i , name , desc );
			setParameterType( i , p );
		}
		public clsPropertyDesc getParameterType( int i )
		{	return paramTypes[i];
		}
	}
	public class clsMethodSetProp : clsMethod
	{
		public clsMethodSetProp( string name , string desc , int id , int nParams ) : base( name , desc , id , nParams )
		{
		}
	}
	/// <summary>
	/// One action: a method of the performer PerformerID on page PageID, with its parameter values.
	/// </summary>
	public class clsAction
	{
		public int nID;
		public string sName = "";
		public int nMethodID;
		public clsProperty[] methodParams = null;
		public int PageID;
		public int PerformerID;
	}
	/// <summary>
	/// Actions run one after another, each through its performer's DO.
	/// </summary>
	public class clsTask
	{
		public clsAction[] Actions = new clsAction[0];

		public void Run( object sender , EPSTDEventArgs e )
		{	for ( int i = 0 ; i < Actions.Length ; i++ )
			{	IPerformer p = clsAppGlobals.RequestFindPerformer( Actions[i].PageID , Actions[i].PerformerID , true , false );
				if ( p == null )
					clsAppGlobals.NotifyException( this , new Exception( "Performer not found for action " + Actions[i].sName ) );
				else
					p.DO( Actions[i] , sender , e );
			}
		}
	}
	public class EPSTDEventArgs : EventArgs
	{
		public EventArgs BaseArgs;
		public EPSTDEventArgs( EventArgs e )
		{	BaseArgs = e;
		}
	}
	public delegate void EPEventHandler( object sender , EPSTDEventArgs e );

	/// <summary>
	/// An event of the host: runs its task when fired and tells whoever listens to Fired.
	/// </summary>
	public class clsEPEvent : IEvent
	{
		protected clsTask task = null;
		public event EPEventHandler Fired;

		/// <summary>
		/// id is the host's number for the event; the stand-in keeps none.
		/// </summary>
		public clsEPEvent( int id )
		{
		}
		public void setTask( clsTask t )
		{	task = t;
		}
		public bool hasHandler()
		{	return task != null;
		}
		public clsEPEvent getBaseEvent()
		{	return this;
		}
		public void epHandler( object sender , EPSTDEventArgs e )
		{	if ( Fired != null )
				Fired( sender , e );
			if ( task != null )
				task.Run( sender , e );
		}
	}
	public class clsEPMouseEvent : clsEPEvent
	{
		public clsEPMouseEvent( int id ) : base( id )
		{
		}
		public void epMouseHandler( object sender , MouseEventArgs e )
		{	epHandler( sender , new EPSTDEventArgs( e ) );
		}
	}
	public class clsEPKeyEvent : clsEPEvent
	{
		public clsEPKeyEvent( int id ) : base( id )
		{
		}
		public void epKeyHandler( object sender , KeyEventArgs e )
		{	epHandler( sender , new EPSTDEventArgs( e ) );
		}
	}
	[Serializable]
	public class clsPerformer
	{
		public int ControlID;
		public int PageID;
	}
	[Serializable]
	public class clsEventID
	{
		public int EventID;
		public clsPerformer EventOwner;
	}
	[Serializable]
	public class clsPerformerActions
	{
		public bool bIsTask;
		public int ActionID;
	}
	/// <summary>
	/// Names one property of one performer; AdditionalID is the key of a multiple-valued one.
	/// </summary>
	[Serializable]
	public class clsPerformerProp
	{
		public int PageID;
		public int PerformerID;
		public int PropertyID;
		public object AdditionalID = null;
	}
	[Serializable]
	public class clsPropPerformerProp : clsProperty
	{
		public clsPropPerformerProp()
		{	oValue = new clsPerformerProp();
		}
	}
	public class clsPropPerformerPropDesc : clsPropertyDesc
	{
		public bool bRestrictToOwner = false;
		public bool bAllowInPlaceEdit = true;

		protected override void clsInit()
		{	objProperty = new clsPropPerformerProp();
		}
		public override bool useSelectionDialog()
		{	return true;
		}
		/// <summary>
		/// Lists the properties of the performers on the registered pages (only the owner's where
		/// restricted) and hands back the one picked as a clsPerformerProp.
		/// </summary>
		public override bool showSelectionDialog( Form frmOwner , ref object retValue )
		{	ArrayList props = new ArrayList();
			Form frm = new Form();
			frm.Text = "Choose a property";
			ListBox lst = new ListBox();
			lst.SetBounds( 8 , 8 , 280 , 200 );
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds( 128 , 216 , 75 , 23 );
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds( 213 , 216 , 75 , 23 );
			frm.Controls.AddRange( new Control[] { lst , ok , cancel } );
			frm.ClientSize = new System.Drawing.Size( 296 , 248 );
			frm.AcceptButton = ok;
			frm.CancelButton = cancel;
			foreach ( EPForm page in clsAppGlobals.Pages.Values )
			{	for ( int i = 0 ; page.Children != null && i < page.Children.Length ; i++ )
				{	IProperties p = page.Children[i] as IProperties;
					if ( p == null || ( bRestrictToOwner && page.Children[i] != owner ) )
						continue;
					for ( int k = 0 ; k < p.Count ; k++ )
					{	clsPerformerProp pp = new clsPerformerProp();
						pp.PageID = page.ID;
						pp.PerformerID = page.Children[i].ID;
						pp.PropertyID = k;
						props.Add( pp );
						lst.Items.Add( page.Children[i].InstanceName + "." + page.Children[i].GetPropertyName( k ) );
					}
				}
			}
			if ( clsAppGlobals.ShowModule( frm , frmOwner ) != DialogResult.OK || lst.SelectedIndex < 0 )
				return false;
			retValue = props[lst.SelectedIndex];
			objProperty.setProperty( retValue );
			return true;
		}
	}
}
