using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Media;
using System.Windows.Forms;
using LonIP_Configurator;


namespace ElveRo.PG5.LonIP_Configurator
{
	public partial class MainDialogue : System.Windows.Forms.Form
	{
#if false // repeat of geTreeType_t of Properties/Class1.cs
        public enum geTreeType_t
        {
            TreeIsFPT,
            eTreeIsNVT,
            eTreeIsCPT
        }
#endif

		#region Mini Tool and Menu

		private void btHideTarget_Click(object sender, EventArgs e)
		{

		}
		
		void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeNode eSelectedNode = treeViewPCD.SelectedNode;
			ShowProperties(eSelectedNode, this.treeViewPCD, true);
		}

		void alignIndexesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show("Do you want to align all the indexes?",
			    "Change member index", MessageBoxButtons.YesNo) == DialogResult.Yes) {
				
				if (this.ArrangeIndexes())
					ProfileModified=true;
			}
		}

		void cutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.CopySelectedProfileItem();
			this.DeleteSelectedProfileItem();
		}

		void copyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.CopySelectedProfileItem();
		}

		void pasteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.PasteProfileItem();
		}

		void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DeleteSelectedProfileItem();
		}

		void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (this.MoveNode(true))
				ProfileModified=true;
		}

		void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (this.MoveNode(false))
				ProfileModified=true;
		}

		#endregion

		#region Updating the local profile

		/// <summary>
		/// Swaps the selected level-1 item with its neighbour under the same parent and exchanges
		/// their member indexes, so numbering follows position. It returns true only when a swap
		/// happened: never at either end of a group, and never across NV/CP types.
		/// </summary>
		private bool MoveNode(bool bUp)
		{
			bool bModified = false;
			TreeNode eSelectedNode = this.treeViewWork.SelectedNode;
			if (eSelectedNode!=null && eSelectedNode.Level==1) 
			{
				for (int i=0; i<this.treeViewWork.Nodes.Count; i++) 
				{
					for (int j=0; j<this.treeViewWork.Nodes[i].Nodes.Count; j++) 
					{
						if (eSelectedNode==this.treeViewWork.Nodes[i].Nodes[j]) 
						{
							TreeNode eNodeToMove = null;
							if (j>0 && bUp)
								eNodeToMove = this.treeViewWork.Nodes[i].Nodes[j-1];
							else if (j<(this.treeViewWork.Nodes[i].Nodes.Count-1) && !bUp)
								eNodeToMove = this.treeViewWork.Nodes[i].Nodes[j+1];
							
							// The neighbour must be of the same node type, because NV and CP
							// indexes are counted separately. Swapping an NV index with a CP index
							// would corrupt both sequences.
							if (eNodeToMove!=null && Utils.GetNodeType(eSelectedNode.Text)==Utils.GetNodeType(eNodeToMove.Text)) 
							{
								// Remove, then insert. After RemoveAt(j) the neighbour below
								// slides to j, so inserting at j+1 lands after it. Inserting at
								// j-1 lands before the neighbour above.
								this.treeViewWork.Nodes[i].Nodes.RemoveAt(j);							
								this.treeViewWork.Nodes[i].Nodes.Insert(bUp?j-1:j+1,eSelectedNode);
								
								if (Utils.GetNodeType(eSelectedNode.Text)==NodeTypes.NVItem) 
								{
									NVClass eNV1 = new NVClass(eSelectedNode.Text, (string)eSelectedNode.Tag);
									NVClass eNV2 = new NVClass(eNodeToMove.Text, (string)eNodeToMove.Tag);
									
									int nIndex = eNV1.MemberIndex;
									eNV1.MemberIndex = eNV2.MemberIndex;
									eNV2.MemberIndex = nIndex;
									
									eSelectedNode.Text = eNV1.GetText();
									eSelectedNode.Tag = eNV1.GetTag();
									
									eNodeToMove.Text = eNV2.GetText();
									eNodeToMove.Tag = eNV2.GetTag();
									bModified = true;
								}
								else 
								{
									CPClass eNC1 = new CPClass(eSelectedNode.Text, (string)eSelectedNode.Tag);
									CPClass eNC2 = new CPClass(eNodeToMove.Text, (string)eNodeToMove.Tag);
									
									int nIndex = eNC1.MemberIndex;
									eNC1.MemberIndex = eNC2.MemberIndex;
									eNC2.MemberIndex = nIndex;
									
									eSelectedNode.Text = eNC1.GetText();
									eSelectedNode.Tag = eNC1.GetTag();
									
									eNodeToMove.Text = eNC2.GetText();
									eNodeToMove.Tag = eNC2.GetTag();
									bModified = true;
								}
								
								// Removing the node clears the selection, so it is restored here
								// to let repeated moves keep working.
								this.treeViewWork.SelectedNode = eSelectedNode;
							}
							return bModified;
						}
					}
				}
			}
			return false;
		}
		
		
		void PasteProfileItem()
		{
			if (Clipboard.ContainsData("CF_LONIP_LANVEREX")) 
			{
				string sData = (string)Clipboard.GetData("CF_LONIP_LANVEREX");
			}
		}
		
		private void CopySelectedProfileItem()
		{
			TreeNode eNode = this.treeViewWork.SelectedNode;
			if (eNode!=null && eNode.Level==1) 
			{
				string sData ="";
				Clipboard.SetData("CF_LONIP_LANVEREX", sData);
			}
		}
		
		/// <summary>
		/// Deleting an NV also offers to delete every CP whose sApplies names it. Either way the
		/// remaining items are renumbered so the indexes have no gaps.
		/// </summary>
		private void DeleteSelectedProfileItem()
		{
			TreeNode eNode = this.treeViewWork.SelectedNode;
			if (eNode!=null && eNode.Level==1) 
			{
				// Items are told apart by a case-sensitive "nv" prefix on the name. Anything else
				// is treated as a CP.
				if (Utils.GetNameFromText(eNode.Text).StartsWith("nv")) 
				{
					List<TreeNode> lCPs = new List<TreeNode>();
					if (this.GetReferencedCPItems(eNode, ref lCPs)>0) 
					{
						CPList eCList = new CPList();
						// Picking an entry in the list selects the matching CP in the work tree,
						// so the user can see what will be removed.
						eCList.ItemSelected+=new ItemSelectedDelegate(cpl_ItemSelected);
						eCList.FillUpList(lCPs);
						
						eCList.SetText("Do you want to remove the Node '"+Utils.GetNameFromText(eNode.Text)+"' and all of its CP items?");
						if (eCList.ShowDialog()==DialogResult.Yes) 
						{
							foreach (TreeNode eCP in lCPs) 
							{
								eCP.Remove();
							}
							eNode.Remove();
							this.ArrangeIndexes();
							ProfileModified = true;
						}
					}
					else if (MessageBox.Show("Do you want to remove the Node '"+Utils.GetNameFromText(eNode.Text)+"' ?", "Delete Node", MessageBoxButtons.YesNo) == DialogResult.Yes) 
					{
						eNode.Remove();
						this.ArrangeIndexes();
						ProfileModified = true;
					}
				}
				else if (MessageBox.Show("Do you want to remove the Node '"+Utils.GetNameFromText(eNode.Text)+"' ?", "Delete Node", MessageBoxButtons.YesNo) == DialogResult.Yes) 
				{
					eNode.Remove();
					this.ArrangeIndexes();
					ProfileModified = true;
				}
			}
		}
		
		/// <summary>
		/// Renumbers all level-1 items in tree order, across every group, with separate 1-based
		/// counters for NVs and CPs. Example: nv, cp, nv, cp gives NV 1, CP 1, NV 2, CP 2.
		/// </summary>
		private bool ArrangeIndexes()
		{
			bool bModified=false;
			bool bFirst = true;
			int nNV=1;
			int nCP=1;
			
			for (int i=0; i<this.treeViewWork.Nodes.Count; i++) 
			{
				for (int j=0; j<this.treeViewWork.Nodes[i].Nodes.Count; j++) 
				{
					TreeNode eWork = this.treeViewWork.Nodes[i].Nodes[j];
					
					string sName = Utils.GetNameFromText(eWork.Text);
					
					if (sName.StartsWith("nv")) 
					{
						NVClass eNV = new NVClass(eWork.Text, (string)eWork.Tag);
						if (bFirst || eNV.MemberIndex!=nNV) 
						{
							eNV.MemberIndex=nNV;
							eWork.Text=eNV.GetText();
							eWork.Tag = eNV.GetTag();
							bModified = true;
						}
						nNV++;
					}
					else 
					{
						CPClass eCP = new CPClass(eWork.Text, (string)eWork.Tag);
						if (bFirst || eCP.MemberIndex!=nCP) 
						{
							eCP.MemberIndex=nCP;
							eWork.Text=eCP.GetText();
							eWork.Tag = eCP.GetTag();
							bModified = true;
						}
						nCP++;
					}
				}
			}
			return bModified;
		}
		
		private void cpl_ItemSelected(string sItem)
		{
			for (int i=0; i<this.treeViewWork.Nodes.Count; i++) 
			{
				for (int j=0; j<this.treeViewWork.Nodes[i].Nodes.Count; j++) 
				{
					// The name match ignores case, and the first match in tree order wins.
					if (String.Compare(sItem, Utils.GetNameFromText(this.treeViewWork.Nodes[i].Nodes[j].Text), true)==0) 
					{
						this.treeViewWork.SelectedNode = this.treeViewWork.Nodes[i].Nodes[j];
						return;
					}
				}
			}
		}
		
		/// <summary>
		/// Adds to refList every CP whose sApplies equals the NV's name, compared case-sensitively.
		/// It returns the list's total count, which includes any entries passed in.
		/// </summary>
		private int GetReferencedCPItems(TreeNode eNode, ref List<TreeNode> refList)
		{
			NVClass eNV = new NVClass(eNode.Text, (string)eNode.Tag);
			
			for (int i=0; i<this.treeViewWork.Nodes.Count; i++) 
			{
				for (int j=0; j<this.treeViewWork.Nodes[i].Nodes.Count; j++) 
				{
					string sName = this.treeViewWork.Nodes[i].Nodes[j].Text;
					if (!sName.Split(';')[0].StartsWith("nv")) 
					{
						CPClass eCP = new CPClass(sName, (string)this.treeViewWork.Nodes[i].Nodes[j].Tag);
						if (String.Compare(eCP.sApplies, eNV.sName)==0) 
						{
							refList.Add(this.treeViewWork.Nodes[i].Nodes[j]);
						}
					}
				}
			}
			return refList.Count;
		}
		
		#endregion

		#region Mini Tool and Menu
		
		private void expandAllNode_Click(object sender, EventArgs e)
		{
			this.treeViewPCD.ExpandAll();
		}
		
		private void collapseAllNode_Click(object sender, EventArgs e)
		{
			this.treeViewPCD.CollapseAll();
		}

		private void expandAllSource_Click(object sender, EventArgs e)
		{
			this.treeViewInXML.ExpandAll();
		}
		
		private void collapseAllSource_Click(object sender, EventArgs e)
		{
			this.treeViewInXML.CollapseAll();
		}

		
		/// <summary>
		/// Selects the first node, at most two levels deep, whose text contains the filter,
		/// ignoring case. An empty filter matches the first node. When nothing matches, the filter
		/// text is selected and a sound plays.
		/// </summary>
		void txFilter_TextChanged(object sender, EventArgs e)
		{
			for (int i=0; i<treeViewInXML.Nodes.Count; i++) 
			{
				if (treeViewInXML.Nodes[i].Text.ToLower(CultureInfo.InvariantCulture).Contains(this.txFilter.Text.ToLower(CultureInfo.InvariantCulture)))
				{
					this.treeViewInXML.SelectedNode =  treeViewInXML.Nodes[i];
					return;
				}
				for (int j=0; j<treeViewInXML.Nodes[i].Nodes.Count; j++) 
				{
					if (treeViewInXML.Nodes[i].Nodes[j].Text.ToLower(CultureInfo.InvariantCulture).Contains(this.txFilter.Text.ToLower(CultureInfo.InvariantCulture)))
					{
						this.treeViewInXML.SelectedNode =  treeViewInXML.Nodes[i].Nodes[j];
						return;
					}			
				}
			}
			
			this.txFilter.SelectAll();
			SystemSounds.Hand.Play();
		}
		
		/// <summary>
		/// Finds the next match after the current selection, scanning each parent before its
		/// children. The current node is not matched again because bFind is set only after its own
		/// test. There is no wrap-around. With nothing selected, the search starts at the top.
		/// </summary>
		void btNext_Click(object sender, EventArgs e)
		{
			bool bFind=false;
			TreeNode eCurrent = this.treeViewInXML.SelectedNode;
			if (eCurrent==null)
				bFind=true;
			
			for (int i=0; i<treeViewInXML.Nodes.Count; i++) 
			{
				if (bFind && treeViewInXML.Nodes[i].Text.ToLower(CultureInfo.InvariantCulture).Contains(this.txFilter.Text.ToLower(CultureInfo.InvariantCulture)))
				{
					this.treeViewInXML.SelectedNode =  treeViewInXML.Nodes[i];
					return;
				}
				if (treeViewInXML.Nodes[i]==eCurrent)
					bFind = true;
				for (int j=0; j<treeViewInXML.Nodes[i].Nodes.Count; j++) 
				{
					if (bFind && treeViewInXML.Nodes[i].Nodes[j].Text.ToLower(CultureInfo.InvariantCulture).Contains(this.txFilter.Text.ToLower(CultureInfo.InvariantCulture)))
					{
						this.treeViewInXML.SelectedNode =  treeViewInXML.Nodes[i].Nodes[j];
						return;
					}			
					if (treeViewInXML.Nodes[i].Nodes[j]==eCurrent)
						bFind = true;
				}
			}
			
			this.txFilter.SelectAll();
			SystemSounds.Hand.Play();
		}
		
		void sourceToolStripMenuItem_Click(object sender, EventArgs e)
		{
            string sError = "";
            string sSource = "";
			TreeNode eSelectedNode = this.treeViewInXML.SelectedNode;
			if (eSelectedNode!=null) {
				string sTag = Convert.ToString(eSelectedNode.Tag);
				// The tag must hold at least two ';'-separated fields. Only the NVT tree is
				// handled, and other tree types do nothing.
				string[] sPrfPCD = sTag.Split(';');
				
				switch (geTreeType) {
					case geTreeType_t.eTreeIsNVT:
						if (Utils.GetNodeFromXML(sPrfPCD[0], sPrfPCD[1], out sSource, out sError))
						{
							XmlView fy = new XmlView();
							fy.SetText(sPrfPCD[1], sSource, true);
							fy.Show();
						}
						else
							MessageBox.Show(sError);
						break;
                }
			}
		}

		private void cmSource_Opening(object sender, CancelEventArgs e)
		{
			// Hidden for other tree types because the click handler only shows source for NVT.
			this.sourceToolStripMenuItem.Visible = (geTreeType==geTreeType_t.eTreeIsNVT);
		}

        private void profileSourceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reads the profile from disk, so it must have been saved and left unmodified for the
            // file to match the tree. LastProfile is resolved relative to the folder of sLipFile.
            if (!string.IsNullOrEmpty(Settings.LastProfile) && !ProfileModified) {
                string path=clsDirHlpr.ResolveRelativePath(Path.GetDirectoryName(sLipFile), Settings.LastProfile);
                System.IO.TextReader tr = new System.IO.StreamReader(path);
                using (tr) {
                    string source = tr.ReadToEnd();
                    global::LonIP_Configurator.XmlView fy = new global::LonIP_Configurator.XmlView();
                    fy.SetText(Settings.LastProfile, source, true);
                    fy.Show();
                }
                tr.Close();
            } else {
                System.Windows.Forms.MessageBox.Show("Save the Profile first");
            }
        }

        private void lipSourceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (sLipFile!=null) {
                System.IO.TextReader tr = new System.IO.StreamReader(sLipFile);
                using (tr) {
                    string source = tr.ReadToEnd();
                    global::LonIP_Configurator.XmlView fy = new global::LonIP_Configurator.XmlView();
                    fy.SetText(sLipFile, source, true);
                    fy.Show();
                }
                tr.Close();
            } else {
                System.Windows.Forms.MessageBox.Show("Create the Target first");
            }
        }

        private void treeViewWork_DoubleClick(object sender, EventArgs e)
        {

        }

        private void restoreToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }
        #endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

	}
}
