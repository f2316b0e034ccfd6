/*
 * WinForms Label that stores a ListId number alongside its text and adds no drawing or behaviour
 * of its own.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace LANRIVEX.Components
{
    public class CRMCustomNameLabel : Label
    {
        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #region Member vars

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The value stays 0 until a caller assigns ListId, and the label itself never reads it.
        /// </summary>
        private long listId = 0;

        #endregion

        #region Properties

        public long ListId
        {
            get
            {
                return listId;
            }
            set
            {
                listId = value;
            }
        }

        #endregion

        #region Constructor

        public CRMCustomNameLabel()
        {
        }

        #endregion
    }
}
