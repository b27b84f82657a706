using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Performer
{
	/// <summary>
	/// Summary description for ObjEditor.
	/// </summary>
	public class ObjEditor : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.PropertyGrid propertyGrid1;

		private System.ComponentModel.Container components = null;

		private Type objType = null;
		private Object objData = null;
		private ValueWrapper bag = null;
		private string sName = "";
		private int nId = 0;

		public ObjEditor()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.CommandsVisibleIfAvailable = true;
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.LargeButtons = false;
            this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(304, 32);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.Text = "propertyGrid1";
            this.propertyGrid1.ToolbarVisible = false;
            this.propertyGrid1.ViewBackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid1.ViewForeColor = System.Drawing.SystemColors.WindowText;
            // 
            // ObjEditor
            // 
            this.Controls.Add(this.propertyGrid1);
            this.Name = "ObjEditor";
            this.Size = new System.Drawing.Size(304, 32);
            this.Resize += new System.EventHandler(this.ObjEditor_Resize);
            this.ResumeLayout(false);
        }

		private void ObjEditor_Resize(object sender, System.EventArgs e)
		{
			// Keeps the grid filling the control, which sets no docking.
			propertyGrid1.Size = ClientSize;
		}

		private void loadData()
		{
			bool useProp = false;


			// If data object does not match type, then make
			// an ew instance of that type as data
			if(objData != null) {
				// Only an exact type match keeps the data; a subclass instance is dropped and
				// replaced.
				if(!objType.Equals(objData.GetType())) {
					objData = null;
				}
			}

			// Check of this type has an editor, if it
			// if def an objed class, just use UITypeEditor
			if(objType.IsClass && !objType.IsValueType) {
				// Classes lacking a UITypeEditor are edited directly; value types and classes with
				// an editor go through the wrapper.
				if(TypeDescriptor.GetEditor(objType, typeof(System.Drawing.Design.UITypeEditor)) == null) {
					useProp = true;
				}
			}

			// Well if its an object and it has not
			// an editor use the property grid to edit
			// it, or else use the wrapper
			if(useProp) {
				// If this object is null, create a new
				// one
				if(objData == null) {
					objData = ValueWrapper.CreateObject(this.objType, new System.Collections.Hashtable());
				}
				propertyGrid1.SelectedObject = objData;

			} else {
				// Use the property grid for array/value types
				bag = new ValueWrapper(sName);
				if(objData != null) {
					bag.Data = objData;
				} else {
					bag.SetType(objType);
				}
				propertyGrid1.SelectedObject = bag;
			}
		}


		public void LoadData(string name, int id, Type tp)
		{
			if(tp == null) {
				throw new Exception("Data Type cannot be null...");
			}
			this.sName = name;
			this.nId   = id;
			// Earlier data is not cleared, so loadData keeps it when its type is exactly tp.
			this.objType = tp;

			loadData();
		}

		public void LoadData(string name, int id, Object v)
		{
			if(v == null) {
				throw new Exception("Data cannot be null.");
			}
			this.sName = name;
			this.nId   = id;

			this.objData = v;
			// The type comes from the value, so loadData never discards it.
			this.objType = v.GetType();
			
			loadData();
		}


		public object GetData()
		{
			// Return the selected object
			if(propertyGrid1.SelectedObject is ValueWrapper) {
				ValueWrapper wd = (ValueWrapper)propertyGrid1.SelectedObject;
				// Callers get the wrapped value, not the wrapper.
				return wd.Data;
			} 
			return propertyGrid1.SelectedObject;
		}
	}
}
