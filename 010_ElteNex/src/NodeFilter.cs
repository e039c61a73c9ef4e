/*
 * Holds three visibility flags, all true at first, and decides from a tag's bit index and category
 * whether a status node is shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ElteNex
{
    /// <summary>
	/// Summary description for NodeFilter.
	/// </summary>
	public class NodeFilter
	{
        #region Submodule Variable
                
        private bool _showNormal;
		private bool _showWarning;
		private bool _showError;
        #endregion

		#region Constructor
        
        public NodeFilter ()
		{
			_showNormal = true;
			_showWarning = true;
			_showError = true;
		}
        #endregion

        #region Properties
        
        public bool ShowNormal
		{
			get{return _showNormal;}
			set{_showNormal = value;}
		}

		public bool ShowWarning
		{
			get{return _showWarning;}
			set{_showWarning = value;}
		}

		/// <summary>
		/// Read-only, and _showError is set only in the constructor, so this always returns true.
		/// </summary>
		public bool ShowError
		{
			get{return _showError;}
		}
        #endregion

        #region Script Function
        
        /// <summary>
        /// Leaf nodes (BitIndex below 0) are shown only for the warning or error category, each by
        /// its own flag; any other category returns false. Bit nodes are hidden when the category
        /// is an invalid warning or invalid error, and otherwise follow ShowNormal.
        /// </summary>
        public bool FilterLeafNode (BelneDor.ActXItemID tag)
		{
			bool retBool = false;

			//check the Bit Index. For a leaf device node, bit index is -1
			if (tag.BitIndex < 0)
			{
				switch (tag.Category)
				{
					case (BelneDor.TStatusCategory.STATUS_WARNING):
						retBool = _showWarning;
						break;

					case (BelneDor.TStatusCategory.STATUS_ERROR):
						retBool = _showError;
						break;
				}
			}
			else
			{
				if (tag.Category == BelneDor.TStatusCategory.INVALID_STATUS_WARNING || tag.Category == BelneDor.TStatusCategory.INVALID_STATUS_ERROR)
				{
					retBool = false;
				}
				else
				{
					retBool = _showNormal;
				}
			}
			return retBool;
		}
        #endregion
    }
}
