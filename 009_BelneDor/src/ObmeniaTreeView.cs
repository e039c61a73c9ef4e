/*
 * Builds a forest of TreeNodes, each tagged with an ActXItemID, around a cursor node. AddChild
 * appends under the cursor, or as a new root when the cursor is null. MoveToCurrent moves the
 * cursor down to the newest root or newest child, and MoveToParent moves it back up. Name IDs of
 * error and warning items are collected.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace BelneDor
{
	/// <summary>
	/// Summary description for ObmeniaTreeView.
	/// </summary>
	public class ObmeniaTreeView
	{
		private ArrayList m_nodes;
		private TreeNode m_current;
		private ArrayList m_arrParNames;

		public ObmeniaTreeView()
		{
			m_current = null;
			m_nodes = new ArrayList();
			m_arrParNames = new ArrayList();
		}


		public void AddChild(ActXItemID childTag)
		{
			TreeNode child = new TreeNode("");

			child.Tag = childTag;
			if(m_current == null)
			{
				// add node into ArrayList
				m_nodes.Add(child);
			}
			else 
			{
				// add node into TreeView
				m_current.Nodes.Add(child);
			}

			if(childTag.Category == TStatusCategory.STATUS_ERROR || childTag.Category == TStatusCategory.STATUS_WARNING)
			{
				// Duplicates are skipped, so each name ID appears once however many items refer to
				// it.
				if(!m_arrParNames.Contains(childTag.ParNameID))
				{
					m_arrParNames.Add(childTag.ParNameID);
				}
			}
		}

		public void MoveToParent()
		{
			if(m_current == null)
			{
				return;
			}

			// At a root the cursor returns to null, so the next AddChild adds another root.
			if(m_current.Parent == null)
			{
				m_current = null;
				return;
			}

			m_current = m_current.Parent;
		}

		public void MoveToCurrent()
		{
			if(m_nodes.Count <= 0) return;
			
			if(m_current == null)
			{
				// last node, node don't have childs
				m_current = (TreeNode)m_nodes[m_nodes.Count - 1];
				return;
			}

			// node have child
			int nChildCount = m_current.Nodes.Count ;

			if(nChildCount == 0) return;

			// set m_current to the last one
			m_current = m_current.Nodes[m_current.Nodes.Count - 1];
			
		}

		public ArrayList GetParamNames()
		{
			return m_arrParNames;
		}

		public ArrayList Nodes
		{
			get 
			{
				return m_nodes;
			}
		}

		public TreeNode SelectedNode
		{
			get 
			{
				return m_current;	
			}
			set 
			{
				m_current = value;	
			}
		}
	}
}
