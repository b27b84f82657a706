// Stand-in for the host framework that loads the Performer plug-in: the host's page, a form that
// holds performers, and the design-time overlay form. Not the host itself.
using System;
using System.Windows.Forms;

namespace EPControl
{
	public class EPForm : Form, IPerformer
	{
		private int nID = 0;
		private int nParentID = 0;
		public IPerformer[] Children = new IPerformer[0];

		public int ID
		{	get
			{	return nID;	}
			set
			{	nID = value;	}
		}
		public int ParentID
		{	get
			{	return nParentID;	}
			set
			{	nParentID = value;	}
		}
		public string InstanceName
		{	get
			{	return Name;	}
			set
			{	Name = value;	}
		}
		public string GetPropertyName( int index )
		{	return "";
		}
		public clsPropertyDesc GetDescObject( int index )
		{	return null;
		}
		public void DO( clsAction objAction , object sender , EPSTDEventArgs e )
		{
		}
	}
	/// <summary>
	/// A borderless form laid over a control at design time, so that it takes the mouse and keys.
	/// </summary>
	public class frmDesign : Form
	{
		public void SetOwner2( Control c )
		{	FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			Owner = c.FindForm();
		}
	}
}
