using Janus.Windows.CalendarCombo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.EditControls;

namespace LANRIVEX.Components
{
    public class frmLanrivexBaseForm : Form
    {
        #region Private private
        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.ImageList imgFrmLanrivexBaseForm;

        private bool changeListeningInitialized = false;
        private bool somethingChanged = false;
        //allow changes in other form elements, just not direct in a grid
        private bool bInvolvesGridBySomethingChange = false;
        #endregion

        #region Control properties

        public bool InvolvesGridBySomethingChange
        {
            get
            {
                return bInvolvesGridBySomethingChange;
            }
            set
            {
                bInvolvesGridBySomethingChange = value;
            }
        }
        /// <summary>
        /// The button which will be called with ctrl-enter.
        /// </summary>
        private IButtonControl acceptButtonForSave;
        public IButtonControl AcceptButtonForSave
        {
            get
            {
                return acceptButtonForSave;
            }
            set
            {
                acceptButtonForSave = value;
            }
        }
        public bool SomethingChanged
        {
            get { return somethingChanged; }
            set
            {
                somethingChanged = value;
                if (acceptButtonForSave == null)
                    return;
                if (somethingChanged)
                {
                    ((Control)acceptButtonForSave).Enabled = true;
                }
                else
                {
                    ((Control)acceptButtonForSave).Enabled = false;
                }
            }
        }

        #endregion
        #region Constructors and destructor
        public frmLanrivexBaseForm()
        {
            InitializeComponent();

            switch (GeneralSettings.Style)
            {
                case eStyles.Office2007Blue:
                    Janus.Windows.Ribbon.OfficeFormAdorner colorScheme = new Janus.Windows.Ribbon.OfficeFormAdorner();

                    colorScheme.Form = this;
                    colorScheme.Office2007ColorScheme = Janus.Windows.Ribbon.Office2007ColorScheme.Blue;
                    this.BackColor = GeneralSettings.ColorLight;
                    break;
                case eStyles.Office2007Silver:
                    Janus.Windows.Ribbon.OfficeFormAdorner colorScheme2 = new Janus.Windows.Ribbon.OfficeFormAdorner();

                    colorScheme2.Form = this;
                    colorScheme2.Office2007ColorScheme = Janus.Windows.Ribbon.Office2007ColorScheme.Silver;
                    this.BackColor = GeneralSettings.ColorLight;
                    break;
                case eStyles.Woman:
                    Janus.Windows.Ribbon.OfficeFormAdorner colorScheme3 = new Janus.Windows.Ribbon.OfficeFormAdorner();

                    colorScheme3.Form = this;
                    colorScheme3.Office2007ColorScheme = Janus.Windows.Ribbon.Office2007ColorScheme.Custom;
                    colorScheme3.Office2007CustomColor = Color.YellowGreen;
                    this.BackColor = GeneralSettings.ColorLight;
                    break;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLanrivexBaseForm));
            this.imgFrmLanrivexBaseForm = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imgFrmLanrivexBaseForm
            // 
            this.imgFrmLanrivexBaseForm.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgFrmLanrivexBaseForm.ImageStream")));
            this.imgFrmLanrivexBaseForm.TransparentColor = System.Drawing.Color.Transparent;
            this.imgFrmLanrivexBaseForm.Images.SetKeyName(0, "");
            this.imgFrmLanrivexBaseForm.Images.SetKeyName(1, "");
            this.imgFrmLanrivexBaseForm.Images.SetKeyName(2, "disk.ico");
            // 
            // frmLanrivexBaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLanrivexBaseForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmLanrivexBaseForm";
            this.Shown += new System.EventHandler(this.frmLanrivexBaseForm_Shown);
            this.VisibleChanged += new System.EventHandler(this.frmCRMBaseForm_VisibleChanged);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmLanrivexBaseForm_FormClosed);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmCRMBaseForm_KeyUp);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmLanrivexBaseForm_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLanrivexBaseForm_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion
        public void InitChangeListening(Control currentControl)
        {
            changeListeningInitialized = true;
            if (currentControl.GetType() == typeof(Janus.Windows.GridEX.GridEX) && !bInvolvesGridBySomethingChange)
            {
                return;
            }
            if (currentControl.GetType() == typeof(LANRIVEXGrid) && !bInvolvesGridBySomethingChange)
            {
                return;
            }
            foreach (Control c in currentControl.Controls)
            {
                InitChangeListening(c);
            }
            currentControl.TextChanged += new System.EventHandler(currentControl_TextChanged);

            if (acceptButtonForSave != null)
            {
                ((Control)acceptButtonForSave).Click += new System.EventHandler(acceptButtonForSave_Click);
            }

            switch (currentControl.GetType().ToString())
            {
                case "System.Windows.Forms.TextBox":
                    ((TextBox)currentControl).TextChanged += new System.EventHandler(frmCRMBaseForm_TextChanged);
                    break;
                case "System.Windows.Forms.DateTimePicker":
                    ((DateTimePicker)currentControl).ValueChanged += new System.EventHandler(frmCRMBaseForm_ValueChanged);
                    break;
                case "System.Windows.Forms.NumericUpDown":
                    ((NumericUpDown)currentControl).ValueChanged += new System.EventHandler(frmCRMBaseForm_ValueChanged);
                    break;
                case "System.Windows.Forms.CheckBox":
                    ((CheckBox)currentControl).CheckedChanged += new System.EventHandler(frmCRMBaseForm_CheckedChanged);
                    break;
                case "System.Windows.Forms.RadioButton":
                    ((RadioButton)currentControl).CheckedChanged += new EventHandler(frmCRMBaseForm_CheckedChanged);
                    break;
                case "System.Windows.Forms.ComboBox":
                    ((ComboBox)currentControl).SelectedIndexChanged += new EventHandler(frmCRMBaseForm_SelectedIndexChanged);
                    ((ComboBox)currentControl).TextChanged += new EventHandler(frmCRMBaseForm_TextChanged);
                    break;
                case "LANRIVEX.Components.LANRIVEXNumericTextBox":
                    ((LANRIVEXNumericTextBox)currentControl).TextChanged += new EventHandler(frmCRMBaseForm_TextChanged);
                    break;
                case "LANRIVEX.Components.LANRIVEXComboBox":
                    ((UIComboBox)currentControl).SelectedIndexChanged += new EventHandler(frmCRMBaseForm_SelectedIndexChanged);
                    ((UIComboBox)currentControl).TextChanged += new EventHandler(frmCRMBaseForm_TextChanged);
                    break;
                case "System.Windows.Forms.TreeView":
                    ((TreeView)currentControl).AfterCheck += new System.Windows.Forms.TreeViewEventHandler(frmLanrivexBaseForm_AfterCheck);
                    break;
                case "Janus.Windows.CalendarCombo.CalendarCombo":
                    ((CalendarCombo)currentControl).ValueChanged += new System.EventHandler(frmLanrivexBaseForm_ValueChanged);
                    ((CalendarCombo)currentControl).CheckedChanged += new System.EventHandler(frmLanrivexBaseForm_ValueChanged);
                    break;
                case "Janus.Windows.EditControls.UICheckBox":
                case "LANRIVEX.Components.BCheckBox":
                    ((UICheckBox)currentControl).CheckedChanged += new System.EventHandler(frmCRMBaseForm_CheckedChanged);
                    break;
            }
        }

        private void frmLanrivexBaseForm_ValueChanged(object sender, EventArgs e)
        {
            if (acceptButtonForSave != null)
            {
                ((Control)acceptButtonForSave).Enabled = true;
                somethingChanged = true;
            }
        }

        private void frmLanrivexBaseForm_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (acceptButtonForSave != null)
            {
                ((Control)acceptButtonForSave).Enabled = true;
                somethingChanged = true;
            }
        }

        #region Change detection event handles
        private void acceptButtonForSave_Click(object sender, System.EventArgs e)
        {
        }

        private void currentControl_TextChanged(object sender, System.EventArgs e)
        {
            if (acceptButtonForSave != null)
            {
                ((Control)acceptButtonForSave).Enabled = true;
                somethingChanged = true;
            }
        }

        private void frmCRMBaseForm_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (acceptButtonForSave != null)
            {
                ((Control)acceptButtonForSave).Enabled = true;
                somethingChanged = true;
            }
        }

        private void frmCRMBaseForm_CheckedChanged(object sender, System.EventArgs e)
        {
            if (acceptButtonForSave != null)
            {
                ((Control)acceptButtonForSave).Enabled = true;
                somethingChanged = true;
            }
        }

        private void frmCRMBaseForm_ValueChanged(object sender, System.EventArgs e)
        {
            if (acceptButtonForSave != null)
            {
                ((Control)acceptButtonForSave).Enabled = true;
                somethingChanged = true;
            }
        }

        private void frmCRMBaseForm_TextChanged(object sender, System.EventArgs e)
        {
            if (acceptButtonForSave != null)
            {
                ((Control)acceptButtonForSave).Enabled = true;
                somethingChanged = true;
            }
        }
        #endregion
        #region Init change listening
        private void frmCRMBaseForm_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible && !changeListeningInitialized && !somethingChanged)
            {
                if (acceptButtonForSave != null)
                {
                    ((Control)acceptButtonForSave).Enabled = false;
                    if (((Control)acceptButtonForSave).Text.IndexOf("Opslaan en sluiten") > -1) ((Control)acceptButtonForSave).Text = ((Control)acceptButtonForSave).Text.Replace("Opslaan en sluiten", "Op&slaan en sluiten");
                    if (((Control)acceptButtonForSave).Text.IndexOf("Opslaan") > -1) ((Control)acceptButtonForSave).Text = ((Control)acceptButtonForSave).Text.Replace("Opslaan", "Op&slaan");
                }

                InitChangeListening(this);
            }
        }
        #endregion
        #region Keypreview and shortcuts
        private Control GetActiveControl(Control activeControl)
        {
            UserControl u = activeControl as UserControl;
            if (u != null)
                return GetActiveControl(u.ActiveControl);

            Janus.Windows.UI.Tab.UITabPage p = activeControl as Janus.Windows.UI.Tab.UITabPage;
            if (p != null)
                return GetActiveControl(p.ActiveControl);

            return activeControl;
        }

        internal void frmCRMBaseForm_KeyUp(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Return || e.KeyCode == Keys.S) && e.Control && acceptButtonForSave != null && ((Control)acceptButtonForSave).Visible && ((Control)acceptButtonForSave).Enabled)
            {
                //dit is omdat de enter key botton AcceptButton pakt | beter dan het event in objetpad in gevoegen
                IButtonControl buttonToRemember = this.AcceptButton;

                this.AcceptButton = acceptButtonForSave;

                this.AcceptButton.PerformClick();

                this.AcceptButton = buttonToRemember;

                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;

                Close();
            }
            else if (e.KeyCode == Keys.Return && AcceptButtonForSave != null)
            {
                //get control
                Control activeControl = GetActiveControl(this.ActiveControl);

                if (activeControl == null)
                    return;

                //textbox multiline
                TextBox textBox = activeControl as TextBox;
                if (textBox != null)
                {
                    if (textBox.Multiline)
                    {
                        return;
                    }
                }
                else
                {
                    //ALLE gridEX.EditControls
                    Janus.Windows.GridEX.EditControls.EditBox editBox = activeControl as Janus.Windows.GridEX.EditControls.EditBox;
                    if (editBox != null)
                    {
                        if (editBox.Multiline)
                        {
                            return;
                        }
                    }
                    else
                    {
                        //textbox multiline
                        BTextBox bTextBox = activeControl as BTextBox;
                        if (bTextBox != null)
                        {
                            if (bTextBox.Multiline)
                            {
                                return;
                            }
                        }
                        else
                        {
                            //textbox multiline
                            RichTextBox richTextBox = activeControl as RichTextBox;
                            if (richTextBox != null)
                            {
                                if (richTextBox.Multiline)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }

                Janus.Windows.GridEX.GridEX gridEX = activeControl as Janus.Windows.GridEX.GridEX;
                if (gridEX != null)
                    return;

                //zoek: eerste control met parent van lanrivex combobox eruit pikken
                if (activeControl.Parent != null)
                {
                    if (activeControl.Parent.GetType() == typeof(ComboBoxDbTable))
                        return;
                }

                //also no return for searching
                ComboBoxDbTable cbbTemp = activeControl as ComboBoxDbTable;
                if (cbbTemp != null)
                    return;

                e.Handled = true;

                SendKeys.Send("{TAB}");
            }
        }


        private void frmLanrivexBaseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK && acceptButtonForSave != null && somethingChanged && ((Control)acceptButtonForSave).Visible && ((Control)acceptButtonForSave).Enabled)
            {
                switch (MsgBox.Show("Wilt u de wijzigingen opslaan?", MessageBoxIcon.Question, MessageBoxButtons.YesNoCancel))
                {
                    //cancel they doenst want to close the form while doing something
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;

                    case DialogResult.No:
                        break;

                    case DialogResult.Yes:
                        //this is cause the enter key binds to acceptbutton
                        //these get directly back to the original
                        IButtonControl buttonToRemember = this.AcceptButton;
                        somethingChanged = false;

                        this.AcceptButton = acceptButtonForSave;

                        this.AcceptButton.PerformClick();
                        //if required save closes this form and formclose.and resets position is fixed
                        if (DialogResult != DialogResult.OK)
                        {
                            e.Cancel = true;
                            somethingChanged = true;
                        }
                        this.AcceptButton = buttonToRemember;
                        break;
                }
            }
        }

        private void frmLanrivexBaseForm_KeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion

        private void frmLanrivexBaseForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            //if this form is cleanupable clean it up
            iCleanupable isCleanupable = this as iCleanupable;
            if (isCleanupable != null)
            {
                isCleanupable.Cleanup();
            }

            //check all controls on this form and clean them up if needed (over a copy: disposing removes them)
            Control[] controls = new Control[this.Controls.Count];
            this.Controls.CopyTo(controls, 0);
            foreach (Control itt in controls)
            {
                Cleanup(itt);
            }
        }
        private void Cleanup(Control ctrl)
        {
            Control[] controls = new Control[ctrl.Controls.Count];
            ctrl.Controls.CopyTo(controls, 0);
            foreach (Control i in controls)
            {
                Cleanup(i);
            }

            //if the control itself is cleanupable clean it up
            iCleanupable isCleanupable = ctrl as iCleanupable;
            if (isCleanupable != null)
            {
                isCleanupable.Cleanup();
            }

            //dispose of user controls
            UserControl userControl = ctrl as UserControl;
            if (userControl != null)
            {
                userControl.Dispose();
            }
        }

        private void frmLanrivexBaseForm_Shown(object sender, EventArgs e)
        {
            switch (GeneralSettings.Style)
            {
                case eStyles.Office2007Blue:
                case eStyles.Office2007Silver:
                case eStyles.Woman:
                    try
                    {
                        List<Control> previousControlList = new List<Control>();
                        foreach (Control control in this.Controls)
                        {
                            previousControlList.Add(control);
                            PrepareControl(control);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    this.ControlAdded += new ControlEventHandler(frmLanrivexBaseForm_ControlAdded);
                    break;
            }
        }

        private void PrepareControl(System.Windows.Forms.Control control)
        {
            try
            {
                BTitleBar bTitleBar = control as BTitleBar;
                if (bTitleBar != null)
                {
                    return;
                }
                control.ControlAdded += new ControlEventHandler(control_ControlAdded);
                Label controlAsLabel = control as Label;
                if (controlAsLabel != null)
                {
                    if (controlAsLabel.BackColor == SystemColors.Control)
                    {
                        controlAsLabel.BackColor = Color.Transparent;
                    }
                }

                Panel panel = control as Panel;
                if (panel != null)
                {
                    if (panel.BackColor != Color.Transparent)
                    {
                        panel.BackColor = Color.FromArgb(238, 238, 244);
                    }
                }

                GroupBox groupBox = control as GroupBox;
                if (groupBox != null)
                {
                    groupBox.BackColor = Color.Transparent;
                }

                tbMultipleSelectionBox tbMultipleSelectionBox = control as tbMultipleSelectionBox;
                if (tbMultipleSelectionBox != null)
                {
                    return;
                }

                foreach (Control subControl in control.Controls)
                {
                    PrepareControl(subControl);
                }
            }
            catch (Exception)
            { }
        }

        private void control_ControlAdded(object sender, ControlEventArgs e)
        {
            PrepareControl(e.Control);
        }

        private void frmLanrivexBaseForm_ControlAdded(object sender, ControlEventArgs e)
        {
        }
    }
}
