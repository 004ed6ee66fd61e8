/*
 * Shows a checkbox tree for choosing which columns of a DevExpress grid are visible. One parent
 * node, named by the caller, holds one child per column, and a child is checked when its column is
 * visible. Checking the parent sets every child to match it. A child change that leaves all
 * children checked, or all unchecked, moves the parent to match, and a flag stops those two
 * directions from feeding back into each other. OK and Apply write each child's state back to the
 * column whose field name is stored in the child's Name.
 */
using System;
using System.Windows.Forms;


namespace Agilent.N2X.MeasurementAnalysis.UI
{
    public class ColumnChooserDialog : DevExpress.XtraEditors.XtraForm
    {
        System.ComponentModel.IContainer components;

        #region Constructor, destructor, initialization.

        /// <summary>
        /// The child array is sized from the column count before it is filled. The calls after
        /// InitializeComponent must stay in this order: setChildNodes fills the array, then
        /// setParentNode builds the parent from it and adds it to the tree view, which must already
        /// exist.
        /// </summary>
        public ColumnChooserDialog(string parentNodeName, DevExpress.XtraGrid.Columns.GridColumnCollection nodeCollection)
        {
            m_parentNodeName = parentNodeName;
            m_childNodeCollection = nodeCollection;
            m_childrenNodes = new TreeNode[nodeCollection.Count];
            InitializeComponent();

            setChildNodes();
            setParentNode();
        }

        protected override void Dispose(bool disposing)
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
            this.m_ButtonOK = new DevExpress.XtraEditors.SimpleButton();
            this.m_ButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.m_ColumnTreeView = new System.Windows.Forms.TreeView();
            this.m_ButtonApply = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // m_ButtonOK
            // 
            this.m_ButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ButtonOK.Location = new System.Drawing.Point(32, 289);
            this.m_ButtonOK.Name = "m_ButtonOK";
            this.m_ButtonOK.Size = new System.Drawing.Size(75, 23);
            this.m_ButtonOK.TabIndex = 14;
            this.m_ButtonOK.Text = "OK";
            this.m_ButtonOK.Click += new System.EventHandler(this.m_ButtonOK_Click);
            // 
            // m_ButtonCancel
            // 
            this.m_ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_ButtonCancel.Location = new System.Drawing.Point(113, 289);
            this.m_ButtonCancel.Name = "m_ButtonCancel";
            this.m_ButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.m_ButtonCancel.TabIndex = 15;
            this.m_ButtonCancel.Text = "Cancel";
            this.m_ButtonCancel.Click += new System.EventHandler(this.m_ButtonCancel_Click);
            // 
            // m_ColumnTreeView
            // 
            this.m_ColumnTreeView.CheckBoxes = true;
            this.m_ColumnTreeView.Location = new System.Drawing.Point(4, 4);
            this.m_ColumnTreeView.Name = "m_ColumnTreeView";
            this.m_ColumnTreeView.Size = new System.Drawing.Size(265, 279);
            this.m_ColumnTreeView.TabIndex = 16;
            this.m_ColumnTreeView.AfterCheck += new TreeViewEventHandler(this.m_ColumnTreeView_AfterCheck);
            // 
            // m_ButtonApply
            // 
            this.m_ButtonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonApply.Location = new System.Drawing.Point(194, 289);
            this.m_ButtonApply.Name = "m_ButtonApply";
            this.m_ButtonApply.Size = new System.Drawing.Size(75, 23);
            this.m_ButtonApply.TabIndex = 17;
            this.m_ButtonApply.Text = "Apply";
            this.m_ButtonApply.Click += new System.EventHandler(this.m_ButtonApply_Click);
            // 
            // ColumnChooserDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(273, 314);
            this.Controls.Add(this.m_ButtonApply);
            this.Controls.Add(this.m_ColumnTreeView);
            this.Controls.Add(this.m_ButtonCancel);
            this.Controls.Add(this.m_ButtonOK);
            this.Location = new System.Drawing.Point(40, 40);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColumnChooserDialog";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Choose Columns";
            this.ResumeLayout(false);

        }
        #endregion

        #region Private methods
        private void setChildNodes()
        {
            int i = 0;

            // Array slots follow the collection's enumeration order. The caption is only display
            // text; Name keeps the field name, which updateVisibilityOfColumns uses to find the
            // column again.
            foreach (DevExpress.XtraGrid.Columns.GridColumn col in m_childNodeCollection)
            {
                TreeNode node = new TreeNode(col.Caption);
                if (col.Visible) 
                    node.Checked = true;
                else
                    node.Checked = false;
                node.Name = col.FieldName;
                m_childrenNodes.SetValue(node, i);
                ++i;
            }
        }

        /// <summary>
        /// Set the parent node for the TreeView.
        /// </summary>
        private void setParentNode()
        {
            // With no columns, the parent has no children, and areAllChildrenChecked returns true
            // for the empty array, so the parent shows as checked.
            if(m_childrenNodes.Length == 0)
                m_parentNode = new TreeNode(m_parentNodeName);
            else
                m_parentNode = new TreeNode(m_parentNodeName, m_childrenNodes);

            m_parentNode.Checked = areAllChildrenChecked();
            m_parentNode.Expand();
            m_parentNode.Name = m_parentNodeName;
            m_ColumnTreeView.Nodes.Add(m_parentNode);
        }

        /// <summary>
        /// Check or uncheck all the child nodes.
        /// </summary>
        /// <param name="checkState">true or false</param>
        private void checkAllChildren(bool checkState)
        {
            for(int i = 0; i < m_childrenNodes.Length; ++i)
                m_childrenNodes[i].Checked = checkState;
        }

        /// <summary>
        /// Are all children checked?
        /// </summary>
        private bool areAllChildrenChecked()
        {
            for (int i = 0; i < m_childrenNodes.Length; ++i)
            {
                if (false == m_childrenNodes[i].Checked)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Are all children unchecked?
        /// </summary>
        private bool areAllChildrenUnChecked()
        {
            for (int i = 0; i < m_childrenNodes.Length; ++i)
            {
                if (true == m_childrenNodes[i].Checked)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Every child writes its state, not only the ones the user changed, and each column is
        /// found by field name, not by position.
        /// </summary>
        private void updateVisibilityOfColumns()
        {
            for (int i = 0; i < m_childrenNodes.Length; ++i)
            {
                String fieldName = m_childrenNodes[i].Name;

                // If node checked, do so for the collection object as well.
                if (m_childrenNodes[i].Checked)
                    m_childNodeCollection.ColumnByFieldName(fieldName).Visible = true;
                else
                    m_childNodeCollection.ColumnByFieldName(fieldName).Visible = false;
            }
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// If all children are checked, check the parent.  Else, don't.
        /// </summary>
        private void m_ColumnTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Example with three columns, two of them visible: the parent starts unchecked. The
            // user checks the third child, so all children are now checked; the flag is raised and
            // the parent is set to true. That raises AfterCheck for the parent, which sees the
            // flag, lowers it and leaves the children alone.
            if (e.Node == m_parentNode)
            {
                // With the flag down, this branch handles a user click on the parent. Each child
                // change raises AfterCheck for that child. The mixed states in between match
                // neither condition below, and the last change finds the parent already matching.
                if (!m_suppressChangingChildrenCheckboxes)
                {
                    if (e.Node.Checked == true)
                        checkAllChildren(true);
                    else
                        checkAllChildren(false);
                }
                else
                {
                    m_suppressChangingChildrenCheckboxes = false;
                }
            }
            else
            {
                // Child node
                if (areAllChildrenChecked() == true && m_parentNode.Checked == false)
                {
                    // Raise the flag before changing the parent, so its AfterCheck does not
                    // rewrite the children. A mixed state leaves the parent as it was. The parent is
                    // set only when its state differs: Mono raises no AfterCheck for an unchanged
                    // value, which would leave the flag raised.
                    m_suppressChangingChildrenCheckboxes = true;
                    m_parentNode.Checked = true;
                }
                else if (true == areAllChildrenUnChecked() && m_parentNode.Checked == true)
                {
                    m_suppressChangingChildrenCheckboxes = true;
                    m_parentNode.Checked = false;
                }
            }
        }
        /// <summary>
        /// The button's DialogResult is OK, so after this update a modal dialog closes; Apply makes
        /// the same update and leaves the dialog open.
        /// </summary>
        private void m_ButtonOK_Click(object sender, EventArgs e)
        {
            updateVisibilityOfColumns();
        }
        private void m_ButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void m_ButtonApply_Click(object sender, EventArgs e)
        {
            updateVisibilityOfColumns();
        }
        #endregion

        #region Private data
        private DevExpress.XtraEditors.SimpleButton m_ButtonOK;
        private DevExpress.XtraEditors.SimpleButton m_ButtonCancel;
        private DevExpress.XtraEditors.SimpleButton m_ButtonApply;
        private System.Windows.Forms.TreeView m_ColumnTreeView;
        private String m_parentNodeName;
        private DevExpress.XtraGrid.Columns.GridColumnCollection m_childNodeCollection;
        private TreeNode m_parentNode;
        private TreeNode[] m_childrenNodes;
        /// <summary>
        /// Raised only by the child branch just before it changes the parent, and lowered by the
        /// parent branch when that change arrives.
        /// </summary>
        private bool m_suppressChangingChildrenCheckboxes;
        #endregion
    }
}
