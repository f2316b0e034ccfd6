/*
 * Lists every group from the CCU as a radio button, one per row, in a scrolling panel. The menu
 * items add, rename and delete the selected group. Each action updates the CCU first, then the
 * panel and the lsGroups list. Cleanup detaches the menu handlers and disposes the buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Domain.Units;
using LANRIVEX;

namespace Ixmelor.DoucheSysteem.Management.Gui.Init
{
    public partial class ucUnitGroups : UserControl, iCleanupable
    {
        /// <summary>
        /// Mirrors the radio buttons in flpGroups; each button's Tag holds its Group.
        /// </summary>
        List<RadioButton> lsGroups = new List<RadioButton>();

        CCU cpu;

        public ucUnitGroups(CCU cpu)
        {
            InitializeComponent();
            this.cpu = cpu;
            BuildMiddle();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Composited painting draws the control and its children together, which cuts
                // flicker when the panel scrolls or buttons are added.
                cp.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
                return cp;
            }
        }

        private void BuildMiddle()
        {
            RadioButton rbGroup;
            foreach (Group item in cpu.GetAllGroups())
            {
                rbGroup = new RadioButton();
                rbGroup.Text = item.Name;
                rbGroup.ForeColor = Color.FromArgb(99,99,99);
                // Making each button almost as wide as the panel forces the flow layout to put one
                // button on each row.
                rbGroup.Width = flpGroups.Width - 30;
                rbGroup.Height = 20;
                rbGroup.Tag = item;
                lsGroups.Add(rbGroup);
                flpGroups.Controls.Add(rbGroup);
            }
        }

        private void DeleteGroup()
        {
            // Radio buttons in one container exclude each other, so at most one is checked. With
            // none checked, nothing happens.
            foreach (RadioButton rb in lsGroups)
            {
                if (rb.Checked)
                {
                    ConfirmDelete(rb);
                    break;
                }
            }
        }
        private void ConfirmDelete(RadioButton group)
        {
            if (
                MessageBox.Show("Weet u zeker dat u de groep: " + group.Text + " wilt verwijderen?", "Let op", MessageBoxButtons.YesNo) ==
                DialogResult.Yes
                )
            {
                try
                {
                    Group itemRemove = group.Tag as Group;
                    // Removes the group from the CCU before touching the UI. If RemoveGroup
                    // throws, the button stays and the error message is shown.
                    cpu.RemoveGroup(itemRemove);
                    flpGroups.Controls.Remove(group);
                    lsGroups.Remove(group);
                    group.Dispose();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        private void EditGroup()
        {
            foreach (RadioButton rb in lsGroups)
            {
                if (rb.Checked)
                {
                    // This loop has no break, but since at most one button is checked, Edit runs
                    // at most once.
                    Edit(rb);
                }
            }
        }
        private void Edit(RadioButton group)
        {
            Group itemRemove = group.Tag as Group;
            frmGroupName item = new frmGroupName(itemRemove.Name);
            if (item.ShowDialog() == DialogResult.OK)
            {
                // The CCU and the button text change only when the dialog ends with OK.
                cpu.ChangeGroupName(itemRemove, item.GroupName);
                group.Text = item.GroupName;
            }
        }
        private void NewGroup()
        {
            frmGroupName item = new frmGroupName("");
            if (item.ShowDialog() == DialogResult.OK)
            {
                // A button is added only when AddGroup returns true. Its Tag is then looked up by
                // name, so it refers to the Group object the CCU now holds.
                if (cpu.AddGroup(item.GroupName))
                {

                    RadioButton rbGroup = new RadioButton();
                    rbGroup.Text = item.GroupName;
                    rbGroup.ForeColor = Color.FromArgb(99, 99, 99);
                    rbGroup.Width = flpGroups.Width - 30;
                    rbGroup.Height = 20;
                    rbGroup.Tag = cpu.GetGroupByName(item.GroupName);
                    lsGroups.Add(rbGroup);
                    flpGroups.Controls.Add(rbGroup);
                }
            }
        }
        #region Eventhandlers
        private void tsmiNewGroup_Click(object sender, EventArgs e)
        {
            NewGroup();
        }
        private void tsmiEditGroup_Click(object sender, EventArgs e)
        {
            EditGroup();
        }
        private void tsmiDeleteGroup_Click(object sender, EventArgs e)
        {
            DeleteGroup();
        }
        #endregion
        #region iCleanupable Members
        public void Cleanup()
        {
            this.tsmiDeleteGroup.Click -= new System.EventHandler(this.tsmiDeleteGroup_Click);
            this.tsmiEditGroup.Click -= new System.EventHandler(this.tsmiEditGroup_Click);
            this.tsmiNewGroup.Click -= new System.EventHandler(this.tsmiNewGroup_Click);
            seperator1.Dispose();
            seperator2.Dispose();
            int number = flpGroups.Controls.Count;
            // Walks backwards because RemoveAt shifts the later children down. The cast assumes
            // every child is one of the radio buttons added by this control.
            for (int i = number - 1; i >= 0; i--)
            {
                RadioButton item = flpGroups.Controls[i] as RadioButton;
                flpGroups.Controls.RemoveAt(i);
                item.Dispose();
            }
            menuStrip1.Items.Clear();
            lsGroups.Clear();
            flpGroups.Controls.Clear();
        }
        #endregion
    }
}
