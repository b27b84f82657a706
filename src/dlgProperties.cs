/*
 * LoadData clones the performer into pr and showValues lists each property as name = value.
 * Selecting a property enables whichever of in-place text, a selection list or its own editor it
 * supports. Every change goes to pr and then redraws the list. OK and Cancel only set
 * DialogResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EPControl;

namespace Performer
{
	/// <summary>
	/// Edits the properties of a copy of a performer; on OK the caller takes the copy from pr.
	/// </summary>
	public class dlgProperties : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtValue;
		private System.Windows.Forms.Button btSet;
		private System.Windows.Forms.ComboBox cbValues;
		private System.Windows.Forms.Button btEdit;
		public  Performer pr = null;

		private System.ComponentModel.Container components = null;

		public dlgProperties()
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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.btSet = new System.Windows.Forms.Button();
			this.cbValues = new System.Windows.Forms.ComboBox();
			this.btEdit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listBox1
			// 
			this.listBox1.IntegralHeight = false;
			this.listBox1.Location = new System.Drawing.Point(16, 16);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(344, 248);
			this.listBox1.TabIndex = 0;
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(16, 280);
			this.label1.Name = "label1";
			this.label1.TabIndex = 1;
			this.label1.Text = "Value:";
			// 
			// txtValue
			// 
			this.txtValue.Enabled = false;
			this.txtValue.Location = new System.Drawing.Point(64, 280);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(216, 20);
			this.txtValue.TabIndex = 2;
			this.txtValue.Text = "";
			// 
			// btSet
			// 
			this.btSet.Enabled = false;
			this.btSet.Location = new System.Drawing.Point(288, 280);
			this.btSet.Name = "btSet";
			this.btSet.Size = new System.Drawing.Size(72, 23);
			this.btSet.TabIndex = 3;
			this.btSet.Text = "Set";
			this.btSet.Click += new System.EventHandler(this.btSet_Click);
			// 
			// cbValues
			// 
			this.cbValues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbValues.Enabled = false;
			this.cbValues.Location = new System.Drawing.Point(64, 312);
			this.cbValues.Name = "cbValues";
			this.cbValues.Size = new System.Drawing.Size(216, 21);
			this.cbValues.TabIndex = 4;
			this.cbValues.SelectionChangeCommitted += new System.EventHandler(this.cbValues_SelectionChangeCommitted);
			// 
			// btEdit
			// 
			this.btEdit.Enabled = false;
			this.btEdit.Location = new System.Drawing.Point(288, 312);
			this.btEdit.Name = "btEdit";
			this.btEdit.Size = new System.Drawing.Size(72, 23);
			this.btEdit.TabIndex = 5;
			this.btEdit.Text = "Edit...";
			this.btEdit.Click += new System.EventHandler(this.btEdit_Click);
			// 
			// btOK
			// 
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Location = new System.Drawing.Point(200, 352);
			this.btOK.Name = "btOK";
			this.btOK.TabIndex = 6;
			this.btOK.Text = "OK";
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(288, 352);
			this.btCancel.Name = "btCancel";
			this.btCancel.TabIndex = 7;
			this.btCancel.Text = "Cancel";
			// 
			// dlgProperties
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(376, 384);
			this.Controls.Add(this.btEdit);
			this.Controls.Add(this.cbValues);
			this.Controls.Add(this.btSet);
			this.Controls.Add(this.txtValue);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "dlgProperties";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Properties";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The copy is made from the performer's current values, so Cancel leaves it untouched.
		/// </summary>
		public void LoadData(Performer p)
		{
			// CheckInit runs on the original before it is cloned.
			p.CheckInit();
			pr = (Performer)p.Clone();
			Text = p.InstanceName;
			showValues();
		}

		private void showValues()
		{
			int sel = listBox1.SelectedIndex;
			listBox1.BeginUpdate();
			listBox1.Items.Clear();
			for (int i = 0; i < pr.Count; i++)
			{
				listBox1.Items.Add(pr.GetPropertyName(i) + " = " + pr.GetDescObject(i).ToDispString());
			}
			listBox1.EndUpdate();
			// Clear leaves the index at -1, so restoring it raises SelectedIndexChanged again,
			// which refreshes the value box and choices for the new value.
			listBox1.SelectedIndex = sel;
		}

		/// <summary>
		/// Offers the ways the selected property can be changed; read-only ones offer none.
		/// </summary>
		private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			clsPropertyDesc d = pr.GetDescObject(listBox1.SelectedIndex);
			bool bEdit = d != null && !d.bReadOnly;
			// Read-only properties and a missing description disable all three ways of editing.
			txtValue.Enabled = btSet.Enabled = bEdit && d.allowInPlaceEditing();
			txtValue.Text = (d == null) ? "" : d.ToDispString();
			btEdit.Enabled = bEdit && d.useSelectionDialog();
			cbValues.Items.Clear();
			stPropertySelection[] sels = (d == null) ? null : d.GetSelectionList();
			cbValues.Enabled = bEdit && sels != null && sels.Length > 0;
			if (cbValues.Enabled)
			{
				for (int i = 0; i < sels.Length; i++)
					cbValues.Items.Add(sels[i].sName);
				// The combo is filled in selection-list order, so SelectIndex positions it on the
				// current value.
				cbValues.SelectedIndex = d.SelectIndex();
			}
		}

		/// <summary>
		/// Typed text is converted to the type of the value it replaces.
		/// </summary>
		private void btSet_Click(object sender, System.EventArgs e)
		{
			int i = listBox1.SelectedIndex;
			object v = pr.GetDescObject(i).objProperty.getCoreValue();
			object vNew = txtValue.Text;
			try
			{
				bool bOK = true;
				// Null and string values take the text as typed; others are converted to the
				// current value's type, for example text 12 for an int property becomes the int
				// 12. A failed conversion without an exception returns and keeps the old value.
				if (v != null && !(v is string))
					vNew = Performer.Convert(txtValue.Text, v.GetType(), out bOK);
				if (!bOK) return;
			}
			catch (Exception err)
			{
				MessageBox.Show(this, clsAppGlobals.FormExceptionMessage(err), Text);
				return;
			}
			pr.setProperty(i, null, vNew);
			showValues();
		}

		private void cbValues_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			int i = listBox1.SelectedIndex;
			if (cbValues.SelectedIndex < 0) return;
			// The combo's index matches the selection list's, since the combo was filled from
			// GetSelectionList in the same order.
			pr.setProperty(i, null, pr.GetDescObject(i).GetSelectionList()[cbValues.SelectedIndex].Value);
			showValues();
		}

		/// <summary>
		/// The property's own editor changes the property itself.
		/// </summary>
		private void btEdit_Click(object sender, System.EventArgs e)
		{
			clsPropertyDesc d = pr.GetDescObject(listBox1.SelectedIndex);
			object v = d.objProperty.getCoreValue();
			// v is not applied here; the list is only redrawn when the editor reports a change.
			if (d.showSelectionDialog(this, ref v))
				showValues();
		}
	}
}
