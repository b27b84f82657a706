// Stand-in for the host framework that loads the Performer plug-in: its interfaces and small
// value types, with the members that the plug-in and this stand-in call. Not the host itself.
using System;
using System.Collections;
using System.Windows.Forms;

namespace EPControl
{
	public enum enumChildCreation { eNone, eForceCreate, eLazyCreate };

	public interface IPerformer
	{
		int ID { get; set; }
		int ParentID { get; set; }
		string InstanceName { get; set; }
		string GetPropertyName( int index );
		clsPropertyDesc GetDescObject( int index );
		void DO( clsAction objAction , object sender , EPSTDEventArgs e );
	}
	public interface IProperties
	{
		int Count { get; }
		clsPropertyDesc this[int index] { get; }
		void OnPropertyChange( int index , object rawData , ref bool bReload );
	}
	public interface IChildPerformer
	{
		IPerformer ParentPerformer { get; set; }
	}
	public interface IPerformerParent
	{
		int ItemCount { get; }
		IPerformer Items( int Index , enumChildCreation create );
	}
	public interface Iepid
	{
	}
	public interface INoHelp
	{
	}
	public interface IEPDesign
	{
	}
	public interface IEPUIDesigner
	{
	}
	public interface IEvent
	{
		bool hasHandler();
		clsEPEvent getBaseEvent();
	}
	public interface IPropertyIndexer
	{
		string IndexerName { get; }
		Hashtable ValueCollection { get; }
		bool TypeInEdit { get; }
		object SelectIndex( Form caller , object indexer );
		bool AsProperty { get; }
		void OnLoad();
		int IconType { get; }
		clsPropertyDesc CreateValueDescObject( object AdditionalID );
	}
	/// <summary>
	/// A table of texts by number.
	/// </summary>
	public interface IUIText
	{
		string GetText( ushort id );
	}

	public struct stPropertySelection
	{
		public string sName;
		public object Value;
	}
	public class ValueAttr
	{
		public string Text = "";
		public object Value = null;
		public bool CanWrite = false;
		public int IconType = 0;
	}
	/// <summary>
	/// The key of one value of a multiple-valued property.
	/// </summary>
	public class PropertyIndexer
	{
		public object Parent = null;
		public object AdditionalID = null;
	}
}
