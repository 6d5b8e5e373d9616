/*
 * Shows a lazily loaded folder tree of drives or chosen root paths. Each folder node gets one
 * empty-text placeholder child so it shows an expand glyph. When a node is about to expand, that
 * placeholder is replaced by the node's real subfolders. FullPath joins node texts with the
 * directory separator to build each folder's path.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Tools.Windows.Components {
    public class ExpTree : TreeView {
        public ExpTree() {
            this.Sort();
            this.HotTracking = true;
            this.HideSelection = false;
            // FillTreeNode relies on FullPath, so node texts must join with this separator into a
            // real directory path.
            this.PathSeparator = Path.DirectorySeparatorChar.ToString();
        }

        public void ShowTree() {
            foreach (DriveInfo drive in DriveInfo.GetDrives()) {
                ShowTree(drive.Name);
            }
        }
        /// <summary>
        /// The root node is filled right away, so its subfolders appear without expanding.
        /// </summary>
        public void ShowTree(string Path) {

            TreeNode node = new TreeNode(Path);
            this.Nodes.Add(node);
            FillTreeNode(node);
        }
        public void ShowTree(DriveType DriveType) {
            foreach (DriveInfo drive in DriveInfo.GetDrives()) {
                if (drive.DriveType == DriveType) {
                    ShowTree(drive.Name);
                }
            }
        }

        private void FillTreeNode(TreeNode dNode) {
            try {
                DirectoryInfo dInfo = new DirectoryInfo(dNode.FullPath);
                // Any failure, such as a drive that is not ready or a denied folder, goes to the
                // empty catch and leaves the node with the children added so far.
                foreach (DirectoryInfo d in dInfo.GetDirectories()) {
                    TreeNode newNode = new TreeNode(d.Name);
                    dNode.Nodes.Add(newNode);
                    // This placeholder marks the node as not yet loaded, for OnBeforeExpand to
                    // detect.
                    newNode.Nodes.Add("");
                }
            } catch {
            }
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e) {
            TreeNode node = e.Node;
            // An empty first child means the node still holds only the placeholder, so each folder
            // is read at most once.
            if (string.IsNullOrEmpty(node.Nodes[0].Text)) {
                this.BeginUpdate();
                node.Nodes.Clear();
                FillTreeNode(node);
                this.EndUpdate();
            }
            base.OnBeforeExpand(e);
        }

    }
}
