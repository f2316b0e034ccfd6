/*
 * Small dialog that asks whether an action applies to the selected items only or to all items. The
 * constructor checks the radio button for the given choice. OK copies the checked button into
 * ChooseResult, sets DialogResult.OK and closes, while Cancel only closes. Callers should check
 * the dialog result before reading ChooseResult, which otherwise stays SelectedItemsOnly whatever
 * was passed in.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LANRIVEX.Components
{
	/// <summary>
	/// Summary description for frmChooseSelectionOrAll.
	/// </summary>
	public class frmChooseSelectionOrAll : LANRIVEX.Components.frmLanrivexBaseForm
	{
		public enum ChooseResults
		{
			SelectedItemsOnly = 0,
			AllItems = 1,
		}

		/// <summary>
		/// Written only by btnOK_Click; the constructor argument sets the radio buttons, not this
		/// field.
		/// </summary>
		private ChooseResults chooseResult = ChooseResults.SelectedItemsOnly;
		public ChooseResults ChooseResult
		{
			get 
			{
				return chooseResult;
			}
		}
		private System.Windows.Forms.RadioButton raSelectionOnly;
		private System.Windows.Forms.RadioButton raAllItems;
		private LANRIVEX.Components.BButton btnCancel;
		private LANRIVEX.Components.BButton btnOK;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public frmChooseSelectionOrAll(ChooseResults _chooseResult)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();


			switch (_chooseResult)
			{
				case ChooseResults.AllItems:
					raAllItems.Checked = true;
					break;
				case ChooseResults.SelectedItemsOnly:
					raSelectionOnly.Checked = true;
					break;
				default:
					break;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChooseSelectionOrAll));
			this.raSelectionOnly = new System.Windows.Forms.RadioButton();
			this.raAllItems = new System.Windows.Forms.RadioButton();
			this.btnCancel = new LANRIVEX.Components.BButton();
			this.btnOK = new LANRIVEX.Components.BButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// raSelectionOnly
			// 
			this.raSelectionOnly.AutoSize = true;
			this.raSelectionOnly.Checked = true;
			this.raSelectionOnly.Location = new System.Drawing.Point(17, 20);
			this.raSelectionOnly.Name = "raSelectionOnly";
			this.raSelectionOnly.Size = new System.Drawing.Size(93, 17);
			this.raSelectionOnly.TabIndex = 0;
			this.raSelectionOnly.TabStop = true;
			this.raSelectionOnly.Text = "Alleen selectie";
			this.raSelectionOnly.UseVisualStyleBackColor = true;
			// 
			// raAllItems
			// 
			this.raAllItems.AutoSize = true;
			this.raAllItems.Location = new System.Drawing.Point(142, 20);
			this.raAllItems.Name = "raAllItems";
			this.raAllItems.Size = new System.Drawing.Size(69, 17);
			this.raAllItems.TabIndex = 1;
			this.raAllItems.Text = "Alle items";
			this.raAllItems.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(167, 75);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Annuleren";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(86, 75);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.raSelectionOnly);
			this.groupBox1.Controls.Add(this.raAllItems);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(230, 50);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// frmChooseSelectionOrAll
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(256, 112);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmChooseSelectionOrAll";
			this.Text = " Maak een keuze";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (raSelectionOnly.Checked)
			{
				this.chooseResult = ChooseResults.SelectedItemsOnly;
			}
			else
			{
				this.chooseResult = ChooseResults.AllItems;
			}

			this.DialogResult = DialogResult.OK;
			// Close this dialog...
			this.Close();

		}

		/// <summary>
		/// No DialogResult is set, so a modal ShowDialog call returns Cancel.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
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
	}

}
