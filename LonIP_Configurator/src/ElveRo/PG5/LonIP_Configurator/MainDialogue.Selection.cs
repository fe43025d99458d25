/*
 * Keeps selection marks on two tree views by swapping each node's image index between the plain
 * and the selected variant of an eISel icon, and fills treeViewInXML from an XML resource file.
 * LoadLonMarkXML parses the file, picks fpt, nvt or cpt elements as roots and calls extendTreeLv0
 * once per root; for fpt roots this adds children built from f-nv and f-cp elements, whose Tag
 * strings hold a resolved path, a reference and extra data. gxDoc, gxFptNodeList, gInFilepath and
 * gInHrefFileName are filled by loading and read while children are built. Click and invert
 * handlers cascade marks between parents and children. The static bIsInError flag is set by catch
 * blocks and checked by the loops so they stop.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System. Reflection;
using System.Xml.XPath;

// Application specific
using ElveRo.PG5.LanguageManagement;


namespace ElveRo.PG5.LonIP_Configurator
{
    public partial class MainDialogue : System.Windows.Forms.Form
    {
        #region context menu

        /// <summary>
        /// Maps a plain icon index to its selected twin for the seven kinds Prof, Nv, Nvi, Nvo,
        /// Cfg, Flag and Reg. Any other value, including an index that is already selected, comes
        /// back unchanged, so a second call does nothing more. Example: eNvi gives eNviSel, and
        /// eNviSel stays eNviSel. Callers use this to force children or parents into the selected
        /// state without first checking their current state.
        /// </summary>
        private int setSelection(int iIlSel)
		{
			// The input is the default result, so icons outside the seven kinds pass through as
			// they are.
			int iIlSelResult=iIlSel;
            if (iIlSel == System.Convert.ToInt32(eISel.eProf))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eProfSel);
            }
            else if (iIlSel == System.Convert.ToInt32 (eISel.eNv))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eNvSel);
            }
            else if (iIlSel == System.Convert.ToInt32 (eISel.eNvi))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eNviSel);
            }
            else if (iIlSel == System.Convert.ToInt32(eISel.eNvo))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eNvoSel);
            }
            else if (iIlSel == System.Convert.ToInt32 (eISel.eCfg))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eCfgSel);
            }
            else if (iIlSel == System.Convert.ToInt32(eISel.eFlag))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eFlagSel);
            }
            else if (iIlSel == System.Convert.ToInt32 (eISel.eReg))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eRegSel);
            }
            return iIlSelResult;
		}
				
		/// <summary>
		/// Inverse of setSelection: each of the seven selected icons maps back to its plain twin,
		/// and every other value, plain ones included, is returned unchanged. Example: eCfgSel
		/// gives eCfg, and eCfg stays eCfg. Used with setSelection, it lets a cascade set or clear
		/// children whatever their state was before.
		/// </summary>
		private int clrSelection(int iIlSel)
		{
			int iIlSelResult=iIlSel;
            if (iIlSel == System.Convert.ToInt32(eISel.eProfSel))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eProf);
            }
            else if (iIlSel == System.Convert.ToInt32 (eISel.eNvSel))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eNv);
            }
            else if (iIlSel == System.Convert.ToInt32 (eISel.eNviSel))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eNvi);
            }
            else if (iIlSel == System.Convert.ToInt32(eISel.eNvoSel))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eNvo);
            }
            else if (iIlSel == System.Convert.ToInt32 (eISel.eCfgSel))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eCfg);
            }
            else if (iIlSel == System.Convert.ToInt32(eISel.eFlagSel))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eFlag);
            }
            else if (iIlSel == System.Convert.ToInt32 (eISel.eRegSel))
            {
                iIlSelResult = System.Convert.ToInt32(eISel.eReg);
            }
            return iIlSelResult;
        }

        /// <summary>
        /// True only when the index is one of the seven selected icons; plain icons and any other
        /// number count as unselected. Selection exists only in a node's image index, so this is
        /// the one test the rest of the file uses to read it.
        /// </summary>
        private bool bIsSelected(int iIlSel)
        {
            bool iIlSelResult=false;
            if (iIlSel == System.Convert.ToInt32(eISel.eProfSel) || iIlSel == System.Convert.ToInt32 (eISel.eNvSel)
                || iIlSel == System.Convert.ToInt32(eISel.eNviSel) || iIlSel == System.Convert.ToInt32(eISel.eNvoSel)
                || iIlSel == System.Convert.ToInt32(eISel.eCfgSel) || iIlSel == System.Convert.ToInt32(eISel.eFlagSel)
                || iIlSel == System.Convert.ToInt32(eISel.eRegSel))
            {
                iIlSelResult = true;
            }
            return iIlSelResult;
        }

        /// <summary>
        /// Walks the roots of treeViewInXML and their direct children, and passes each node that
        /// currently shows a selected icon through toggleSelection; nodes that are not selected are
        /// left alone. Only two levels are visited, which is the depth LoadLonMarkXML and
        /// extendTreeLv0 build.
        /// </summary>
        private void ClearSelection()
        {
            for (int i = 0; i < this.treeViewInXML.Nodes.Count; i++)
            {
                if (this.bIsSelected(this.treeViewInXML.Nodes[i].ImageIndex))
                {
                    this.treeViewInXML.Nodes[i].ImageIndex = this.toggleSelection(this.treeViewInXML.Nodes[i].ImageIndex);
                }

                for (int j = 0; j < this.treeViewInXML.Nodes[i].Nodes.Count; j++)
                {
                    if (this.bIsSelected(this.treeViewInXML.Nodes[i].Nodes[j].ImageIndex))
                    {
                        this.treeViewInXML.Nodes[i].Nodes[j].ImageIndex = this.toggleSelection(this.treeViewInXML.Nodes[i].Nodes[j].ImageIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the marks in treeViewInXML within one root and its children. tNode stores the root
        /// of the first hit, where a hit is a node with a selected icon or the tree's current
        /// SelectedNode. A second hit at root level, or a hit among the children of a different
        /// root, clears every mark through ClearSelection and returns. Example: root A has a marked
        /// child and root B was just made SelectedNode; B is a second hit, so all marks go before
        /// the click handler acts on B. Hits among the children of the stored root pass.
        /// </summary>
        private void CheckAndCorrectSelection()
        {
            TreeNode tNode = null;
             
            for (int i = 0; i < this.treeViewInXML.Nodes.Count; i++)
            {
                if (this.bIsSelected(this.treeViewInXML.Nodes[i].ImageIndex) || this.treeViewInXML.SelectedNode == this.treeViewInXML.Nodes[i])
                {
                    // Roots are checked before their own children, so when a root is a hit, any
                    // tNode already set must come from an earlier root.
                    if (tNode == null)
                    {
                        tNode = this.treeViewInXML.Nodes[i];
                    }
                    else
                    {
                        ClearSelection();
                        return;
                    }
                }

                for (int j = 0; j < this.treeViewInXML.Nodes[i].Nodes.Count; j++)
                {
                    if (this.bIsSelected(this.treeViewInXML.Nodes[i].Nodes[j].ImageIndex) || this.treeViewInXML.SelectedNode == this.treeViewInXML.Nodes[i].Nodes[j])
                    {
                        if (tNode == null)
                        {
                            // For a child the owning root is stored, so later hits among children
                            // of the same root compare equal and are allowed.
                            tNode = this.treeViewInXML.Nodes[i];
                        }
                        else
                        {
                            if (tNode != this.treeViewInXML.Nodes[i])
                            {
                                this.ClearSelection();
                                return;
                            }
                        }
                    }
                }
            }
        }        

        /// <summary>
        /// Handles left clicks on treeViewInXML. Each branch first makes the clicked node the
        /// SelectedNode so that CheckAndCorrectSelection counts it, and that call may wipe marks in
        /// other roots. It then passes the node's icon through toggleSelection and copies the
        /// result to SelectedImageIndex, so the node shows the same icon while highlighted. At
        /// level 0 the new state is pushed to every child. At level 1 the parent is marked when the
        /// child ends up selected but is left as it is otherwise. Deeper nodes are ignored.
        /// Failures show the message and set bIsInError.
        /// </summary>
        private void treeViewInXML_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Update paints any area already invalidated before the icons change; Refresh
                    // at the end repaints after them.
                    this.treeViewInXML.Update();
                    // Clicks with an X of 20 or less skip the toggle, but the Refresh below still
                    // runs.
                    if (e.X > 20)
                    {
                        switch (e.Node.Level)
                        {
                                // Level 0
                            case 0:
                                // Toggle selection for the current node
                                this.treeViewInXML.SelectedNode = this.treeViewInXML.Nodes[e.Node.Index];
                                // Must follow the SelectedNode assignment, because the check
                                // counts SelectedNode as a hit.
                                this.CheckAndCorrectSelection();
                                this.treeViewInXML.Nodes[e.Node.Index].ImageIndex = this.toggleSelection(treeViewInXML.Nodes[e.Node.Index].ImageIndex);
                                // Without this copy the highlighted node would show its old icon.
                                this.treeViewInXML.SelectedNode.SelectedImageIndex = treeViewInXML.Nodes[e.Node.Index].ImageIndex;
                                if (this.bIsSelected(this.treeViewInXML.Nodes[e.Node.Index].ImageIndex))
                                {
                                    // setSelection and clrSelection are used rather than a toggle,
                                    // so children that already match the root's new state stay as
                                    // they are.
                                    if (e.Node.Nodes.Count > 0)
                                    {
                                        for (int i = 0; i < e.Node.Nodes.Count; i++)
                                        {
                                            this.treeViewInXML.Nodes[e.Node.Index].Nodes[i].ImageIndex = this.setSelection(this.treeViewInXML.Nodes[e.Node.Index].Nodes[i].ImageIndex);
                                        }
                                    }
                                }
                                else
                                {
                                    if (e.Node.Nodes.Count > 0)
                                    {
                                        for (int i = 0; i < e.Node.Nodes.Count; i++)
                                        {
                                            this.treeViewInXML.Nodes[e.Node.Index].Nodes[i].ImageIndex = this.clrSelection(this.treeViewInXML.Nodes[e.Node.Index].Nodes[i].ImageIndex);
                                        }
                                    }
                                }   // end   if (this.bIsSelected(this.treeViewInXML.Nodes[e.Node.Index].ImageIndex))
                                break;
                                // Level 1
                            case 1:
                                // Toggle selection for the current node
                                this.treeViewInXML.SelectedNode = this.treeViewInXML.Nodes[e.Node.Parent.Index].Nodes[e.Node.Index];
                                // Same order as at level 0: the node is SelectedNode before the
                                // check runs.
                                this.CheckAndCorrectSelection();
                                this.treeViewInXML.Nodes[e.Node.Parent.Index].Nodes[e.Node.Index].ImageIndex =
                                    this.toggleSelection(this.treeViewInXML.Nodes[e.Node.Parent.Index].Nodes[e.Node.Index].ImageIndex);
                                this.treeViewInXML.SelectedNode.SelectedImageIndex = this.treeViewInXML.Nodes[e.Node.Parent.Index].Nodes[e.Node.Index].ImageIndex;
                                if (this.bIsSelected(this.treeViewInXML.Nodes[e.Node.Parent.Index].Nodes[e.Node.Index].ImageIndex))
                                {
                                    // Example: marking a child under a plain profile root turns
                                    // the root's eProf icon into eProfSel.
                                    this.treeViewInXML.Nodes[e.Node.Parent.Index].ImageIndex = this.setSelection(this.treeViewInXML.Nodes[e.Node.Parent.Index].ImageIndex);
                                }
                            break;
                        } // end switch
                    }   // end if (e.X>20)
                    // Repaints the tree after any left click, whether or not an icon changed.
                    this.treeViewInXML.Refresh();
                }
            }
            catch (System.Xml.XmlException m)
            {
                // XML errors and all other errors get the same handling: the message is shown and
                // the static flag is set.
                System.Windows.Forms.MessageBox.Show(m.Message);
                MainDialogue.bIsInError = true;
            }
            catch (System.Exception e1)
            {
                System.Windows.Forms.MessageBox.Show(e1.Message);
                MainDialogue.bIsInError = true;
            }
        }


		/// <summary>
		/// Builds the level-1 children of root nodeindex from the element at the same position in
		/// gxFptNodeList, and only when that element is named "fpt". The element is deep-cloned
		/// into a separate XmlDocument so that GetElementsByTagName searches only its subtree, at
		/// any depth. Each f-nv and f-cp element with an id attribute becomes a child whose text
		/// joins the id with its "member" and "ref" texts, and whose Tag packs an href-based path,
		/// the reference and extra data, separated by semicolons. Elements without an id raise a
		/// message box and add no node.
		/// </summary>
		private void extendTreeLv0(int nodeindex)					// Populate the tree with Level 1 nodes
		{
			int		i, j;
			string 	sNode;
			string	sRefXml=null;
			string	sCData=null;
			int		iAttributeCnt;
			int		iAttrCnt;
			string	sId;
			XmlNode	oNode;
			XmlDocument oDoc = new XmlDocument();

            if (this.gxFptNodeList[nodeindex].Name == "fpt")
            {
                // The clone leaves gxDoc untouched while its XML text is loaded into oDoc.
                oNode = this.gxFptNodeList[nodeindex].CloneNode(true);
                oDoc.InnerXml = oNode.OuterXml;
                XmlNodeList nodelistNv = oDoc.GetElementsByTagName("f-nv");		// Get a list of all current element's f-nv
                XmlNodeList nodelistCp;
                for (i = 0; i < nodelistNv.Count; i++)				// Extract all f-nv elements
                {
                    // Once the static error flag is set, this loop breaks and the f-cp loop below
                    // returns on its first pass.
                    if(MainDialogue.bIsInError)
                        break;
                    bool bidFound = false;
                    XmlAttributeCollection xAttrs = nodelistNv[i].Attributes;
                    iAttrCnt = xAttrs.Count;
                    sNode = null;
                    // XML does not allow duplicate attribute names, so at most one attribute
                    // matches "id".
                    for (j = 0; j < iAttrCnt; j++)								// Search for the id Attribute
                    {
                        if (xAttrs[j].Name == "id")
                        {
                            bidFound = true;
                            // The id is followed by five spaces and ";#", while f-cp children
                            // below get ";" without the '#', so the two kinds of child can be told
                            // apart by their text.
                            sId = xAttrs[j].Value + "     ;#";
                            sNode = sId;	// Start with id
                        }
                    }

                    // f-nv id="fff"
                    if (bidFound)
                    {
                        // Reset for each element. String concatenation turns null into empty text,
                        // so a missing ref or member leaves an empty field in the Tag built below.
                        // Example: href "a/b.xml", ref "SNVT_temp" and member "Temp" give
                        // gInFilepath + "a/b.xml;SNVT_temp;Temp".
                        sRefXml = null;
                        string selectorHref = null;
                        sCData = null;
                        // Children are read in document order, so the parts of the label appear in
                        // that order. Several "member" children all add to the label, but sCData
                        // keeps only the last one for the Tag.
                        for (iAttributeCnt = 0; iAttributeCnt < nodelistNv[i].ChildNodes.Count; iAttributeCnt++)
                        {
                            if (nodelistNv[i].ChildNodes[iAttributeCnt].Name == "member")
                            {		// Extract the "name" of the NV
                                sCData = nodelistNv[i].ChildNodes[iAttributeCnt].InnerText;
                                sNode += sCData;
                            }

                            // Get the NCI <ref xml:id="nv_ref_gp_time;"/> Tag node which contains the value
                            if (nodelistNv[i].ChildNodes[iAttributeCnt].Name == "ref")
                            {
                                // Add on the reference Tag
                                sRefXml = nodelistNv[i].ChildNodes[iAttributeCnt].InnerText;
                                // Example: id "nviTemp", member "Temp" and ref "SNVT_temp" give
                                // the label "nviTemp     ;#Temp, SNVT_temp".
                                sNode = sNode + ", " + sRefXml;
                                // xAttrs is reused for the ref element's attributes; the id search
                                // above is already finished.
                                xAttrs = nodelistNv[i].ChildNodes[iAttributeCnt].Attributes;

                                // Extract the href Attribute, as this leaf on the tree may not be in the current file. 
                                if (xAttrs.Count > 0)
                                {
                                    // Only the first attribute is checked, so an href that appears
                                    // later is not picked up.
                                    if (xAttrs[0].Name == "href")
                                    {
                                        selectorHref = xAttrs[0].Value;
                                    }
                                }
                                else
                                {
                                    // A ref with no attributes gets the literal "changeable" as
                                    // its href part. A ref whose first attribute is not href
                                    // leaves it null.
                                    selectorHref = "changeable";
                                }
                            }
                        }

                        // Create the leaf node in the work tree
                        this.treeViewInXML.Nodes[nodeindex].Nodes.Add(sNode);
                        // The label starts with the id value, so the icon follows the id: "nvi…"
                        // gets eNvi, "nvo…" gets eNvo, and anything else gets eNv. Nodes[Count -
                        // 1] is the node just added.
                        if (sNode.StartsWith("nvi"))
                        {
                            this.treeViewInXML.Nodes[nodeindex].Nodes[this.treeViewInXML.Nodes[nodeindex].Nodes.Count - 1].ImageIndex = System.Convert.ToInt32(eISel.eNvi);		// Set default icon
                        }
                        else if (sNode.StartsWith("nvo"))
                        {
                            this.treeViewInXML.Nodes[nodeindex].Nodes[this.treeViewInXML.Nodes[nodeindex].Nodes.Count - 1].ImageIndex = System.Convert.ToInt32(eISel.eNvo);		// Set default icon
                        }
                        else
                        {
                            this.treeViewInXML.Nodes[nodeindex].Nodes[this.treeViewInXML.Nodes[nodeindex].Nodes.Count - 1].ImageIndex = System.Convert.ToInt32(eISel.eNv);		// Set default icon
                        }

                        // Add the "Tag" property of the tree view leaf
                        this.treeViewInXML.Nodes[nodeindex].Nodes[this.treeViewInXML.Nodes[nodeindex].Nodes.Count - 1].Tag = this.gInFilepath+selectorHref+";"+sRefXml+";"+sCData;
                    }

                    // Issue warning if an error has arisen
                    if (!bidFound)
                    {
                        // The index is the element's position in nodelistNv, counted from zero.
                        sNode = "f-nv[" + System.Convert.ToString(i) + "] id Attribute missing";
                        System.Windows.Forms.MessageBox.Show(sNode);
                    }

                } // end 	for (i = 0; i < nodelistNv.Count;i++)


                // Extract all f-cp elements

                nodelistCp = oDoc.GetElementsByTagName("f-cp");

                // f-cp elements are handled after all f-nv elements, so within a root every f-cp
                // child comes after every f-nv child.
                for (i = 0; i < nodelistCp.Count; i++)
                {
                    // Returning here skips the remaining f-cp elements.
                    if (MainDialogue.bIsInError)
                        return;
                    XmlAttributeCollection xAttrs = nodelistCp[i].Attributes;
                    bool bidFound = false;
                    sNode = null;
                    iAttributeCnt = xAttrs.Count;
                    for (j = 0; j < iAttributeCnt; j++)								// Search for the id Attribute
                    {
                        if (xAttrs[j].Name == "id")
                        {
                            bidFound = true;
                            // Same five-space padding as the f-nv labels, but without the '#'.
                            sNode = xAttrs[j].Value + "     ;";
                        }
                    }
                    if (bidFound)
                    {
                        string applies = null;
                        string restrictions = null;
                        sRefXml = null;
                        string selectorHref = null;
                        sCData = null;
                        // Besides member and ref, this loop keeps the applies and restrictions
                        // children for the Tag; any other children are ignored.
                        for (iAttrCnt = 0; iAttrCnt < nodelistCp[i].ChildNodes.Count; iAttrCnt++)
                        {
                            if (MainDialogue.bIsInError)
                                break;
                            
                            if (nodelistCp[i].ChildNodes[iAttrCnt].Name == "member")
                            {		// Extract the "name" of the NV
                                sCData = nodelistCp[i].ChildNodes[iAttrCnt].InnerText;
                                sNode += sCData;
                            }

                            // Get the NCI <ref xml:id="nv_ref_gp_time;"/> Tag node which contains the value
                            if (nodelistCp[i].ChildNodes[iAttrCnt].Name == "ref")
                            {
                                // Add on the reference Tag
                                sRefXml = nodelistCp[i].ChildNodes[iAttrCnt].InnerText;
                                sNode = sNode + ", " + sRefXml;
                                xAttrs = nodelistCp[i].ChildNodes[iAttrCnt].Attributes;

                                // Extract the href Attribute, as this leaf on the tree may not be in the current file. 
                                if (xAttrs.Count > 0 && xAttrs[0].Name == "href")
                                {
                                    // Unlike the f-nv branch there is no "changeable" fallback, so
                                    // href stays null unless the ref's first attribute is href.
                                    selectorHref = xAttrs[0].Value;
                                }
                            }

                            // Save Applies for property Tag
                            if (nodelistCp[i].ChildNodes[iAttrCnt].Name == "applies")
                            {
                                // InnerXml keeps any markup inside the element, not only its text;
                                // it is trimmed when the Tag is built.
                                applies = nodelistCp[i].ChildNodes[iAttrCnt].InnerXml;
                            }

                            // Save restrictions for property Tag
                            if (nodelistCp[i].ChildNodes[iAttrCnt].Name == "restrictions")
                            {
                                // Stored untrimmed, as InnerXml.
                                restrictions = nodelistCp[i].ChildNodes[iAttrCnt].InnerXml;
                            }

                        } // end for (iAttrCnt = 0; iAttrCnt < nodelistCp[i].ChildNodes.Count; iAttrCnt++)

                        // Every f-cp child gets the eCfg icon, whatever its id.
                        this.treeViewInXML.Nodes[nodeindex].Nodes.Add(sNode);
                        this.treeViewInXML.Nodes[nodeindex].Nodes[this.treeViewInXML.Nodes[nodeindex].Nodes.Count - 1].ImageIndex = System.Convert.ToInt32(eISel.eCfg);		// Set default icon
                        // Tag layout is path+href ";" ref ";ap=" applies ";fl=" restrictions.
                        // Example: no href, ref "SCPT_x", applies "nvoTemp" and no restrictions
                        // give gInFilepath + ";SCPT_x;ap=nvoTemp;fl=".
                        this.treeViewInXML.Nodes[nodeindex].Nodes[this.treeViewInXML.Nodes[nodeindex].Nodes.Count - 1].Tag = 
                            this.gInFilepath + selectorHref + ";" + sRefXml + ";ap=" + (applies == null ? null : applies.Trim()) +";fl=" + restrictions;

                    } // end of if (bidFound)
                    
                    // The index is the element's position in nodelistCp, counted from zero.
                    if (!bidFound)
                    {
                        sNode = "f-nv[" + System.Convert.ToString(i) + "] id Attribute missing";
                        System.Windows.Forms.MessageBox.Show(sNode);
                    }
                }
            }
        }

 
		/// <summary>
		/// Event handler for the OpenResource button.
		/// When clicked a file dialog box is presented to the user to allow the selection of the LonMarK XML
		/// file. Once a file has been specified and an OK received then the file is loaded into the tree.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OpenFrmButton_Click(object sender, System.EventArgs e)
		{
			// Shows a file dialog for .xml files; if the user confirms, the chosen path is stored
			// and the file is loaded.
			System.Windows.Forms.OpenFileDialog openFileDialog1 = new OpenFileDialog();

			openFileDialog1.Filter ="Resource Files (*.xml)|*.xml";
			openFileDialog1.Title  = "Load Resource";

            // When a project path is known, the dialog opens in its LON subfolder.
            if (this.gPG5ProjFilepath != null)
            {
                String initPath = System.IO.Path.Combine(this.gPG5ProjFilepath, "LON");
                openFileDialog1.InitialDirectory = initPath;
            }
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
                // The path is stored relative to the project before loading, so it stays stored
                // even if loading fails.
                this.Settings.LastFormatSource = clsDirHlpr.EvaluateRelativePath(gPG5ProjFilepath, openFileDialog1.FileName);
				this.LoadLonMarkXML(openFileDialog1.FileName);
			}
		}

        /// <summary>
        /// Loads the file and records the path parts used to build Tags. It then picks the root
        /// element kind, rebuilds treeViewInXML with one root per element, and calls extendTreeLv0
        /// for each root. Parse and build failures show their message inside; failures before
        /// parsing show a generic file error. Each path sets bIsInError.
        /// </summary>
        private void LoadLonMarkXML(string FileName)
        {
            TreeNode tn;
            int i = 0;
            int j;
            bool bidFound = false;

            try
            {
                // The stream is kept in the strm field and closed in the finally block below,
                // after parsing.
                this.strm = new System.IO.FileStream(FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                StreamReader sr = new System.IO.StreamReader(strm);

                this.gInFilepath = System.IO.Path.GetDirectoryName(FileName);
                // Example: "C:\P\LON\Res\a.xml" gives gInHrefFileName "Res\a.xml".
                this.gInHrefFileName = System.IO.Path.GetFileName(this.gInFilepath) + "\\" + Path.GetFileName(FileName);

                // Continuing the example, gInFilepath becomes "C:\P\LON\". Path.Combine of the two
                // rebuilds the full file path, and href values in child Tags are joined onto this
                // folder, the one above the file's own folder.
                this.gInFilepath = System.IO.Path.GetDirectoryName(this.gInFilepath) + "\\";
                // The label shows the file path relative to the project's LON folder.
                this.lInput.Text = string.Format("File:{0}", clsDirHlpr.EvaluateRelativePath(this.gPG5ProjFilepath + "\\LON", FileName));

                try
                {
                    this.gxDoc = new System.Xml.XmlDocument();
                    try
                    {
                        // The finally block closes the reader and stream even when Load throws;
                        // the exception then reaches the inner catch blocks.
                        gxDoc.Load(sr);
                    }
                    finally
                    {
                        sr.Close();
                        this.strm.Close();
                    }
                    // The root kind is chosen in a fixed order: fpt if any exist, else nvt, else
                    // cpt, else UNDEF with an empty list, which leaves the tree empty. Only one
                    // kind is used, even in a file that holds several.
                    this.gxFptNodeList = this.gxDoc.GetElementsByTagName("fpt");
                    if (this.gxFptNodeList.Count > 0)
                        this.geTreeType = MainDialogue.geTreeType_t.TreeIsFPT;
                    else
                    {
                        this.gxFptNodeList = this.gxDoc.GetElementsByTagName("nvt");
                        if (this.gxFptNodeList.Count > 0)
                            this.geTreeType = MainDialogue.geTreeType_t.eTreeIsNVT;
                        else
                        {
                            this.gxFptNodeList = this.gxDoc.GetElementsByTagName("cpt");
                            if (this.gxFptNodeList.Count > 0)
                                this.geTreeType = MainDialogue.geTreeType_t.eTreeIsCPT;
                            else
                                this.geTreeType = MainDialogue.geTreeType_t.eTreeIsUNDEF;
                        }
                    }
                    // Earlier content is removed, so each load replaces the tree.
                    this.treeViewInXML.Nodes.Clear();
                    for (i = 0; i < this.gxFptNodeList.Count; i++)
                    {
                        // The loop stops as soon as the static error flag is set.
                        if (MainDialogue.bIsInError)
                            break;
                        tn = new TreeNode();
                        XmlAttributeCollection xAttrs = this.gxFptNodeList[i].Attributes;
                        bidFound = false;
                        string key = null;
                        // The id gives the label and the Tag "full path;id", and the node is added
                        // only at that point. The key attribute is kept for profile roots.
                        for (j = 0; j < xAttrs.Count; j++)								// Search for the id ,key attributes
                        {
                            if (xAttrs[j].Name == "id")
                            {
                                bidFound = true;
                                tn.Text = xAttrs[j].Value;
                                // Example: "C:\P\LON\" combined with "Res\a.xml", plus id
                                // "SFPT_x", gives "C:\P\LON\Res\a.xml;SFPT_x".
                                tn.Tag = System.IO.Path.Combine(this.gInFilepath, this.gInHrefFileName) + ";" + xAttrs[j].Value;
                                this.treeViewInXML.Nodes.Add(tn);
                            }
                            if (xAttrs[j].Name == "key")
                            {
                                key = xAttrs[j].Value;
                            }
                        }
                        // Nodes[Count - 1] is the node just added when an id existed. The prefix
                        // picks the icon: SFPT or UFPT gets eProf and ";" + key is added to the
                        // Tag, giving "path;id;key" (a missing key leaves a trailing ";"). SNVT or
                        // UNVT gets eNv and SCPT or UCPT gets eCfg; any other id keeps the default
                        // icon. Without an id the new node's Text is empty, so no prefix matches.
                        if (tn.Text.StartsWith("SFPT") || tn.Text.StartsWith("UFPT"))
                        {
                            this.treeViewInXML.Nodes[this.treeViewInXML.Nodes.Count - 1].ImageIndex = System.Convert.ToInt32(eISel.eProf);		// Set default icon
                            this.treeViewInXML.Nodes[this.treeViewInXML.Nodes.Count - 1].Tag += ";"+key;

                        }
                        else if (tn.Text.StartsWith("SNVT") || tn.Text.StartsWith("UNVT"))
                        {
                            this.treeViewInXML.Nodes[this.treeViewInXML.Nodes.Count - 1].ImageIndex = System.Convert.ToInt32(eISel.eNv);		// Set default icon
                        }
                        else if (tn.Text.StartsWith("SCPT") || tn.Text.StartsWith("UCPT"))
                        {
                            this.treeViewInXML.Nodes[this.treeViewInXML.Nodes.Count - 1].ImageIndex = System.Convert.ToInt32(eISel.eCfg);		// Set default icon
                        }
                        if (!bidFound)
                        {
                            string strErrorMessage = "FPT[" + System.Convert.ToString(i) + "] id Attribute missing";
                            System.Windows.Forms.MessageBox.Show(strErrorMessage);
                        }

                        // extendTreeLv0 uses i as a position in both gxFptNodeList and the tree's
                        // root list. It adds nothing for elements not named "fpt", so nvt and cpt
                        // roots get no children.
                        this.extendTreeLv0(i);
                    }
                    this.treeViewInXML.Show();
                }
                catch (System.Xml.XmlException m)
                {
                    // Both inner catches handle errors from parsing and building the tree. The
                    // outer catch is reached only by errors raised before parsing, such as opening
                    // the file or working out the paths.
                    System.Windows.Forms.MessageBox.Show(m.Message);
                    MainDialogue.bIsInError = true;
                }
                catch (System.Exception e1)
                {
                    System.Windows.Forms.MessageBox.Show(e1.Message);
                    MainDialogue.bIsInError = true;
                }
            } catch(System.Exception)
            {
                System.Windows.Forms.MessageBox.Show("Error opening file", "File Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                MainDialogue.bIsInError = true;
            }
        }

        /// <summary>
        /// Swaps the direction of level-1 nodes in treeViewWork whose text starts with "nv": an
        /// "nvi" label becomes "nvo", and otherwise "nvo" becomes "nvi". String.Replace changes
        /// every occurrence in the label, not just the prefix. The mark survives: its state is read
        /// before the rename and reapplied to the new plain icon. Example: "nviTemp" with eNviSel
        /// becomes "nvoTemp" with eNvoSel. Roots and deeper nodes are not touched. ProfileModified
        /// is set for each swapped node.
        /// </summary>
        private void SwapNvDirButton_Click(object sender, EventArgs e)
        {
            // An empty work tree only gets a warning and returns.
            if (this.treeViewWork.Nodes.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("Empty List", "Swap NV Direction", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            try
            {
                // Swap each nvi/nvo direction children of the root nodes
                for (int i = 0; i < this.treeViewWork.Nodes.Count; i++)
                {
                    if (MainDialogue.bIsInError)
                        break;
                    for (int j = 0; j < this.treeViewWork.Nodes[i].Nodes.Count; j++)
                    {
                        if (MainDialogue.bIsInError)
                            break;
                        int j1;
                        bool bPrevState;
                        string strTempName = this.treeViewWork.Nodes[i].Nodes[j].Text;
                        // Read before the icon is replaced, because the new icon is derived from
                        // the plain base and not from the old value.
                        bPrevState = this.bIsSelected(this.treeViewWork.Nodes[i].Nodes[j].ImageIndex);
                        // Labels that do not start with "nv" keep both their text and their icon.
                        if (strTempName.StartsWith("nv"))
                        {
                            if (strTempName.StartsWith("nvi"))
                            {
                                strTempName = strTempName.Replace("nvi", "nvo");		// Change nvi to nvo
                                ProfileModified = true;
                                j1 = System.Convert.ToInt32(eISel.eNvo);
                            }
                            else
                            {
                                // Any "nv" label that does not start with "nvi" lands in this
                                // branch and gets the eNvi base icon.
                                strTempName = strTempName.Replace("nvo", "nvi");		// Change nvo to nvi
                                ProfileModified = true;
                                j1 = System.Convert.ToInt32(eISel.eNvi);
                            }

                            // Set the tree label
                            this.treeViewWork.Nodes[i].Nodes[j].Text = strTempName;

                            // Now deal with the image
                            if (bPrevState == true)
                            {
                                // setSelection turns the plain base into its selected twin, so the
                                // mark carries over to the new direction.
                                this.treeViewWork.Nodes[i].Nodes[j].ImageIndex = this.setSelection(j1);
                            }
                            else
                            {
                                this.treeViewWork.Nodes[i].Nodes[j].ImageIndex = this.clrSelection(j1);
                            }
                        }
                    }
                }
                // The confirmation text comes from languageManager under the "@DIRCHANGED" key, so
                // it follows the current language.
                System.Windows.Forms.MessageBox.Show(this.languageManager.GetMessage("@DIRCHANGED"), this.sAppTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            catch (System.Exception)
            {
                // Any exception during the swap shows this fixed text and sets the static error
                // flag.
                System.Windows.Forms.MessageBox.Show("nv argument out of range", this.sAppTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                MainDialogue.bIsInError = true;
            }
        }

        /// <summary>
        /// Clears the mark only on nodes showing eNviSel or eNvoSel, setting both ImageIndex and
        /// SelectedImageIndex so the normal and highlighted icons match. Every other icon,
        /// including other selected kinds, is left unchanged. The int casts give the same values as
        /// Convert.ToInt32 elsewhere in the file.
        /// </summary>
        private void ClearSelectedState(System.Windows.Forms.TreeNode eNode)
        {
            switch (eNode.ImageIndex)
            {
                case (int)eISel.eNviSel:
                    {
                        eNode.ImageIndex = (int)eISel.eNvi;
                        eNode.SelectedImageIndex = (int)eISel.eNvi;
                        break;
                    }
                case (int)eISel.eNvoSel:
                    {
                        eNode.ImageIndex = (int)eISel.eNvo;
                        eNode.SelectedImageIndex = (int)eISel.eNvo;
                        break;
                    }
            }
        }

        /// <summary>
        /// Mirror of ClearSelectedState: only plain eNvi and eNvo nodes gain the mark, on both icon
        /// properties, and every other icon stays as it is.
        /// </summary>
        private void SetSelectedState(System.Windows.Forms.TreeNode eNode)
        {
            switch (eNode.ImageIndex)
            {
                case (int)eISel.eNvi:
                    {
                        eNode.ImageIndex = (int)eISel.eNviSel;
                        eNode.SelectedImageIndex = (int)eISel.eNviSel;
                        break;
                    }
                case (int)eISel.eNvo:
                    {
                        eNode.ImageIndex = (int)eISel.eNvoSel;
                        eNode.SelectedImageIndex = (int)eISel.eNvoSel;
                        break;
                    }
            }
        }

        /// <summary>
        /// Passes eNode's icon in treeViewWork through toggleSelection and cascades the result over
        /// three levels. At level 0 the new state is pushed to all children and grandchildren. At
        /// level 1 it is pushed to the node's own children, and the root is marked when the node
        /// ends up selected. At level 2 it only goes upward: a selected node marks its parent and
        /// root, and a deselected node changes nothing else. Marks in other roots are left as they
        /// are. Errors are shown but do not set bIsInError.
        /// </summary>
        private void InvertSelectedState(System.Windows.Forms.TreeNode eNode)
        {
            try
            {
                int i;
                switch (eNode.Level)
                {
                        // Level 0
                    case 0:
                        // Toggle selection for the current node
                        this.treeViewWork.SelectedNode = this.treeViewWork.Nodes[eNode.Index];
                        this.treeViewWork.Nodes[eNode.Index].ImageIndex = this.toggleSelection(this.treeViewWork.Nodes[eNode.Index].ImageIndex);
                        // Keeps the highlighted icon equal to the new normal icon.
                        this.treeViewWork.SelectedNode.SelectedImageIndex = this.treeViewWork.Nodes[eNode.Index].ImageIndex;
                        if (this.bIsSelected(this.treeViewWork.Nodes[eNode.Index].ImageIndex))
                        {
                            if (eNode.Nodes.Count > 0)
                            {
                                for (i = 0; i < eNode.Nodes.Count; i++)
                                {
                                    // Children and grandchildren are forced to the root's new
                                    // state; setSelection and clrSelection leave those that
                                    // already match unchanged.
                                    this.treeViewWork.Nodes[eNode.Index].Nodes[i].ImageIndex = this.setSelection(this.treeViewWork.Nodes[eNode.Index].Nodes[i].ImageIndex);
                                    for (int j = 0; j < this.treeViewWork.Nodes[eNode.Index].Nodes[i].Nodes.Count; j++)
                                    {
                                        this.treeViewWork.Nodes[eNode.Index].Nodes[i].Nodes[j].ImageIndex = this.setSelection(this.treeViewWork.Nodes[eNode.Index].Nodes[i].Nodes[j].ImageIndex);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (eNode.Nodes.Count > 0)
                            {
                                for (i = 0; i < eNode.Nodes.Count; i++)
                                {
                                    this.treeViewWork.Nodes[eNode.Index].Nodes[i].ImageIndex = this.clrSelection(this.treeViewWork.Nodes[eNode.Index].Nodes[i].ImageIndex);
                                    for (int j = 0; j < this.treeViewWork.Nodes[eNode.Index].Nodes[i].Nodes.Count; j++)
                                    {
                                        this.treeViewWork.Nodes[eNode.Index].Nodes[i].Nodes[j].ImageIndex = this.clrSelection(this.treeViewWork.Nodes[eNode.Index].Nodes[i].Nodes[j].ImageIndex);
                                    }
                                }
                            }
                        }
                        break;
                        // Level 1
                    case 1:
                        // Toggle selection for the current node
                        this.treeViewWork.SelectedNode = this.treeViewWork.Nodes[eNode.Parent.Index].Nodes[eNode.Index];
                        this.treeViewWork.Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex = this.toggleSelection(this.treeViewWork.Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex);
                        this.treeViewWork.SelectedNode.SelectedImageIndex = this.treeViewWork.Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex;
                        if (this.bIsSelected(this.treeViewWork.Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex))
                        {
                            for (i = 0; i < this.treeViewWork.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Nodes.Count; i++)
                            {
                                this.treeViewWork.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Nodes[i].ImageIndex = this.setSelection(this.treeViewWork.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Nodes[i].ImageIndex);
                            }
                            // Marking a child marks its root, but clearing a child leaves the root
                            // marked.
                            this.treeViewWork.Nodes[eNode.Parent.Index].ImageIndex = this.setSelection(this.treeViewWork.Nodes[eNode.Parent.Index].ImageIndex);
                        }
                        else
                        {
                            for (i = 0; i < this.treeViewWork.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Nodes.Count; i++)
                            {
                                this.treeViewWork.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Nodes[i].ImageIndex = this.clrSelection(this.treeViewWork.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Nodes[i].ImageIndex);
                            }
                        }
                        break;
                        // Level 2
                    case 2:
                        // Toggle selection for the current node
                        this.treeViewWork.SelectedNode = this.treeViewWork.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].Nodes[eNode.Index];
                        this.treeViewWork.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex = this.toggleSelection(this.treeViewWork.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex);
                        this.treeViewWork.SelectedNode.SelectedImageIndex = this.treeViewWork.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex;
                        if (this.bIsSelected(this.treeViewWork.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex))
                        {
                            // Example: marking a grandchild turns a plain parent and a plain root
                            // into their selected icons; parents that are already selected stay
                            // so.
                            this.treeViewWork.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].ImageIndex = this.setSelection(this.treeViewWork.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].ImageIndex);
                            this.treeViewWork.Nodes[eNode.Parent.Parent.Index].ImageIndex = this.setSelection(this.treeViewWork.Nodes[eNode.Parent.Parent.Index].ImageIndex);
                        }
                        break;
                } // end switch
            }
            catch (System.Xml.XmlException m)
            {
                // Errors here are only shown, without setting the static error flag.
                System.Windows.Forms.MessageBox.Show(m.Message);
            }
            catch (System.Exception e1)
            {
                System.Windows.Forms.MessageBox.Show(e1.Message);
            }
        }
        #endregion context menu
    }
}
