/*
 * Holds an array of MethodReturn entries, one per method of an object, and routes calls to them
 * either by array position or by MethodID or MethodName. Values are written through SetReturnValue
 * by position and read back through GetReturnValue by method and action ID. After deserialization,
 * OnDeserialize must be called with the owning Performer so each entry can take its page ID and
 * rebind its values.
 */
using System;
using System.Xml.Serialization; 
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using EPControl;

namespace Performer
{
	/// <summary>
	/// MethodReturnList stores return value for each method for a given 
	/// object
	/// </summary>
	[Serializable]
	public class MethodReturnList : ISerializable, ICloneable
	{
		/// <summary>
		/// Stays null until SetData, CloneData or deserialization assigns it; MethodCount reports
		/// null as zero methods.
		/// </summary>
		protected MethodReturn[] returns=null;

		public MethodReturnList() {}

		[Browsable(false)]
		public int MethodCount
		{
			get 
			{ 
				if (returns == null ) return 0;
				return returns.Length;
			}
		}
		/// <summary>
		/// Checks no bounds and throws if returns is null or i is out of range, unlike
		/// SetReturnValue and CreateReturns, which ignore a bad index.
		/// </summary>
		public MethodReturn this[int i]
		{
			get {return returns[i];}
		}

		public MethodReturn GetMethodReturnByName( string sName )
		{
			if ( returns!= null ) 
			{
				for (int i = 0; i < returns.Length; i++ ) 
				{
					if ( returns[i].MethodName == sName ) 
						return returns[i];
				}
			}
			return null;

		}

		/// <summary>
		/// Matches entries by MethodName, so entries found in only one of the lists are left
		/// unchanged; lst must not be null.
		/// </summary>
		public void Merge( MethodReturnList lst )
		{
			if ( returns != null ) 
			{
				for (int i =0; i < returns.Length; i++ ) 
				{
					MethodReturn r = lst.GetMethodReturnByName(returns[i].MethodName);
					if ( r != null )
						returns[i].Merge(r); 
				}
			}
		}
		public void OnDeserialize(Performer parent) 
		{
			if ( returns != null ) 
			{
				for (int i =0; i < returns.Length; i++ ) 
				{
					returns[i].OnDeserialize(parent);
				}
			}
		}

		public void CloneData( MethodReturn[] rets )
		{
			if ( rets != null ) 
			{
				returns = new MethodReturn[rets.Length];
				for (int i = 0; i < rets.Length ; i++ ) 
					returns[i] = (MethodReturn) rets[i].Clone();
			}
		}
		/// <summary>
		/// Stores the caller's array itself, so later changes to that array show through this list.
		/// </summary>
		public void SetData(MethodReturn[] rets )
		{
			returns = rets;
		}
		public void SetReturnValue( Performer parent, object v,int i, int actID )
		{
			if ( i >=0 && i < MethodCount ) 
				returns[i].SetReturnValue(parent, v, actID);
		}

		/// <summary>
		/// Uses the first entry whose MethodID matches; returns null when no method matches or that
		/// method has no value for actID.
		/// </summary>
		public object GetReturnValue( int methodID, int actID)
		{
			int nCount = MethodCount;
			for (int i =0; i < nCount; i ++ ) 
			{
				if ( returns[i].MethodID == methodID ) 
					return returns[i].GetValue(actID);
			}
			return null;
		}

		public void CreateReturns(int i, clsAction[] acts)
		{
			if ( i >= 0 && i < MethodCount ) 
				returns[i].CreateReturns(acts);
		}

		public void GetObjectData( SerializationInfo info, StreamingContext context ) 
		{
			int nCount = MethodCount;
			info.AddValue( "n",nCount );
			for (int i = 0; i < nCount ; i ++ ) 
			{
				info.AddValue( "i"+i.ToString(), returns[i],typeof(MethodReturn));
			}
		}
		/// <summary>
		/// Reads the keys "n" and "i0" through "i{n-1}" written by GetObjectData; an n of zero
		/// leaves returns null.
		/// </summary>
		protected MethodReturnList(SerializationInfo info,StreamingContext context) 
		{ 
			int n =info.GetInt32( "n" );
			if ( n > 0 ) 
			{
				returns = new MethodReturn[n];
				for (int i = 0; i < n ; i ++ ) 
				{
					returns[i] = (MethodReturn) info.GetValue( "i"+i.ToString(), typeof(MethodReturn));
				}	
			}
		}

		public object Clone()
		{
			MethodReturnList ret = new MethodReturnList();
			ret.CloneData(returns);
			return ret;
		} 
	}
}
