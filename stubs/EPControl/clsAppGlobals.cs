// Stand-in for the host framework that loads the Performer plug-in: the host's globals, with a
// plain registry of pages, actions and tasks that a host program fills in. Not the host itself.
using System;
using System.Collections;
using System.Windows.Forms;

namespace EPControl
{
	public delegate clsAction[] fnGetActions( int pageID , int controlID , int methodID );
	public delegate clsTask fnLoadEventHandler( bool bAction , int id );

	public class clsAppGlobals
	{
		public static bool RunMode = false;
		/// <summary>
		/// Registered pages by page ID, actions by action ID and tasks by task ID.
		/// </summary>
		public static Hashtable Pages = new Hashtable();
		public static Hashtable Actions = new Hashtable();
		public static Hashtable Tasks = new Hashtable();
		public static fnGetActions GetActions = new fnGetActions( findActions );
		public static fnLoadEventHandler OnLoadEventHandler = new fnLoadEventHandler( loadTask );
		public static clsUIText objUIText = new clsUIText();

		/// <summary>
		/// The registered actions on one method of one performer, by action ID.
		/// </summary>
		private static clsAction[] findActions( int pageID , int controlID , int methodID )
		{	ArrayList ids = new ArrayList( Actions.Keys );
			ids.Sort();
			ArrayList acts = new ArrayList();
			foreach ( int id in ids )
			{	clsAction a = (clsAction)Actions[id];
				if ( a.PageID == pageID && a.PerformerID == controlID && a.nMethodID == methodID )
					acts.Add( a );
			}
			return (clsAction[])acts.ToArray( typeof(clsAction) );
		}
		/// <summary>
		/// A task of one registered action, or a registered task.
		/// </summary>
		private static clsTask loadTask( bool bAction , int id )
		{	if ( !bAction )
				return (clsTask)Tasks[id];
			clsAction a = (clsAction)Actions[id];
			if ( a == null )
				return null;
			clsTask t = new clsTask();
			t.Actions = new clsAction[] { a };
			return t;
		}
		public static void NotifyException( object sender , Exception e )
		{	Console.Error.WriteLine( "{0}: {1}" , sender , FormExceptionMessage( e ) );
		}
		public static string FormExceptionMessage( Exception e )
		{	string s = "";
			for ( ; e != null ; e = e.InnerException )
				s += e.GetType().Name + ": " + e.Message + "\r\n";
			return s;
		}
		/// <summary>
		/// Copies every property value of src into dst, cloned where it can be. Values of plain
		/// properties are read fresh from src's object; child performers are cloned as they stand,
		/// so that a cloned object graph is not walked without end. dst gets no object of its own.
		/// </summary>
		public static void ClonePerformer( IProperties src , IProperties dst )
		{	IPerformer ps = (IPerformer)src;
			for ( int i = 0 ; i < src.Count ; i++ )
			{	clsPropertyDesc s = ps.GetDescObject( i );
				if ( s != null && !( s.objProperty.getValue() is IPerformer ) )
					s = src[i];
				clsPropertyDesc d = dst[i];
				if ( s == null || d == null )
					continue;
				object v = s.objProperty.getValue();
				if ( v is ICloneable )
					v = ((ICloneable)v).Clone();
				d.objProperty.setTypeAndValue( v );
			}
		}
		/// <summary>
		/// A performer of a registered page, by ID.
		/// </summary>
		public static IPerformer RequestFindPerformer( int pageID , int performerID , bool bSearchChildren , bool bShowError )
		{	EPForm page = (EPForm)Pages[pageID];
			if ( page == null )
				return null;
			for ( int i = 0 ; page.Children != null && i < page.Children.Length ; i++ )
			{	if ( page.Children[i].ID == performerID )
					return page.Children[i];
			}
			return null;
		}
		public static DialogResult ShowModule( Form frm , Form owner )
		{	return frm.ShowDialog( owner );
		}
	}
	public class clsUIText
	{
		public string GetText( IUIText table , ushort id )
		{	if ( table == null )
				return "";
			return table.GetText( id );
		}
	}
	/// <summary>
	/// The host's text tables: texts by number.
	/// </summary>
	public class ep : IUIText
	{
		public static ep objCtrlTypes = new ep();
		public Hashtable Texts = new Hashtable();
		static ep()
		{	objCtrlTypes.Texts[(ushort)11] = "Performers";
		}
		public string GetText( ushort id )
		{	object s = Texts[id];
			if ( s == null )
				return "";
			return (string)s;
		}
	}
}
