/*
 * Wraps values from the EPControl property framework so they can be edited, cloned and serialized.
 * PropChildPerformer and PropEnum hold a Performer or an enum member, and their Desc classes add
 * the editor behaviour: a selection dialog, or a list of enum names. ActionReturn and EventParam
 * hold one named result or event argument, wrapping Performer-typed data in a child Performer
 * created under the owning Performer. EventParams groups the arguments of one event,
 * EventParamsList groups events, and PropEventParams exposes that list as a property indexed by
 * event and parameter name. Owner links are not serialized and are rebuilt by the SetOwner and
 * OnDeserialize chains.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Text;
using System.Runtime.Serialization;

namespace Performer
{
	/// <summary>
	/// Identifies a child by kind and position. Only ChildType and Index are serialized, so after
	/// deserialization Index2, Key and ParentIndex hold their initial values (-1, "" and null).
	/// </summary>
	[Serializable]
	public class ChildIndex: ISerializable
	{
		public enumChildType ChildType = enumChildType.Property;
		public int Index = -1;
		public int Index2 = -1;
		public string Key = "";
		public ChildIndex ParentIndex = null;
		public ChildIndex()
		{
		}
		public ChildIndex(enumChildType ct, int idx)
		{
			ChildType = ct;
			Index = idx;
		}
		public ChildIndex(enumChildType ct, int idx, int idx2)
		{
			ChildType = ct;
			Index = idx;
			Index2 = idx2;
		}

		#region ISerializable 멤버
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("ct", (int)ChildType);
			info.AddValue("idx", Index);
		}

		protected ChildIndex(SerializationInfo info, StreamingContext context)
		{
			ChildType = (enumChildType)info.GetInt32("ct");
			Index = info.GetInt32("idx");
		}
		#endregion
	}
	#region Property

	[Serializable]
	public class PropChildPerformer: EPControl.clsProperty, ISerializable, ICloneable
	{
		/// <summary>
		/// Normalizes any value to a Performer. Null gives an empty Performer, a Performer is
		/// returned as is, a Type gives a Performer set to that type, and any other object is
		/// wrapped with SetObject.
		/// </summary>
		public static Performer ToPerformer(object p)
		{
			if (p == null) return new Performer();
			if (p is Performer)
			{
				return (Performer)p;
			}
			else
			{
				Performer pr = new Performer();
				if (p is Type)
				{
					pr.SetType((Type)p, null);
				}
				else
				{
					pr.SetObject(p);
				}
				return pr;
			}
		}
		public PropChildPerformer(): base()
		{
			oValue = new Performer();
		}
		public PropChildPerformer(object p)
		{
			oValue = ToPerformer(p);
		}
		
		/// <summary>
		/// Updates the held Performer in place instead of replacing it whenever one already exists.
		/// A null oValue accepts anything through ToPerformer and returns true. A null oVal with a
		/// value already present returns false.
		/// </summary>
		public override bool setProperty(object oVal)
		{
			if (oValue == null)
			{
				oValue = ToPerformer(oVal);
				return true;
			}
			else 
			{
				if (oVal != null)
				{
					if (oValue is Performer)
					{
						Performer p = (Performer)oValue;
						if (oVal is Performer)
						{
							Performer v = (Performer)oVal;
							// A Performer of a different ObjType is ignored, yet the call still
							// reports true.
							if (p.ObjType.Equals(v.ObjType))
							{
								for (int i = 0; i < p.Count; i++)
								{
									// Properties flagged read-only at runtime are skipped; all
									// others are copied by index from the incoming Performer.
									if (p.GetDescObject(i).bRuntimeReadOnly) continue;
									p.setProperty(i, null, v[i].objProperty.getCoreValue());
								}
								p.SetObject(v.GetObject());
							}
						}
						else if (oVal is Type)
						{
							p.SetType((Type)oVal, null);
						}
						else
						{
							p.SetObject(oVal);
						}
					}
					else
					{
						oValue = ToPerformer(oVal);
					}
					return true;
				}
				else return false;
			}
		}
		public override bool IsMultipleValued()
		{
			return true;
		}

		public override string ToDispString()
		{
			return ToString();
		}
		/// <summary>
		/// For a Performer, the display text is the name of its object type, not its contents.
		/// </summary>
		public override string ToString()
		{
			if (oValue == null)
			{
				return "";
			}
			else
			{
				if (oValue is Performer)
				{
					Performer p = (Performer)oValue;
					return p.ObjType.ToString();
				}
				else return oValue.ToString();
			}
		}
		public override Object getCoreValue()
		{
			// Whatever the base class holds is passed through ToPerformer, so callers always get a
			// Performer.
			return ToPerformer(base.getCoreValue());
		}

		#region ISerializable 멤버
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData (info, context);
			// Always writes a Performer under "c", even when oValue is null or not a Performer, so
			// the deserializing constructor can read it back unconditionally.
			Performer p = ToPerformer(oValue);
			info.AddValue("c", p, typeof(Performer));
		}

		protected PropChildPerformer(SerializationInfo info, StreamingContext context): base(info, context)
		{
			oValue = info.GetValue("c", typeof(Performer));
		}
		#endregion
		#region ICloneable Members

		public object Clone()
		{
			return this.Clone2();
		}

		#endregion
	}
	public class PropChildPerformerDesc: EPControl.clsPropertyDesc, ICloneable
	{
		protected override void clsInit()
		{
			objProperty = new PropChildPerformer();
		}
		public PropChildPerformerDesc(): base()
		{
		}
		/// <summary>
		/// Stamps the property position into the Performer's PropertyIndex, creating the ChildIndex
		/// first if the Performer has none. The code relies on getValue returning a Performer.
		/// </summary>
		public PropChildPerformerDesc(int idx, bool common, object sample): base(idx, common, sample)
		{
			Performer pr = objProperty.getValue() as Performer;
			if (pr.PropertyIndex == null) 
				pr.PropertyIndex = new ChildIndex();
			pr.PropertyIndex.Index = idx;
		}

		public static bool IsValidValue(Object v)
		{
			if (v != null) if (v is Performer) return true;
			return false;
		}


		public override bool allowInPlaceEditing()
		{
			return false;
		}

		public override bool useSelectionDialog()
		{
			return true;
		}
		/// <summary>
		/// Opens dlgProperties on the current Performer, or on a new one indexed with nIndex. On
		/// OK, the dialog's pr is returned through retValue and also stored through setProperty,
		/// which copies it into the existing Performer when their types match. Cancel leaves the
		/// property unchanged and returns false.
		/// </summary>
		public override bool showSelectionDialog(System.Windows.Forms.Form frmOwner, ref object retValue)
		{
			Performer value = this.objProperty.getCoreValue() as Performer;
			if (value == null)
			{
				value = new Performer();
				value.PropertyIndex.Index = this.nIndex;
			}
			dlgProperties frm = new dlgProperties();
			frm.LoadData(value);
			if (EPControl.clsAppGlobals.ShowModule(frm, frmOwner) == DialogResult.OK)
			{
				retValue = frm.pr;
				objProperty.setProperty(retValue);
				return true;
			}
			else return false;
		}
		#region ICloneable Members

		/// <summary>
		/// Keeps the Performer's PropertyIndex.Index equal to this descriptor's nIndex. If no
		/// Performer is held yet, one is created and stored with setTypeAndValue.
		/// </summary>
		public void SetPropertyIndex()
		{
			Performer pr = objProperty.getCoreValue() as Performer;
			if (pr != null) pr.PropertyIndex.Index = nIndex;
			else 
			{
				pr = new Performer();
				pr.PropertyIndex.Index = nIndex;
				objProperty.setTypeAndValue(pr);
			}
		}
		public object Clone()
		{
			return this.Clone2();
		}

		#endregion
	}
	


	[Serializable]
	public class PropEnum : EPControl.clsProperty, ISerializable, ICloneable
	{
		/// <summary>
		/// The enum type that values must belong to. It starts as enumVoid until a real enum type
		/// is set.
		/// </summary>
		Type	tp = typeof(enumVoid);
		#region Enum values
		/// <summary>
		/// Coerces input to a member of tp. A value already of type tp is returned unchanged. A
		/// string is parsed by name, case-insensitively. Anything else goes through ToInt and is
		/// matched against the numeric values. For example, with members A=0 and B=5, input 5 gives
		/// B, while 7 matches nothing and falls back to the first member, A. An enum with no
		/// members yields a boxed 0.
		/// </summary>
		public object ToEnum(object p)
		{
			if (IsValidValue(p)) return p;
			if (p != null && p is string)
			{
				return Enum.Parse(tp, p.ToString(), true);
			}
			else
			{
				int i = EPControl.clsProperty.ToInt(p);
				Array arr = Enum.GetValues(tp);
				if (arr != null)
				{
					for (int k = 0; k < arr.Length; k++)
					{
						if ((int)arr.GetValue(k) == i)
						{
							return arr.GetValue(k);
						}
					}
					if (arr.Length > 0) return arr.GetValue(0);
				}
			}
			return 0;
		}
		public Type EnumType
		{
			get {return tp;}
			set
			{
				// Non-enum types are ignored, and the previous enum type is kept.
				if (value.IsEnum) tp = value;
			}
		}
		public bool IsValidValue(Object v)
		{
			if (v == null) return false;
			// Requires an exact runtime type match, so an integer or a member of another enum is
			// rejected.
			return v.GetType().Equals(tp);
		}

		public object GetDefaultValue()
		{
			Array arr = Enum.GetValues(tp);
			if (arr != null && arr.Length > 0) return arr.GetValue(0);
			else return null;
		}
		#endregion
		#region Constructors
		public PropEnum(): base()
		{
			oValue = enumVoid.VOID;
		}
		/// <summary>
		/// A Type argument sets the enum type and selects its first member; an enum instance sets
		/// both the type and the value. Null or any other value leaves the placeholder
		/// enumVoid.VOID.
		/// </summary>
		public PropEnum(object p)
		{
			if (p is Type) 
			{
				Type t = (Type)p;
				if (t.IsEnum) 
				{
					tp = t;
					oValue = GetDefaultValue();
				}
				else oValue = enumVoid.VOID;
			}
			else if (p == null)
			{
				oValue = enumVoid.VOID;
			}
			else 
			{
				Type vType = p.GetType();
				if (vType.IsEnum)
				{
					tp = vType;
					oValue = p;
				}
				else oValue = enumVoid.VOID;
			}
		}
		object ICloneable.Clone()
		{
			PropEnum ep = (PropEnum)Clone2();
			// Sets the clone's enum type from this instance's tp, so the clone validates against
			// the same enum.
			ep.EnumType = tp;
			return ep;
		}
		#endregion

		#region ISerializable Members
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("tp", tp, typeof(Type));
			// The value is stored as its integer form. The deserializing constructor reads the
			// type first, so ToEnum can map the integer back to a member of it.
			info.AddValue("d", (int)ToEnum(oValue));
		}

		protected PropEnum(SerializationInfo info, StreamingContext context)
		{
			tp = (Type)info.GetValue("tp", typeof(Type));
			oValue = ToEnum(info.GetInt32("d"));
		}

		#endregion

		/// <summary>
		/// Only values that pass IsValidValue are stored; anything else returns false and the
		/// current value is kept.
		/// </summary>
		public override bool setProperty(object oVal)
		{
			if (IsValidValue(oVal))
			{
				oValue = ToEnum(oVal);
				return true;
			}
			else return false;
		}
		public override object getCoreValue()
		{
			return oValue;
		}
		public override string ToString()
		{
			return ToDispString();
		}
		public override string ToDispString()
		{
			try
			{
				// If GetName throws, the exception message is shown as the display text instead of
				// a member name.
				return Enum.GetName(tp, oValue);
			}
			catch(Exception ex)
			{
				return ex.Message;
			}
		}
	}
	public class PropEnumDesc: EPControl.clsPropertyDesc, ICloneable
	{
		EPControl.stPropertySelection[] selects = new EPControl.stPropertySelection[0];
		/// <summary>
		/// Builds the name/value pairs for the selection list. Enum.GetNames and Enum.GetValues
		/// return members in the same order, so index i pairs each name with its value.
		/// </summary>
		public void CreateSelections()
		{
			string[] Names = Enum.GetNames(((PropEnum)this.objProperty).EnumType);
			Array arr = Enum.GetValues(((PropEnum)this.objProperty).EnumType);
			if (Names != null)
			{
				selects = new EPControl.stPropertySelection[Names.Length];
				for (int i = 0; i < Names.Length; i++)
				{
					selects[i] = new EPControl.stPropertySelection();
					selects[i].sName = Names[i];
					selects[i].Value = arr.GetValue(i);
				}
			}
			else selects = new EPControl.stPropertySelection[0];
		}
		/// <summary>
		/// Maps a value to the name shown in the list. Null counts as 0, strings are parsed by
		/// name, and other values go through ToInt. A failed parse or conversion is swallowed and
		/// leaves sel at 0. If no selection has that integer value, the result is "".
		/// </summary>
		public string ToString(object v)
		{
			int sel = 0;
			string s = "";
			if(v == null) v = 0;
			if (v is string)
			{
				try
				{
					sel = (int)Enum.Parse(((PropEnum)objProperty).EnumType, v.ToString(), true);
				}
				catch
				{
				}
			}
			else 
			{
				try
				{
					sel = EPControl.clsProperty.ToInt(v);
				}
				catch
				{
				}
			}
			for (int i = 0; i < selects.Length; i++)
			{
				if (sel == (int)(selects[i].Value))
				{
					s = selects[i].sName; break;
				}
			}
			return s;
		}
		#region ICloneable 멤버
		object ICloneable.Clone()
		{
			return this.Clone2();
		}
		#endregion

		protected override void clsInit()
		{
			objProperty = new PropEnum();
		}
		public PropEnumDesc(): base()
		{
		}
		/// <summary>
		/// A Type sample only sets the enum type, while an enum instance sets the type and also the
		/// value. The selection list is built afterwards either way, so it reflects the final enum
		/// type.
		/// </summary>
		public PropEnumDesc(int idx, bool common, object sample): base(idx, common, sample)
		{
			if (sample is Type)
			{
				if (((Type)sample).IsEnum) 
				{
					((PropEnum)this.objProperty).EnumType = (Type)sample;
				}
			}
			else if (sample != null) 
			{
				if (sample.GetType().IsEnum) 
				{
					((PropEnum)this.objProperty).EnumType = sample.GetType();
					objProperty.setProperty(sample);
				}
			}
			CreateSelections();
		}
		#region clsPropertyDesc members
		/// <summary>
		/// Anything that is not an Enum fails the cast and returns false. object.Equals on boxed
		/// enums requires both the same enum type and the same value to match a selection.
		/// </summary>
		public bool IsValidValue(Object x)
		{
			if(x == null) return false;
			bool retValue = false;
			try
			{
				Enum v = (Enum)x;
				for (int i = 0; i < selects.Length; i++)
				{
					if (object.Equals(selects[i].Value, v))
					{
						retValue = true; break;
					}
				}
			}
			catch
			{
			}
			return retValue;
		}
		/// <summary>
		/// Returns the position of the current value in the selection list, or -1 when it is not
		/// listed.
		/// </summary>
		public override int SelectIndex()
		{
			Enum value = (Enum)((PropEnum)objProperty).ToEnum(objProperty.getCoreValue());
			for (int i = 0; i < selects.Length; i++)
			{
				if (object.Equals(selects[i].Value, value))
				{
					return i;
				}
			}
			return -1;
		}
		public override EPControl.stPropertySelection[] GetSelectionList()
		{
			return selects;
		}
		public override bool allowInPlaceEditing()
		{
			return false;
		}
		public override string ToDispString()
		{
			return ToString(objProperty.getCoreValue());
		}
		#endregion
	}
	#endregion
	#region Event stuffs
	[Serializable]
	public class ActionReturn: ISerializable, ICloneable
	{
		/// <summary>
		/// Position of this result or argument. EventParams.GetValues and SetValues match on it as
		/// the index into their value array.
		/// </summary>
		protected int nActID = 0;
		protected Object retValue = null;
		protected string name = "";
		protected EPControl.IPropertyIndexer owner = null;
		public ActionReturn()
		{
		}
		#region ISerializable 멤버
		/// <summary>
		/// Writes the id, the name and a flag telling whether a Performer follows under "pid". A
		/// return value that is not a Performer is not written and comes back as null. The owner is
		/// not written either.
		/// </summary>
		public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			Performer pr = null;
			info.AddValue("id", nActID);
			info.AddValue("name", name);
			if (retValue != null) pr = retValue as Performer;
			if (pr == null)
			{
				info.AddValue("p", false);
			}
			else
			{
				info.AddValue("p", true);
				info.AddValue("pid", pr, typeof(Performer));
			}
		}

		protected ActionReturn(SerializationInfo info, StreamingContext context)
		{
			nActID = info.GetInt32("id");
			name = info.GetString("name");
			if (info.GetBoolean("p"))
			{
				retValue = info.GetValue("pid", typeof(Performer));
			}
		}
		public void SetValueOwner(EPControl.IPropertyIndexer o)
		{
			owner = o;
		}
		public EPControl.IPropertyIndexer GetValueOwner()
		{
			return owner;
		}
		public virtual object RawData
		{
			get {return retValue;}
			set {retValue = value;}
		}
		/// <summary>
		/// Call after deserialization to reattach a stored Performer to its parent: it gets the
		/// parent's ParentID, the parent link, and then its own OnDeserialize pass.
		/// </summary>
		public void OnDeserialize(Performer parent)
		{
			Performer p = retValue as Performer;
			if (p != null) 
			{
				p.ParentID = parent.ParentID;
				p.SetParent(parent);
				p.OnDeserialize();
			}
		}
		#endregion
		public void SetName(string name)
		{
			if (retValue is Performer)
			{
				((Performer)retValue).SetFixedName(name);
			}
		}

		public int ActionID 
		{
			get {return nActID;}
			set {nActID = value;}
		}
		public string ActionName
		{
			get {return name;}
			set {name = value;}
		}
		public override string ToString()
		{
			return "Result of " + name;
		}
		/// <summary>
		/// Unwraps a Performer to the object it holds; any other value is returned as stored.
		/// </summary>
		public Object Data
		{
			get
			{
				Performer pr = retValue as Performer;
				if (pr != null) return pr.GetObject();
				else return retValue;
			}
		}
		/// <summary>
		/// Stores a copy made with ICloneable.Clone, so the value must implement ICloneable. Null
		/// clears the stored value.
		/// </summary>
		public void CloneData(object v)
		{
			if (v == null) {retValue = null; return;}
			retValue = ((ICloneable)v).Clone();
		}
		/// <summary>
		/// Stores a value for declared type t. Performer-typed data is always kept inside a child
		/// Performer. An existing Performer of the same ObjType is reused. One of a different type
		/// is replaced by a new child that keeps the old ID. A non-Performer value is discarded and
		/// the replacement gets ID 0. Other types store the raw data, unwrapped if it arrived as a
		/// Performer.
		/// </summary>
		public void SetData(Performer parent, int idx, Type t, Object v)
		{
			Object vData = v;
			if (v is Performer)
			{
				vData = ((Performer)v).GetObject();
			}
			if (Performer.IsPerformerType(t))
			{
				Performer p = null;
				int vid = 0;
				if (retValue != null)
				{
					if (retValue is Performer)
					{
						p = retValue as Performer;
						if (!t.Equals(p.ObjType)) 
						{
							vid = p.ID;
							retValue = null;
						}
					}
					else
					{
						retValue = null;
					}
				}
				if (retValue == null) 
				{
					p = parent.CreateChildPerformer(t, vid, idx, enumChildType.Method, false);
				}
				if (p != null)
				{
					p.SetObject(vData);
					retValue = p;
				}
			}
			else retValue = vData;
		}
		/// <summary>
		/// The value is cloned only when the source has one, so copying from an empty source keeps
		/// this object's current value. The owner is not copied.
		/// </summary>
		public virtual void Copy(ActionReturn obj)
		{
			this.ActionID = obj.ActionID;
			this.name = obj.ActionName;
			if (obj.retValue != null) this.CloneData(obj.retValue);
		}
		public virtual object Clone()
		{
			ActionReturn ar = new ActionReturn();
			ar.Copy(this);
			return ar;
		}
	}
	[Serializable]
	public class EventParam: ActionReturn, ISerializable, ICloneable
	{
		/// <summary>
		/// Declared type of the argument, with any by-ref marker removed; typeof(void) when none is
		/// set.
		/// </summary>
		protected Type _type = typeof(void);
		/// <summary>
		/// Set when the declared type was by-ref. It is passed inverted as the read-only flag of
		/// created child Performers.
		/// </summary>
		protected bool bCanWrite = false;
		#region Constructors
		public EventParam(): base()
		{
		}
		#endregion
		protected EventParams Owner
		{
			get {return owner as EventParams;}
			set {owner = value;}
		}
		/// <summary>
		/// Adopts the same-named argument from another EventParams when both hold Performers. It
		/// keeps this side's ParentID, ParentPerformer and PropertyIndex, so the adopted Performer
		/// sits in this tree.
		/// </summary>
		public void Merge(EventParams eps)
		{
			EventParam ep = eps.GetEventParamByName(this.ActionName);
			if (ep != null && Performer.IsPerformerType(this._type))
			{
				Performer epPr = ep.retValue as Performer;
				if (epPr != null)
				{
					Performer p = retValue as Performer;
					if (p != null)
					{
						epPr.ParentID = p.ParentID;
						epPr.ParentPerformer = p.ParentPerformer;
						epPr.PropertyIndex = p.PropertyIndex;
						retValue = epPr;
					}
				}
			}
		}
		/// <summary>
		/// Also fixes the Performer's name to the argument name, so a held child Performer is named
		/// after the parameter.
		/// </summary>
		public void SetOwner(EventParams eps)
		{
			Owner = eps;
			Performer pr = retValue as Performer;
			if (pr != null) pr.SetFixedName(this.ActionName);
		}
		public EPControl.IPerformer GetOwner()
		{
			if (Owner != null) return Owner.GetOwner();
			else return null;
		}
		/// <summary>
		/// Creates the child Performer if it is missing and the owner chain leads to a Performer,
		/// then refreshes it. Nothing is created while no owner is set.
		/// </summary>
		public void InitPerformer()
		{
			if (Performer.IsPerformerType(_type))
			{
				Performer p = retValue as Performer;
				if (p == null)
				{
					Performer pr = this.GetOwner() as Performer;
					if (pr != null)
					{
						p = pr.CreateChildPerformer(_type, 0, nActID, enumChildType.Event, !bCanWrite);
						retValue = p;
					}
				}
				if (p != null) p.RefreshObject(false);
			}
		}
		/// <summary>
		/// Lazy counterpart of InitPerformer. Reading the value may create and store a child
		/// Performer; the setter is inherited.
		/// </summary>
		public override Object RawData
		{
			get
			{
				if (retValue == null && Performer.IsPerformerType(_type))
				{
					Performer pr = this.GetOwner() as Performer;
					if (pr != null)
					{
						retValue = pr.CreateChildPerformer(_type, 0, nActID, enumChildType.Event, !bCanWrite);
					}
				}
				return retValue;
			}
		}
		public bool IsPerformer
		{
			get
			{
				return Performer.IsPerformerType(_type);
			}
		}
		public bool CanWrite
		{
			get {return bCanWrite;}
		}
		public Type EventParamDataType
		{
			get
			{
				return _type;
			}
			// A by-ref type, whose Name ends in '&', is resolved to its element type by removing
			// the '&' from its assembly-qualified name. For example, System.Int32& becomes
			// System.Int32 and marks the argument writable. An unresolvable name falls back to
			// System.Object. A later non-by-ref type leaves bCanWrite as it was.
			set
			{
				if (value == null) 
				{
					_type = typeof(void);
				}
				else 
				{
					if (value.Name[(value.Name.Length-1)] == '&')
					{
						string typeName = value.FullName.Substring(0, value.FullName.Length - 1);
						string assemblyName = value.AssemblyQualifiedName;
						assemblyName = assemblyName.Replace(value.FullName, typeName);
						_type = Type.GetType(assemblyName);
						if (_type == null) _type = typeof(System.Object);
						bCanWrite = true;
					}
					else
					{
						_type = value;
					}
					// For Performer types, a held Performer of another ObjType is dropped and,
					// when an owner is available, replaced by a child that keeps its ID.
					if (Performer.IsPerformerType(_type))
					{
						int vid = 0;
						if (retValue != null)
						{
							Performer p = retValue as Performer;
							if (p != null) 
							{
								vid = p.ID;
								if (!_type.Equals(p.ObjType)) retValue = null;
							}
						}
						if (retValue == null)
						{
							Performer pr = this.GetOwner() as Performer;
							if (pr != null) 
							{
								retValue = pr.CreateChildPerformer(_type, vid, nActID, enumChildType.Event, !bCanWrite);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Produces the value in the declared type. With nothing stored, strings give "" and other
		/// classes give null. Value types are attempted with ChangeType on null, and a failure
		/// yields null. A stored value is unwrapped from its Performer and converted with
		/// ChangeType when it is IConvertible; for example, a stored 5 with a declared double gives
		/// 5.0.
		/// </summary>
		public object GetData()
		{
			if (retValue == null) 
			{
				if(_type.IsClass)
				{
					if (_type.Equals(typeof(String))) return "";
					else return null;
				}
				else
				{
					try
					{
						return System.Convert.ChangeType(null, _type);
					}
					catch
					{
						return null;
					}
				}
			}
			else
			{
				object v = null;
				if (retValue is Performer) 
				{
					v = ((Performer)retValue).GetObject();
				}
				else 
				{
					v = retValue;
				}
				if (v is IConvertible)
					return System.Convert.ChangeType(v, _type);
				else return v;
			}
		}
		public override string ToString()
		{
			return name;
		}
		#region ISerializable 멤버
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("edatatype", _type, typeof(Type));
			info.AddValue("canWrite", bCanWrite);
		}
		/// <summary>
		/// The base constructor has already restored retValue, so a stored Performer can be
		/// re-typed to the deserialized type here.
		/// </summary>
		protected EventParam(SerializationInfo info, StreamingContext context): base(info, context)
		{
			_type = (Type)info.GetValue("edatatype", typeof(Type));
			bCanWrite = info.GetBoolean("canWrite");
			if (_type == null) 
			{
				_type = typeof(void);
			}
			else
			{
				if (retValue != null && retValue is Performer)
				{
					((Performer)retValue).SetType(_type, null);
				}
			}
		}
		#endregion
		/// <summary>
		/// Setting EventParamDataType after base.Copy passes the copied value through the type
		/// check. A fresh clone has no owner, so no child Performer is created at this point.
		/// </summary>
		public override void Copy(ActionReturn obj)
		{
			base.Copy (obj);
			EventParam ep = obj as EventParam;
			if (ep != null) 
				this.EventParamDataType = ep.EventParamDataType;
		}
		public override object Clone()
		{
			EventParam ep = new EventParam(); ep.Copy(this);
			return ep;
		}

	}
	[Serializable]
	public class EventParams: ISerializable, ICloneable, EPControl.IPropertyIndexer
	{
		/// <summary>
		/// Arguments of one event. Most members expect this to be set; the lookups and
		/// ParameterCount treat null as empty.
		/// </summary>
		protected EventParam[] parameters = null;
		protected string _name = "";
		protected EventParamsList Owner = null;
		#region Constructors
		public EventParams()
		{
		}
		#endregion
		#region Management
		public void OnDeserialize(Performer v)
		{
			if (parameters != null)
			{
				for (int i = 0; i < parameters.Length; i++)
				{
					parameters[i].OnDeserialize(v);
				}
			}
		}
		public EventParam GetEventParamByName(string sName)
		{
			if (parameters != null)
			{
				for (int i = 0; i < parameters.Length; i++)
				{
					if (parameters[i].ActionName == sName) return parameters[i];
				}
			}
			return null;
		}
		public void Merge(EventParams eps)
		{
			if (parameters != null)
			{
				for (int i = 0; i < parameters.Length; i++)
				{
					parameters[i].Merge(eps);
				}
			}
		}
		public EPControl.IPerformer GetOwner()
		{
			if (Owner != null) return Owner.GetOwner();
			else return null;
		}
		public void SetOwner(EventParamsList epl)
		{
			Owner = epl;
			if (parameters != null)
			{
				for (int i = 0; i < parameters.Length; i++)
				{
					parameters[i].SetOwner(this);
				}
			}
		}
		public override string ToString()
		{
			return this.EventName;
		}
		public EventParam this[int i]
		{
			get {return parameters[i];}
		}
		public string EventName
		{
			get {return _name;}
			set
			{
				if (value == null) {_name = ""; return;}
				_name = value;
			}
		}
		public int ParameterCount 
		{
			get 
			{
				if (parameters == null) return 0;
				return parameters.Length;
			}
		}
		/// <summary>
		/// The first argument with that name receives the value. An unknown name is ignored. Owner
		/// must be set, because the value is stored under the owning Performer.
		/// </summary>
		public void SetEventParameter(string paramName, object v)
		{
			for (int i = 0, count = this.ParameterCount; i < count; i++)
			{
				if (parameters[i].ActionName == paramName) 
				{
					parameters[i].SetData(this.Owner.GetOwner(), i, parameters[i].EventParamDataType, v);
					return;
				}
			}
		}
		public object GetEventParameter(string paramName)
		{
			for (int i = 0, count = this.ParameterCount; i < count; i++)
			{
				if (parameters[i].ActionName == paramName) 
				{
					return parameters[i].Data;
				}
			}
			return null;
		}
		public void SetEventParams(EventParam[] ps)
		{
			parameters = ps;
		}
		/// <summary>
		/// Fills vs by ActionID: vs[i] receives the data of every argument whose ActionID equals i,
		/// so duplicate IDs end with the last one. Slots with no matching argument keep their
		/// contents.
		/// </summary>
		public void GetValues(object[] vs)
		{
			if (vs == null) return;
			if (vs.Length == 0) return;
			for (int i = 0; i < vs.Length; i++)
			{
				for (int j = 0; j < parameters.Length; j++)
				{
					if (parameters[j].ActionID == i)
					{
						vs[i] = parameters[j].GetData();
					}
				}
			}
		}
		/// <summary>
		/// Matches by ActionID like GetValues but passes the array position j as the child index.
		/// Owner must be set.
		/// </summary>
		public void SetValues(object[] vs)
		{
			if (vs == null) return;
			if (vs.Length == 0) return;
			for (int i = 0; i < vs.Length; i++)
			{
				for (int j = 0; j < parameters.Length; j++)
				{
					if (parameters[j].ActionID == i)
					{
						parameters[j].SetData(this.Owner.GetOwner(), j, parameters[j].EventParamDataType, vs[i]);
					}
				}
			}
		}
		#endregion
		#region ISerializable 멤버
		/// <summary>
		/// Arguments are stored under keys "i0", "i1" and so on, with their count under "n". The
		/// owner is not stored and must be restored through SetOwner.
		/// </summary>
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("name", this._name);
			int count = this.ParameterCount;
			info.AddValue("n", count);
			for (int i = 0; i < count; i++)
			{
				info.AddValue("i" + i.ToString(), parameters[i], typeof(EventParam));
			}
		}

		protected EventParams(SerializationInfo info, StreamingContext context)
		{
			this._name = info.GetString("name");
			int c = info.GetInt32("n");
			parameters = new EventParam[c];
			for (int i = 0; i < c; i++)
			{
				parameters[i] = (EventParam)info.GetValue("i" + i.ToString(), typeof(EventParam));
			}
		}
		#endregion
		#region ICloneable 멤버
		/// <summary>
		/// Clones each argument, but the copy has no owner until SetOwner is called on it.
		/// </summary>
		public object Clone()
		{
			EventParams eps = new EventParams();
			int count = ParameterCount;
			EventParam[] p = new EventParam[count];
			for (int i = 0; i < count; i++)
			{
				p[i] = (EventParam)parameters[i].Clone();
			}
			eps.SetEventParams(p);
			eps.EventName = this._name;
			return eps;
		}
		#endregion

		#region IPropertyIndexer 멤버

		public bool AsProperty
		{
			get
			{
				return false;
			}
		}

		public string IndexerName
		{
			get
			{
				return null;
			}
		}

		public void OnLoad()
		{
			if (parameters != null)
			{
				for (int i = 0; i < parameters.Length; i++)
					parameters[i].InitPerformer();
			}
		}

		public int IconType
		{
			get
			{
				return 18;
			}
		}

		/// <summary>
		/// Builds a fresh table on every read, keyed by argument name, so duplicate names make
		/// Hashtable.Add throw. Reading RawData here may create child Performers. Writable
		/// arguments get icon 11, the rest 18.
		/// </summary>
		public Hashtable ValueCollection
		{
			get
			{
				Hashtable ht = new Hashtable();
				for (int i = 0, count = this.ParameterCount; i < count; i++)
				{
					EPControl.ValueAttr va = new EPControl.ValueAttr();
					va.Text = this[i].ToString() + " - " + this[i].EventParamDataType.ToString();
					va.Value = this[i].RawData;
					va.CanWrite = this[i].CanWrite;
					if (va.CanWrite) va.IconType = 11;
					else va.IconType = 18;
					ht.Add(this[i].ActionName, va);
				}
				return ht;
			}
		}

		public bool TypeInEdit
		{
			get
			{
				return false;
			}
		}

		public object SelectIndex(System.Windows.Forms.Form caller, object indexer)
		{
			return null;
		}

		public EPControl.clsPropertyDesc CreateValueDescObject(object AdditionalID)
		{
			return new EPControl.clsPropertyDesc();
		}

		#endregion

	}
	[Serializable]
	public class EventParamsList: ISerializable, ICloneable
	{
		protected EventParams[] events = null;
		protected Performer Owner =null;
		#region Constructors
		public EventParamsList()
		{
		}
		#endregion
		#region Management
		/// <summary>
		/// Links every event and argument back to this list and to v first, then reattaches each
		/// argument's Performer to v.
		/// </summary>
		public void OnDeserialize(Performer v)
		{
			this.SetAllOwners(v);
			if (events != null)
			{
				for (int i = 0; i < events.Length; i++)
				{
					events[i].OnDeserialize(v);
				}
			}
		}
		public Performer GetOwner()
		{
			return Owner;
		}
		/// <summary>
		/// Sets only this list's owner; unlike SetAllOwners, it does not relink the contained
		/// events.
		/// </summary>
		public void SetOwner(Performer v)
		{
			this.Owner = v;
		}
		protected void SetAllOwners(Performer v)
		{
			Owner = v;
			if (events != null)
			{
				for (int i = 0; i < events.Length; i++)
				{
					events[i].SetOwner(this);
				}
			}
		}
		public int EventCount
		{
			get 
			{
				if (events == null) return 0;
				return events.Length;
			}
		}
		/// <summary>
		/// Routes to the first event with a matching name; unknown event names are ignored.
		/// </summary>
		public void SetEventParameter(string eventName, string paramName, object v)
		{
			for (int i = 0, count = this.EventCount; i < count; i++)
			{
				if (events[i].EventName == eventName)
				{
					events[i].SetEventParameter(paramName, v);
					return;
				}
			}
		}
		public object GetEventParameter(string eventName, string paramName)
		{
			for (int i = 0, count = this.EventCount; i < count; i++)
			{
				if (events[i].EventName == eventName)
				{
					return events[i].GetEventParameter(paramName);
				}
			}
			return null;
		}
		public EventParams GetParameters(int i)
		{
			return events[i];
		}
		public EventParams GetEventParameters(string eventName)
		{
			for (int i = 0, count = this.EventCount; i < count; i++)
			{
				if (events[i].EventName == eventName)
				{
					return events[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Merges only events present in both lists, matched by name. Events found only in lst are
		/// not added.
		/// </summary>
		public void Merge(EventParamsList lst)
		{
			if (events != null) 
			{
				for (int i = 0; i < events.Length; i++)
				{
					EventParams eps = lst.GetEventParameters(events[i].EventName);
					if (eps != null) events[i].Merge(eps);
				}
			}
		}
		/// <summary>
		/// Adopting an array also makes each event point back to this list.
		/// </summary>
		public void SetParameterObjects(EventParams[] e)
		{
			events = e;
			if (events != null) 
			{
				for (int i = 0; i < events.Length; i++)
				{
					events[i].SetOwner(this);
				}
			}
		}
		#endregion
		#region ISerializable 멤버
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			int count = this.EventCount;
			info.AddValue("n", count);
			for (int i = 0; i < count; i++)
			{
				info.AddValue("i" + i.ToString(), events[i], typeof(EventParams));
			}
		}
		/// <summary>
		/// Read errors are swallowed. A missing count leaves events null, and a failure partway
		/// leaves the remaining slots null.
		/// </summary>
		protected EventParamsList(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int c = info.GetInt32("n");
				events = new EventParams[c];
				for (int i = 0; i < c; i++)
				{
					events[i] = (EventParams)info.GetValue("i" + i.ToString(), typeof(EventParams));
				}
			}
			catch
			{
			}
		}
		#endregion
		#region ICloneable 멤버
		/// <summary>
		/// Clones each event, and SetParameterObjects relinks the copies to the new list. The list
		/// owner stays null.
		/// </summary>
		public object Clone()
		{
			EventParamsList epl = new EventParamsList();
			int count = this.EventCount;
			EventParams[] e = new EventParams[count];
			for (int i = 0; i < count; i++)
			{
				e[i] = (EventParams)events[i].Clone();
			}
			epl.SetParameterObjects(e);
			return epl;
		}
		#endregion

	}
	[Serializable]
	public class PropEventParams: EPControl.clsProperty, ISerializable, ICloneable, EPControl.IPropertyIndexer
	{
		public static EventParamsList ToEventParamsList(object p)
		{
			if (p != null && p is EventParamsList) 
				return (EventParamsList)p;
			else
				return new EventParamsList();
		}

		public PropEventParams(): base()
		{
			oValue = new EventParamsList();
		}
		public PropEventParams(object p)
		{
			oValue = ToEventParamsList(p);
		}
	
		/// <summary>
		/// Only an EventParamsList is accepted; other values return false and keep the current
		/// list.
		/// </summary>
		public override bool setProperty(object oVal)
		{
			if (PropEventParamsDesc.IsValidValue(oVal))
			{
				this.oValue = oVal;
				return true;
			}
			else return false;
		}
		public override bool IsMultipleValued()
		{
			return true;
		}
		/// <summary>
		/// The key's Parent text names the event and its AdditionalID text names the argument. Both
		/// must be non-null, otherwise nothing is written and false is returned.
		/// </summary>
		public override bool setProperty(object key, object oVal)
		{
			EPControl.PropertyIndexer index = key as EPControl.PropertyIndexer;
			if (index != null)
			{
				EventParamsList paramsList = ToEventParamsList(oValue);
				if (index.Parent != null && index.AdditionalID != null)
				{
					paramsList.SetEventParameter(index.Parent.ToString(), index.AdditionalID.ToString(), oVal);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Uses the same two-part key as setProperty. It returns null for an incomplete key or an
		/// unknown event or argument.
		/// </summary>
		public override object getCoreValue(object key)
		{
			EPControl.PropertyIndexer index = key as EPControl.PropertyIndexer;
			if (index != null && index.Parent != null && index.AdditionalID != null)
			{
				EventParamsList paramsList = ToEventParamsList(this.oValue);
				return paramsList.GetEventParameter(index.Parent.ToString(), index.AdditionalID.ToString());
			}
			return null;
		}
		#region ISerializable Members
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			// ToEventParamsList makes sure an EventParamsList is written under "c" even when
			// oValue holds something else.
			EventParamsList paramsList = ToEventParamsList(oValue);
			info.AddValue("c", paramsList, typeof(EventParamsList));
		}

		protected PropEventParams(SerializationInfo info, StreamingContext context): base(info, context)
		{
			this.oValue = info.GetValue("c", typeof(EventParamsList));
		}

		#endregion
		#region ICloneable Members

		public object Clone()
		{
			return this.Clone2();
		}

		#endregion
		#region IPropertyIndexer Members

		public bool AsProperty
		{
			get
			{
				return false;
			}
		}

		public string IndexerName
		{
			get
			{
				return null;
			}
		}

		public void OnLoad()
		{
		}

		public int IconType
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Keyed by event name, so two events with the same name make Hashtable.Add throw.
		/// </summary>
		public Hashtable ValueCollection
		{
			get
			{
				Hashtable ht = new Hashtable();
				EventParamsList eps = ToEventParamsList(oValue);
				for (int i = 0, c = eps.EventCount; i < c; i++)
				{
					ht.Add(eps.GetParameters(i).EventName, eps.GetParameters(i));
				}
				return ht;
			}
		}

		public bool TypeInEdit
		{
			get
			{
				return false;
			}
		}

		public object SelectIndex(System.Windows.Forms.Form caller, object indexer)
		{
			return null;
		}

		public EPControl.clsPropertyDesc CreateValueDescObject(object AdditionalID)
		{
			return new EPControl.clsPropertyDesc();
		}

		#endregion
	}
	public class PropEventParamsDesc: EPControl.clsPropertyDesc, ICloneable
	{
		protected override void clsInit()
		{
			objProperty = new PropEventParams();
		}
		public PropEventParamsDesc(): base()
		{
		}
		public PropEventParamsDesc(int idx, bool common, object sample): base(idx, common, sample)
		{
		}
		#region clsPropertyDesc members
		/// <summary>
		/// Accepts only an EventParamsList; PropEventParams.setProperty uses this check.
		/// </summary>
		public static bool IsValidValue(Object v)
		{
			if (v != null) if (v is EventParamsList) return true;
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
		#endregion
		#region ICloneable 멤버
		object ICloneable.Clone()
		{
			return this.Clone2();
		}
		#endregion
	}

	#endregion
}
