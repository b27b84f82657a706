/*
 * A modal dialog that lets the user choose a value and its type. The value can be text converted
 * to one of the listed basic types, the current value of another performer's property, or a value
 * picked in dlgObjValue. The caller calls LoadData first, shows the dialog, and after OK reads
 * objType and objRet. Every handler updates those two shared fields. When OK is pressed, the list
 * box selection decides whether the text is converted or objRet is returned as it stands.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

using EPControl;

namespace Performer
{
	/// <summary>
	/// Summary description for dlgObject.
	/// </summary>
	public class dlgObject : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblData;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtData;
		private System.Windows.Forms.Button btProp;
		/// <summary>
		/// objRet and objType are the dialog's result. The caller reads them after the dialog
		/// closes with OK.
		/// </summary>
		public  object    objRet = null;
		public  Type      objType;
		/// <summary>
		/// This is set by btProp_Click and used by btSelect_Click. While it is null, the "..."
		/// button does nothing.
		/// </summary>
		private clsPropertyDesc propDesc        = null;
		private System.Windows.Forms.Button btSelect;
		private System.Windows.Forms.Button btGac;
	
		private System.Windows.Forms.Button btDLL;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public dlgObject()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Every item must be a Type, because LoadData, the selection handler and btOK_Click
			// all cast items back to Type.
			listBox1.Items.Add(typeof(string));
			listBox1.Items.Add(typeof(bool));
			listBox1.Items.Add(typeof(byte));
			listBox1.Items.Add(typeof(char));
			listBox1.Items.Add(typeof(short));
			listBox1.Items.Add(typeof(int));
			listBox1.Items.Add(typeof(long));
			listBox1.Items.Add(typeof(float));
			listBox1.Items.Add(typeof(ushort));
			listBox1.Items.Add(typeof(uint));
			listBox1.Items.Add(typeof(ulong));
			listBox1.Items.Add(typeof(sbyte));
			listBox1.Items.Add(typeof(DateTime));
			listBox1.Items.Add(typeof(decimal));
			listBox1.Items.Add(typeof(double));

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.lblData = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblType = new System.Windows.Forms.Label();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtData = new System.Windows.Forms.TextBox();
			this.btProp = new System.Windows.Forms.Button();
			this.btGac = new System.Windows.Forms.Button();
			this.btSelect = new System.Windows.Forms.Button();
			this.btDLL = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(176, 432);
			this.btOK.Name = "btOK";
			this.btOK.TabIndex = 0;
			this.btOK.Text = "OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(264, 432);
			this.btCancel.Name = "btCancel";
			this.btCancel.TabIndex = 1;
			this.btCancel.Text = "Cancel";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(32, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(31, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Data:";
			// 
			// lblData
			// 
			this.lblData.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblData.Location = new System.Drawing.Point(104, 24);
			this.lblData.Name = "lblData";
			this.lblData.Size = new System.Drawing.Size(232, 23);
			this.lblData.TabIndex = 3;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(32, 80);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(33, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Type:";
			// 
			// lblType
			// 
			this.lblType.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblType.Location = new System.Drawing.Point(104, 72);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(232, 64);
			this.lblType.TabIndex = 5;
			// 
			// listBox1
			// 
			this.listBox1.BackColor = System.Drawing.SystemColors.InactiveCaption;
			this.listBox1.IntegralHeight = false;
			this.listBox1.Location = new System.Drawing.Point(104, 168);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(232, 160);
			this.listBox1.TabIndex = 6;
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(104, 144);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(95, 16);
			this.label3.TabIndex = 7;
			this.label3.Text = "Select a data type";
			// 
			// txtData
			// 
			this.txtData.Location = new System.Drawing.Point(104, 48);
			this.txtData.Name = "txtData";
			this.txtData.Size = new System.Drawing.Size(232, 20);
			this.txtData.TabIndex = 8;
			this.txtData.Text = "";
			// 
			// btProp
			// 
			this.btProp.Location = new System.Drawing.Point(104, 336);
			this.btProp.Name = "btProp";
			this.btProp.Size = new System.Drawing.Size(200, 23);
			this.btProp.TabIndex = 9;
			this.btProp.Text = "Use a property data type";
			this.btProp.Click += new System.EventHandler(this.btProp_Click);
			// 
			// btGac
			// 
			this.btGac.Location = new System.Drawing.Point(104, 360);
			this.btGac.Name = "btGac";
			this.btGac.Size = new System.Drawing.Size(232, 23);
			this.btGac.TabIndex = 10;
			this.btGac.Text = "Use a .NET 1.1 built-in data type";
			this.btGac.Click += new System.EventHandler(this.btGac_Click);
			// 
			// btSelect
			// 
			this.btSelect.Enabled = false;
			this.btSelect.Location = new System.Drawing.Point(304, 336);
			this.btSelect.Name = "btSelect";
			this.btSelect.Size = new System.Drawing.Size(32, 23);
			this.btSelect.TabIndex = 11;
			this.btSelect.Text = "...";
			this.btSelect.Click += new System.EventHandler(this.btSelect_Click);
			// 
			// btDLL
			// 
			this.btDLL.Location = new System.Drawing.Point(104, 384);
			this.btDLL.Name = "btDLL";
			this.btDLL.Size = new System.Drawing.Size(232, 23);
			this.btDLL.TabIndex = 12;
			this.btDLL.Text = "Use a custom data type";
			this.btDLL.Click += new System.EventHandler(this.btDLL_Click);
			// 
			// dlgObject
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(370, 464);
			this.Controls.Add(this.btDLL);
			this.Controls.Add(this.btSelect);
			this.Controls.Add(this.btGac);
			this.Controls.Add(this.btProp);
			this.Controls.Add(this.txtData);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.lblType);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblData);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "dlgObject";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Choose Data";
			this.ResumeLayout(false);

		}
		#endregion

		public void LoadData(Type tp, object data)
		{
			
			// A null type falls back to string. String is a listed item, so the text box is
			// enabled.
			if (tp == null)  tp = typeof(string);
			lblType.Text  = tp.ToString();
			txtData.Enabled = false;

			listBox1.SelectedIndex = -1;
			// The text box is enabled only when the type is in the list. For example,
			// typeof(DateTime) selects index 12. Setting SelectedIndex also runs
			// listBox1_SelectedIndexChanged, which writes the same type back.
			for(int i = 0; i < listBox1.Items.Count; i++)
			{
				if (tp.Equals((Type)listBox1.Items[i]))
				{
					listBox1.SelectedIndex = i;
					txtData.Enabled = true;
					break;
				}
			}

			if (data == null)
			{
				txtData.Text  = "";
				lblData.Text  = "";
			}
			else
			{
				lblData.Text = data.ToString();
				txtData.Text = lblData.Text;
			}
			objType = tp;
			// The data is stored unchanged. If no list item is selected, OK returns exactly this
			// value.
			objRet = data;

		}

		private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Code sets SelectedIndex to -1 in several places, and this handler fires then too.
			// The early return keeps objType as it was.
			if (listBox1.SelectedIndex < 0)  return;
			objType = (Type)listBox1.Items[listBox1.SelectedIndex];
			lblType.Text = objType.ToString();
			txtData.Enabled = true;
		}

		private void btProp_Click(object sender, System.EventArgs e)
		{
			clsPropPerformerPropDesc ppp = new clsPropPerformerPropDesc();

			// This is the starting value shown in the property selection dialog, and it may be
			// null.
			object ob = ppp.objProperty.getCoreValue() as clsPerformerProp;
			clsPerformerProp  pp;

			if (!ppp.showSelectionDialog(this, ref ob))  return;
			pp = ob as clsPerformerProp;

			// If no performer matches the chosen page and performer IDs, the dialog keeps its
			// previous state.
			IPerformer per = clsAppGlobals.RequestFindPerformer(pp.PageID, pp.PerformerID, true, false);
			if (per == null)
			{
				return ;
			}

			propDesc = per.GetDescObject(pp.PropertyID).Clone2();
			// When no descriptor comes back, the "..." button is disabled, so btSelect_Click has
			// nothing to act on.
			if (propDesc == null)  
			{
				btSelect.Enabled = false;
				return ;
			}

			ob = propDesc.objProperty.getCoreValue();
			if (ob != null)
			{
				objRet = ob;
				objType = ob.GetType();
				
				lblType.Text = objType.ToString();
				
				// Clearing the selection makes OK keep objRet unless the value's type is one of
				// the listed basic types, in which case the typed text, which starts as the
				// property's value, is converted instead.
				listBox1.SelectedIndex = -1;
				txtData.Enabled        = false;
				lblData.Text = objRet.ToString();
				txtData.Text = lblData.Text;
				
				for(int i = 0; i < listBox1.Items.Count; i++)
				{
					if (objType.Equals((Type)listBox1.Items[i]))
					{
						listBox1.SelectedIndex = i;
						txtData.Enabled = true;
						break;
					}
				}
			}


			// In-place editing can enable the text box even for a type that is not in the list.
			// With no selection, however, OK ignores the text.
			if (propDesc.allowInPlaceEditing())
			{
				txtData.Enabled = true;
			}

			btSelect.Enabled = propDesc.useSelectionDialog();

		}

		private void btSelect_Click(object sender, System.EventArgs e)
		{
			if (propDesc == null)  return ;
			if (!propDesc.useSelectionDialog()) return;

			object ob = propDesc.objProperty.getCoreValue();

			// After the selection dialog, the value is read again from the property rather than
			// taken from ob.
			if (propDesc.showSelectionDialog(this, ref ob))
			{
				objRet = propDesc.objProperty.getCoreValue();
			}
		}

		private void btGac_Click(object sender, System.EventArgs e)
		{
			dlgObjValue dlg = new dlgObjValue();
			// The two handlers differ only in the nType value they pass to dlgObjValue.
			dlg.nType = 1;
			if (dlg.ShowDialog(this) != DialogResult.OK)
			{
				dlg.Dispose();
				return;
			}

			objRet  = dlg.objRet;
			objType = dlg.objType;
			dlg.Dispose();
	
			lblData.Text = objRet.ToString();
			txtData.Enabled = false;
			lblType.Text = objType.ToString();
			// Clearing the selection means OK returns objRet without converting the text, which is
			// why the text box is disabled.
			listBox1.SelectedIndex = -1;
		}

		private void btDLL_Click(object sender, System.EventArgs e)
		{
			dlgObjValue dlg = new dlgObjValue();
			dlg.nType = 0;
			if (dlg.ShowDialog(this) != DialogResult.OK)
			{
				dlg.Dispose();
				return;
			}
		
			objRet  = dlg.objRet;
			objType = dlg.objType;
			dlg.Dispose();
	
			lblData.Text = objRet.ToString();
			txtData.Enabled = false;
			lblType.Text = objType.ToString();
			listBox1.SelectedIndex = -1;
		}
		private void btOK_Click(object sender, System.EventArgs e)
		{
			// Suppose int is selected and the text is "42". If Convert reports success through tf,
			// the dialog closes with OK. If not, it stays open, but objRet still holds whatever
			// Convert returned.
			if (listBox1.SelectedIndex >= 0)
			{
				objType = (Type)listBox1.Items[listBox1.SelectedIndex];
				
				bool tf;
				objRet = Performer.Convert(txtData.Text, objType, out tf);

				if (tf)
				{
					DialogResult = DialogResult.OK;
					Close();
				}
			}
			else
			{
				// With nothing selected, OK returns the value set by LoadData, btProp_Click,
				// btSelect_Click or dlgObjValue.
				DialogResult = DialogResult.OK;
				Close();
			}
				
		}
	}
}
