/*
 * Tree node that shows a Right by name and syncs its checked state into tblUserGroups_Rights for
 * one group, then recurses so the whole subtree is written row by row.
 */
using System;
using System.Windows.Forms;
using System.Data;

namespace LANRIVEX.MinoZo
{
    class RightTreeNode : TreeNode
    {
        public Right Right;
        public RightTreeNode(Right right)
            : base(right.Name)
        {
            Right = right;
            this.Text = right.Name;

        }
        public void Save(long groupId)
        {
            // Ids below 1 return at once, so neither this node nor any child is saved.
            if (groupId < 1) return;

            // Check if exist
            DataTable dtExist = clsModule.DatabaseConnection.GetRecordSet("SELECT Id FROM tblUserGroups_Rights WHERE userGroupID=" + groupId + " AND RightID=" + this.Right.Id);
            
            // Current is checked, not existent
            if (this.Checked) { 
                if (dtExist.Rows.Count < 1) {
                    clsModule.DatabaseConnection.ExecuteQuery("INSERT INTO tblUserGroups_Rights(userGroupID, RightId) VALUES(" + groupId + "," + this.Right.Id +  ")");
                }

            // Current is not checked, but in database
            } else if (dtExist.Rows.Count > 0) {
                // Deletes only the first matching row; any duplicates for the same group and right
                // stay.
                clsModule.DatabaseConnection.ExecuteQuery("DELETE FROM tblUserGroups_Rights WHERE Id=" + dtExist.Rows[0]["Id"]);
            }

            // Save child rights in database
            foreach (TreeNode node in this.Nodes)
            {
                // Plain TreeNode children are skipped, and their descendants are then never
                // visited.
                RightTreeNode treenode = node as RightTreeNode;
                if (treenode == null)
                    continue;

                treenode.Save(groupId);

            }

        }
    }
}
