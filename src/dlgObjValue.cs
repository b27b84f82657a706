/*
 * Load fills the type list according to nType. Browsing replaces the list with one assembly's
 * types. Selecting an entry sets objType and loads that type into the editor, and OK reads the
 * edited value into objRet. The caller reads objType and objRet after the dialog closes with OK.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using EPControl;

namespace Performer
{
	/// <summary>
	/// Lets the user pick a type, from the framework's own assemblies (nType 1) or from an
	/// assembly file (nType 0), and edit a value of it in an ObjEditor.
	/// </summary>
	public class dlgObjValue : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtAssembly;
		private System.Windows.Forms.Button btBrowse;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Label label2;
		private ObjEditor objEditor1;
		/// <summary>
		/// Read in Load, so it must be set before the dialog is shown.
		/// </summary>
		public  int       nType = 1;
		public  object    objRet = null;
		public  Type      objType = null;

		private System.ComponentModel.Container components = null;

		public dlgObjValue()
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
			this.label1 = new System.Windows.Forms.Label();
			this.txtAssembly = new System.Windows.Forms.TextBox();
			this.btBrowse = new System.Windows.Forms.Button();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.objEditor1 = new ObjEditor();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.TabIndex = 0;
			this.label1.Text = "Assembly:";
			// 
			// txtAssembly
			// 
			this.txtAssembly.Location = new System.Drawing.Point(88, 16);
			this.txtAssembly.Name = "txtAssembly";
			this.txtAssembly.ReadOnly = true;
			this.txtAssembly.Size = new System.Drawing.Size(232, 20);
			this.txtAssembly.TabIndex = 1;
			this.txtAssembly.Text = "";
			// 
			// btBrowse
			// 
			this.btBrowse.Location = new System.Drawing.Point(328, 16);
			this.btBrowse.Name = "btBrowse";
			this.btBrowse.Size = new System.Drawing.Size(32, 23);
			this.btBrowse.TabIndex = 2;
			this.btBrowse.Text = "...";
			this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
			// 
			// listBox1
			// 
			this.listBox1.IntegralHeight = false;
			this.listBox1.Location = new System.Drawing.Point(16, 48);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(344, 200);
			this.listBox1.TabIndex = 3;
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(16, 256);
			this.label2.Name = "label2";
			this.label2.TabIndex = 4;
			this.label2.Text = "Value:";
			// 
			// objEditor1
			// 
			this.objEditor1.Location = new System.Drawing.Point(16, 280);
			this.objEditor1.Name = "objEditor1";
			this.objEditor1.Size = new System.Drawing.Size(344, 136);
			this.objEditor1.TabIndex = 5;
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(200, 432);
			this.btOK.Name = "btOK";
			this.btOK.TabIndex = 6;
			this.btOK.Text = "OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(288, 432);
			this.btCancel.Name = "btCancel";
			this.btCancel.TabIndex = 7;
			this.btCancel.Text = "Cancel";
			// 
			// dlgObjValue
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(376, 464);
			this.Controls.Add(this.objEditor1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.btBrowse);
			this.Controls.Add(this.txtAssembly);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "dlgObjValue";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Choose a data type";
			this.Load += new System.EventHandler(this.dlgObjValue_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void dlgObjValue_Load(object sender, System.EventArgs e)
		{
			// Built-in types come from the framework's own assemblies; a custom type needs a file.
			btBrowse.Enabled = (nType == 0);
			if (nType == 1)
			{
				txtAssembly.Text = ".NET Framework";
				// The assemblies that hold object, Uri, Point and Form.
				loadTypes(new Assembly[] { typeof(object).Assembly, typeof(Uri).Assembly, typeof(Point).Assembly, typeof(Form).Assembly });
			}
		}

		private void btBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Assemblies (*.dll;*.exe)|*.dll;*.exe";
			if (dlg.ShowDialog(this) != DialogResult.OK) return;
			try
			{
				// If loading or listing fails, the message is shown, and the list and path box
				// keep their old contents.
				loadTypes(new Assembly[] { Assembly.LoadFrom(dlg.FileName) });
				txtAssembly.Text = dlg.FileName;
			}
			catch (Exception err)
			{
				MessageBox.Show(this, clsAppGlobals.FormExceptionMessage(err), Text);
			}
		}

		/// <summary>
		/// Lists the public types that can have a value, by full name.
		/// </summary>
		private void loadTypes(Assembly[] asms)
		{
			ArrayList names = new ArrayList();
			ArrayList types = new ArrayList();
			for (int i = 0; i < asms.Length; i++)
			{
				Type[] ts = asms[i].GetExportedTypes();
				for (int k = 0; k < ts.Length; k++)
				{
					// Abstract classes (static ones included), interfaces and open generic types
					// are left out.
					if (ts[k].IsAbstract || ts[k].IsInterface || ts[k].ContainsGenericParameters) continue;
					names.Add(ts[k].FullName);
					types.Add(ts[k]);
				}
			}
			string[] sNames = (string[])names.ToArray(typeof(string));
			Type[] tps = (Type[])types.ToArray(typeof(Type));
			// Sorts the Type array by full name in step with the name array; the list then shows
			// the Type objects themselves.
			Array.Sort(sNames, tps);
			listBox1.BeginUpdate();
			listBox1.Items.Clear();
			listBox1.Items.AddRange(tps);
			listBox1.EndUpdate();
		}

		private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listBox1.SelectedIndex < 0) return;
			// objType holds the new selection even if the editor fails to load it.
			objType = (Type)listBox1.Items[listBox1.SelectedIndex];
			try
			{
				objEditor1.LoadData(objType.Name, 0, objType);
			}
			catch (Exception err)
			{
				clsAppGlobals.NotifyException(this, err);
			}
		}

		/// <summary>
		/// OK needs a chosen type with a value.
		/// </summary>
		private void btOK_Click(object sender, System.EventArgs e)
		{
			// Without a type, or when the editor returns null, the dialog stays open; Cancel
			// closes it through CancelButton.
			if (objType == null) return;
			objRet = objEditor1.GetData();
			if (objRet == null) return;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
