/*
 * Shows a device's diagnostic status as a filtered, blinking tree inside a user control.
 * Initialize takes the root of a source ObmeniaTreeView as a master tree in m_tnCopy[0], fills in
 * leaf captions and label texts, and records the source's parameter names. Incoming
 * bit-enumeration values, through DisplayParameterByID or UpdateParamDisplay, mark leaves as
 * active or inactive and raise the highest category to their parent label nodes. RedrawTreeView
 * then rebuilds the visible tree from the master through the NodeFilter, gathers alarm texts and
 * sets the overall status label from the root's color. A one-second timer alternates the icons of
 * active nodes, and mouse movement shows each node's help text as a tooltip; Initialize must run
 * before any update, since the update paths read m_tnCopy[0] and m_ParCollection.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Obmenia.UI;
using BelneDor;

namespace ElteNex
{
	/// <summary>
	/// DeviceStatus에 대한 요약 설명입니다.
	/// </summary>
	public class DeviceStatus : System.Windows.Forms.UserControl,
		BelneDor.IActXDisplayParameter
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Kept only to be released in Disconnect and Dispose; no call on it is made here.
		/// </summary>
		private SDKTYPELIBLib.ISDKManager m_SDKManager;
		/// <summary>
		/// Parameter source used for bit captions, enum lookups for alarm and help texts, and
		/// tooltips; it must be set before any update or mouse move reaches a node.
		/// </summary>
		private BelneDor.SdkActXParList m_ParCollection;
		private ArrayList m_LabelList;
		/// <summary>
		/// One ActXItemEntry per parameter name of the source tree view; an incoming parameter is
		/// handled only if its name is found here.
		/// </summary>
		private ArrayList m_ActXItemList;

		private ModuleControls.SCTreeView treStatus;
		private System.Windows.Forms.Timer timerStatus;

		/// <summary>
		/// Single slot holding the master tree's root. CopyTo copies node references, so this root
		/// and its descendants are the same objects as in the source tree view, and all edits made
		/// here change that tree too.
		/// </summary>
		private System.Windows.Forms.TreeNode[] m_tnCopy;
		/// <summary>
		/// Decides which non-label leaves appear in the visible tree; public so callers can inspect
		/// it, and it is changed through onFilterFlagChanged.
		/// </summary>
		public NodeFilter filter;

		private System.Drawing.Color m_statusColor = System.Drawing.Color.Transparent;

		/// <summary>
		/// Node under the mouse at the previous move, used so the tooltip is replaced only when the
		/// pointer reaches a different node.
		/// </summary>
		private TreeNode lastMouseNode = null;

		private System.Windows.Forms.Label labelErrors;
		private ModuleControls.SCTextBox labelErrorsDesc;
		private string m_errorString;  // 노출 되고 있는 error에 대한 설명id 문자열 추가 하는 임시 변수

		/// <summary>
		/// Blink phase, always 0 or 1, flipped on each timer tick and read by BlinkSubTree to pick
		/// the first or second icon of a pair.
		/// </summary>
		int m_timerState;
		private System.Windows.Forms.ToolTip toolTip1;
		private ModuleControls.SCLabelGradient lblStatusTotal;
		private ModuleControls.SCGroupBox DiagnosticGroupBox;
		private ModuleControls.SCLabelGradient lblNoError;
		/// <summary>
		/// When true, nodes are not colored red or yellow and a different layout and icon set are
		/// used.
		/// </summary>
		private bool isNE107;

		public DeviceStatus()
		{
			// 이 호출은 Windows.Forms 폼 디자이너에 필요합니다.
			InitializeComponent();
			
			m_ActXItemList = new ArrayList();
			// One element is enough because only the source tree's single root is copied; CopyTo
			// would throw if the source had more roots than this array holds.
			m_tnCopy = new TreeNode[1];

			m_timerState = 0;
			m_errorString = "";   // 변수 초기화
			// Starts with normal and warning leaves shown; FilterLeafNode applies these flags when
			// the tree is rebuilt.
			filter = new NodeFilter();
			filter.ShowNormal = true;
			filter.ShowWarning = true;

			// Draws the red or yellow bands behind top-level nodes on each repaint of the tree.
			treStatus.Paint += new PaintEventHandler(treStatus_Paint);
		}

		/// <summary>
		/// 사용 중인 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			// References are dropped whether or not disposing is true; the tree view is disposed
			// and nulled separately so a second Dispose call skips it.
			if (m_ParCollection != null)
			{
				m_ParCollection = null;
			}
			if (m_SDKManager != null)
			{
				m_SDKManager = null;
			}
			if (treStatus != null)
			{
				treStatus.Dispose();
				treStatus = null;
			}
			base.Dispose( disposing );
		}

		#region 구성 요소 디자이너에서 생성한 코드 
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.treStatus = new ModuleControls.SCTreeView();
			this.timerStatus = new System.Windows.Forms.Timer(this.components);
			this.labelErrors = new System.Windows.Forms.Label();
			this.labelErrorsDesc = new ModuleControls.SCTextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.lblStatusTotal = new ModuleControls.SCLabelGradient();
			this.DiagnosticGroupBox = new ModuleControls.SCGroupBox();
			this.lblNoError = new ModuleControls.SCLabelGradient();
			this.DiagnosticGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// treStatus
			// 
			this.treStatus.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.treStatus.FullRowSelect = true;
			this.treStatus.Location = new System.Drawing.Point(10, 31);
			this.treStatus.Name = "treStatus";
			this.treStatus.Size = new System.Drawing.Size(362, 347);
			this.treStatus.TabIndex = 6;
			this.treStatus.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.onSelChanging);
			this.treStatus.MouseMove += new System.Windows.Forms.MouseEventHandler(this.onMouseMove);
			// 
			// timerStatus
			// 
			this.timerStatus.Interval = 1000;
			this.timerStatus.Tick += new System.EventHandler(this.OnTimer);
			// 
			// labelErrors
			// 
			this.labelErrors.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelErrors.Location = new System.Drawing.Point(10, 432);
			this.labelErrors.Name = "labelErrors";
			this.labelErrors.Size = new System.Drawing.Size(48, 16);
			this.labelErrors.TabIndex = 3;
			this.labelErrors.Text = "Errors:";
			this.labelErrors.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelErrors.Visible = false;
			// 
			// labelErrorsDesc
			// 
			this.labelErrorsDesc.BackColor = System.Drawing.SystemColors.Control;
			this.labelErrorsDesc.BorderColor = System.Drawing.Color.Blue;
			this.labelErrorsDesc.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.labelErrorsDesc.BorderWidth = 1;
			this.labelErrorsDesc.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelErrorsDesc.InnerBorderColor = System.Drawing.Color.White;
			this.labelErrorsDesc.Location = new System.Drawing.Point(70, 432);
			this.labelErrorsDesc.Name = "labelErrorsDesc";
			this.labelErrorsDesc.ReadOnly = true;
			this.labelErrorsDesc.Size = new System.Drawing.Size(605, 14);
			this.labelErrorsDesc.TabIndex = 2;
			this.labelErrorsDesc.Visible = false;
			// 
			// lblStatusTotal
			// 
			this.lblStatusTotal.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblStatusTotal.GradientColorTwo = System.Drawing.Color.LimeGreen;
			this.lblStatusTotal.Location = new System.Drawing.Point(290, 0);
			this.lblStatusTotal.Name = "lblStatusTotal";
			this.lblStatusTotal.Size = new System.Drawing.Size(390, 36);
			this.lblStatusTotal.TabIndex = 10;
			this.lblStatusTotal.Text = "Status : Normal";
			this.lblStatusTotal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblStatusTotal.Visible = false;
			// 
			// DiagnosticGroupBox
			// 
			this.DiagnosticGroupBox.BackgroundColor = System.Drawing.SystemColors.Control;
			this.DiagnosticGroupBox.BackgroundGradientColor = System.Drawing.SystemColors.Control;
			this.DiagnosticGroupBox.BackgroundGradientMode = ModuleControls.SCGroupBox.GroupBoxGradientMode.None;
			this.DiagnosticGroupBox.BorderColor = System.Drawing.Color.MediumBlue;
			this.DiagnosticGroupBox.BorderThickness = 1F;
			this.DiagnosticGroupBox.Controls.Add(this.lblNoError);
			this.DiagnosticGroupBox.Controls.Add(this.treStatus);
			this.DiagnosticGroupBox.CustomGroupBoxColor = System.Drawing.SystemColors.Control;
			this.DiagnosticGroupBox.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.DiagnosticGroupBox.GroupImage = null;
			this.DiagnosticGroupBox.GroupTitle = "The Grouper";
			this.DiagnosticGroupBox.Location = new System.Drawing.Point(296, 35);
			this.DiagnosticGroupBox.Name = "DiagnosticGroupBox";
			this.DiagnosticGroupBox.PaintGroupBox = false;
			this.DiagnosticGroupBox.RoundCorners = 10;
			this.DiagnosticGroupBox.ShadowColor = System.Drawing.SystemColors.ControlDark;
			this.DiagnosticGroupBox.ShadowControl = false;
			this.DiagnosticGroupBox.ShadowThickness = 3;
			this.DiagnosticGroupBox.Size = new System.Drawing.Size(380, 386);
			this.DiagnosticGroupBox.spTextBox = false;
			this.DiagnosticGroupBox.TabIndex = 11;
			this.DiagnosticGroupBox.TabStop = false;
			this.DiagnosticGroupBox.Text = "Diagnostic List";
			this.DiagnosticGroupBox.Visible = false;
			// 
			// lblNoError
			// 
			this.lblNoError.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblNoError.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNoError.GradientColorTwo = System.Drawing.Color.LimeGreen;
			this.lblNoError.Location = new System.Drawing.Point(96, 170);
			this.lblNoError.Name = "lblNoError";
			this.lblNoError.Size = new System.Drawing.Size(200, 48);
			this.lblNoError.TabIndex = 7;
			this.lblNoError.Text = "No Error";
			this.lblNoError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// DeviceStatus
			// 
			this.Controls.Add(this.lblStatusTotal);
			this.Controls.Add(this.DiagnosticGroupBox);
			this.Controls.Add(this.labelErrorsDesc);
			this.Controls.Add(this.labelErrors);
			this.Name = "DeviceStatus";
			this.Size = new System.Drawing.Size(690, 530);
			this.DiagnosticGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Drops the SDK and parameter references; the timer keeps running, and any later update or
		/// tooltip that needs m_ParCollection would then fail.
		/// </summary>
		public void Disconnect()
		{
			m_ParCollection = null;
			m_SDKManager = null;
		}

		/// <summary>
		/// Wires the control to its data and builds the master and visible trees. The source tree
		/// view must have exactly one root whose tags are all ActXItemID values, since every node's
		/// Tag is cast without a check.
		/// </summary>
		public void Initialize(SDKTYPELIBLib.ISDKManager pSDKManager, BelneDor.SdkActXParList argParList,
			ArrayList argActXItemList, ArrayList argLblList, bool isNE107)
		{
			
			m_SDKManager = pSDKManager;
			m_ParCollection = argParList;
			m_LabelList = argLblList;
			this.isNE107 = isNE107;
			// NE107 mode moves and resizes the controls and leaves the overall status label
			// hidden; the other mode only makes the designer-hidden controls visible.
			if (isNE107)
				modifyContentsPosition4NE107(isNE107);
			else
			{
				lblStatusTotal.Visible = true;
				DiagnosticGroupBox.Visible = true;
				labelErrorsDesc.Visible = true;
				labelErrors.Visible = true;
			}

			// Only ObmeniaTreeView items are used. The tree's nodes are copied into the
			// single-slot m_tnCopy, so only its first root is kept as the master tree, and a
			// second tree view would overwrite it.
			foreach (Object o in argActXItemList)
			{
				if (o is BelneDor.ObmeniaTreeView)
				{
					BelneDor.ObmeniaTreeView ptv = (BelneDor.ObmeniaTreeView)o;
					treStatus.BeginUpdate();

					// Node images are set from StatusImage values, which pick images from this
					// list by position, so the five icons must be added in this order: normal, two
					// alarm frames, two warning frames.
					System.Windows.Forms.ImageList tvImageList = new System.Windows.Forms.ImageList();
					if (isNE107)
					{
						System.Drawing.Bitmap iconBitmap =
							new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.NE107DevStatusNormal.ico"));
						tvImageList.Images.Add(iconBitmap);
						iconBitmap =
							new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.NE107DevStatusBlink1.ico"));
						tvImageList.Images.Add(iconBitmap); 
						iconBitmap =
							new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.NE107DevStatusBlink2.ico"));
						tvImageList.Images.Add(iconBitmap);
						iconBitmap =
							new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.NE107DevWarnBlink1.ico"));
						tvImageList.Images.Add(iconBitmap);
						iconBitmap =
							new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.NE107DevWarnBlink2.ico"));
						tvImageList.Images.Add(iconBitmap);
					}
					else
					{
						System.Drawing.Icon icon =
							new System.Drawing.Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.DevStatusNormal.ico"));
						tvImageList.Images.Add(icon); 
						icon =
							new System.Drawing.Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.DevStatusBlink1.ico"));
						tvImageList.Images.Add(icon); 
						icon =
							new System.Drawing.Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.DevStatusBlink2.ico"));
						tvImageList.Images.Add(icon); 
						icon =
							new System.Drawing.Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.DevWarnBlink1.ico"));
						tvImageList.Images.Add(icon); 
						icon =
							new System.Drawing.Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElteNex.Icon.DevWarnBlink2.ico"));
						tvImageList.Images.Add(icon);
					}
					treStatus.ImageList = tvImageList;
					// Copies references, not clones, so m_tnCopy[0] is the source's own root node.
					ptv.Nodes.CopyTo(m_tnCopy);
					// Fills texts and resets icons on the master tree before its children are
					// cloned into the visible tree.
					InitSubTree(m_tnCopy[0]);

					// This first fill is replaced right away by RedrawTreeView, which clears
					// treStatus and rebuilds it through the filter.
					foreach (TreeNode tn in m_tnCopy[0].Nodes)
					{
						treStatus.Nodes.Add((TreeNode)tn.Clone());
					}
					treStatus.EndUpdate();	// 갱신 포인트를 표시 해제합니다.
					RedrawTreeView();

					// Each parameter the source tree view reports becomes an entry, so later
					// updates by that name are accepted.
					foreach (string s in ptv.GetParamNames())
					{
						ActXItemEntry pEntry =	new ActXItemEntry(s);
						
						m_ActXItemList.Add(pEntry);
					}
				}
			}
			
			// Every entry points its value target at treStatus, which is the check
			// DisplayBitEnumByIndex uses before updating the tree; with no label target, label
			// updates are skipped.
			foreach (ActXItemEntry entry in m_ActXItemList)
			{
				entry.LabelResID = null;
				entry.ValResID = treStatus;
			}

			// Blinking starts only after the tree exists, because OnTimer walks treStatus.Nodes.
			this.timerStatus.Enabled = true;
		}

		/// <summary>
		/// Recursively prepares a subtree of the master tree. Leaves get the normal icon, and error
		/// or warning leaves take their text from the caption of their parameter bit. Inner nodes
		/// are handled after their children and, if they are labels, take the text of the LabelInfo
		/// with the same ID; with no match the text stays unchanged.
		/// </summary>
		protected void InitSubTree(TreeNode tn)
		{
			ActXItemID pID;
			if (tn.Nodes.Count == 0)
			{
				tn.ImageIndex = (int)ALVARIOClasses.StatusImage.NORMAL;
				pID = (ActXItemID)tn.Tag;
				if (pID.Category == TStatusCategory.STATUS_ERROR ||
					pID.Category == TStatusCategory.STATUS_WARNING)
				{
					tn.Text = m_ParCollection.GetParamBitCaption(
						pID.ParNameID, pID.BitIndex);
				}
				return;
			}
			foreach (TreeNode subTN in tn.Nodes)
			{
				InitSubTree(subTN);
			}
			tn.ImageIndex = (int)ALVARIOClasses.StatusImage.NORMAL;
			pID = (ActXItemID)tn.Tag;
			if (pID.Category == TStatusCategory.LABEL)
			{
				foreach (LabelInfo li in m_LabelList)
				{
					if (li.ID == pID.ParNameID)
					{
						tn.Text = li.Data;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Marks matching leaves valid or invalid according to whether the parameter's enum range
		/// still contains their bit value, converting between STATUS_* and INVALID_STATUS_*
		/// categories. Returns true if any leaf in the subtree belongs to the parameter, whether or
		/// not its category changed.
		/// </summary>
		protected Boolean NodeValidityUpdate(TreeNode tn, BelneDor.ParInfo pInfo)
		{
			if (tn.Nodes.Count == 0)		// No sub node 
			{
				ActXItemID pID = (ActXItemID)tn.Tag;
				if (pID.ParNameID == pInfo.NameID)
				{
					// BitIndex may be negative while a bit is active, so the absolute value is
					// what is looked up.
					if (pInfo.EnumRange.ContainsValue(Math.Abs(pID.BitIndex)))
					{
						if (pID.Category == TStatusCategory.INVALID_STATUS_ERROR)
						{
							pID.Category = TStatusCategory.STATUS_ERROR;
						}
						else if (pID.Category == TStatusCategory.INVALID_STATUS_WARNING)
						{
							pID.Category = TStatusCategory.STATUS_WARNING;
						}
						// The changed ID is stored back in Tag, which keeps the change even if
						// ActXItemID is a value type and pID is a copy.
						tn.Tag = pID;
					}
					else
					{
						if (pID.Category == TStatusCategory.STATUS_ERROR)
						{
							pID.Category = TStatusCategory.INVALID_STATUS_ERROR;
						}
						else if (pID.Category == TStatusCategory.STATUS_WARNING)
						{
							pID.Category = TStatusCategory.INVALID_STATUS_WARNING;
						}
						tn.Tag = pID;
					}
					return true;
				}
				else
					return false;
			}
			// The compound OR always calls the recursion, so every child is visited even after one
			// has matched.
			Boolean bModified = false;
			foreach (TreeNode subTN in tn.Nodes)
			{
				bModified |= NodeValidityUpdate(subTN, pInfo);
			}
			return bModified;
		}
		
		/// <summary>
		/// Builds a filtered copy of a label subtree for display and appends the alarm text of each
		/// shown active leaf to m_errorString. Returns null for a null node, for a leaf and for a
		/// group whose children are all filtered out, so empty groups disappear from the view.
		/// </summary>
		protected TreeNode UpdateViewSubTree(TreeNode tn)
		{
			if (tn == null) return null;
			if (tn.Nodes.Count == 0) return null;
			ActXItemID pID = (ActXItemID)tn.Tag;
			TreeNode tnNew = new TreeNode();
			tnNew.Tag = tn.Tag;
			tnNew.ImageIndex = tn.ImageIndex;
			tnNew.BackColor = tn.BackColor;
			tnNew.Text = tn.Text;
			// Label children are copied recursively; other children are copied one level deep if
			// the filter accepts them.
			tnNew.Nodes.Clear();
			foreach (TreeNode subTN in tn.Nodes)
			{
				TreeNode tnNode = null;
				ActXItemID pSubID = (ActXItemID)subTN.Tag;
				if (pSubID.Category == TStatusCategory.LABEL) tnNode = UpdateViewSubTree(subTN);
				else
				{
					bool found = filter.FilterLeafNode(pSubID);
					if (found)
					{
						tnNode = new TreeNode();
						tnNode.Tag = subTN.Tag;
						tnNode.Text = subTN.Text;
						tnNode.ImageIndex = subTN.ImageIndex;
						tnNode.BackColor = subTN.BackColor;

						// A negative BitIndex marks an active bit; its enum entry's Alarm text is
						// added to the error line. For example, alarms "A" then "B" give " A, B".
						if (pSubID.BitIndex < 0)	// error occurs
						{
							ParInfo pInfo = m_ParCollection.GetItemByID(pSubID.ParNameID);
							object pObj = pInfo.EnumRange.GetItemByValue(Math.Abs(pSubID.BitIndex));
							if (pObj is EnumAlmCapHlpTuple)		
							{
								EnumAlmCapHlpTuple pSub = (EnumAlmCapHlpTuple)pObj;
								if(pSub.Alarm != "")
								{
									if(m_errorString!="")	// 앞에 error에 대한 설명 id가 있으면
									{
										// 구분자를 넣음
										m_errorString += ",";
									}
									// error에 대한 설명을 추가
									m_errorString += " "+pSub.Alarm;
								}
							}
						}
					}
					else tnNode = null;
				}
				if (tnNode != null)
				{
					tnNew.Nodes.Add(tnNode);
				}
			}
			// A group with no shown children returns null, so its parent or the root loop skips
			// it.
			if (tnNew.Nodes.Count > 0)
				return tnNew;
			return null;
		}

		/// <summary>
		/// Applies a new parameter value to the master subtree, flipping a leaf's BitIndex sign to
		/// record whether its bit is set, then recomputes parent groups. Returns true if anything
		/// changed below this node, which is what lets a change bubble up to the root.
		/// </summary>
		protected Boolean UpdateTagSubTree(TreeNode tn, BelneDor.ParInfo pInfo)
		{
			ActXItemID pID = (ActXItemID)tn.Tag;
			if (tn.Nodes.Count == 0)		// No sub node 
			{
				// Invalid leaves are never marked active or inactive.
				if (pID.Category == TStatusCategory.INVALID_STATUS_ERROR ||
					pID.Category == TStatusCategory.INVALID_STATUS_WARNING)
				{
					return false;
				}
				// BitIndex acts as a mask against the value. For example, BitIndex 4 with value 6
				// gives 4 & 6 = 4, so the leaf becomes -4; a later value of 2 gives 4 & 2 = 0, and
				// the leaf returns to 4.
				if ((pID.ParNameID==pInfo.NameID) && 
					(pID.BitIndex>0) && 
					(Math.Abs(pID.BitIndex) & pInfo.Value2Int64())!=0) 
				{
					pID.BitIndex = -pID.BitIndex;
					tn.Tag = pID;
					return true;
				}
				else if ((pID.ParNameID==pInfo.NameID) && 
					(pID.BitIndex<0) && 
					(Math.Abs(pID.BitIndex) & pInfo.Value2Int64())==0) 
				{
					pID.BitIndex = Math.Abs(pID.BitIndex);
					tn.Tag = pID;
					return true;
				}
				return false;
			}
			// maxValue collects the highest category among active leaves and the stored result of
			// child groups; it starts at 0 when nothing is active.
			Boolean bModified = false;
			long maxValue = 0;
			foreach (TreeNode subTN in tn.Nodes)
			{
				bModified |= UpdateTagSubTree(subTN, pInfo);
			}
			if (bModified)
			{
				// Parents are recomputed only when a child changed, which keeps an untouched
				// group's color and stored category as they were.
				foreach (TreeNode subTN in tn.Nodes)
				{
					ActXItemID pSubID = (ActXItemID)subTN.Tag;
					// A label node's BitIndex holds the category value it computed on an earlier
					// pass, not a bit mask.
					if (pSubID.Category == TStatusCategory.LABEL)
					{
						if (pSubID.BitIndex > maxValue)
						{
							maxValue = pSubID.BitIndex;
						}
					}
					else if (pSubID.BitIndex < 0)	// error occurs
					{
						if (maxValue < (int)(pSubID.Category)) maxValue = (int)(pSubID.Category);
					}
				}
				// Red and yellow are set only outside NE107 mode; RedrawTreeView and the paint
				// handler read these colors.
				if (maxValue == (int)TStatusCategory.STATUS_ERROR)
				{
					if (!isNE107)
						tn.BackColor = System.Drawing.Color.Red;
				}
				else if (maxValue == (int)TStatusCategory.STATUS_WARNING)
				{
					if (!isNE107)
						tn.BackColor = System.Drawing.Color.Yellow;
				}
				else
				{
					tn.BackColor = treStatus.BackColor;
				}
				// The group's result is stored in its own BitIndex so its parent and BlinkSubTree
				// can read it.
				pID.BitIndex = maxValue;
				tn.Tag = pID;
			}
			return bModified;
		}

		/// <summary>
		/// Interface entry for a changed parameter; only bit-enumeration values are handled, and
		/// varNewValue must be a ParInfo or the cast throws.
		/// </summary>
		public void DisplayParameterByID(string nameID, Object varNewValue ) 
		{

			int nIndex = -1;
			// The loop does not stop at a match, so with duplicate names the last entry wins.
			for (int i=0; i<m_ActXItemList.Count; i++)
			{
				if (((ActXItemEntry)m_ActXItemList[i]).NameID == nameID)
				{
					nIndex = i;
				}
			}
			if (nIndex<0) return;

			BelneDor.ParInfo pI = (BelneDor.ParInfo)varNewValue;
			if (pI.VariableType==BelneDor.TVariableType.VARIABLETYPE_BITENUMERATION)
			{
				DisplayBitEnumByIndex(nIndex, pI);
			}

		}

		/// <summary>
		/// Applies the value to the master tree and redraws only if some node changed; an index out
		/// of range is ignored.
		/// </summary>
		public void DisplayBitEnumByIndex(int nIndex, BelneDor.ParInfo pInfo) 
		{
			if (nIndex<0 || nIndex>= m_ActXItemList.Count) return;
			ActXItemEntry gItemEntry = (ActXItemEntry)m_ActXItemList[nIndex];

			if (gItemEntry.ValResID == treStatus)
			{
				Boolean bUpdated = UpdateTagSubTree(m_tnCopy[0], pInfo);
				if (!bUpdated) return;

				RedrawTreeView();
			}
		}

		/// <summary>
		/// Handles a label or value change as chosen by observeItem; an unknown name is ignored,
		/// and the first entry with that name is used.
		/// </summary>
		public void UpdateParamDisplay(String nameID, Object varNewValue, int observeItem )
		{
			BelneDor.ParInfo pInfo = (BelneDor.ParInfo)varNewValue;

			int nIndex=-1;
			ActXItemEntry gItemEntry = null;
			for (int i=0; i<m_ActXItemList.Count; i++)
			{
				gItemEntry=(ActXItemEntry)m_ActXItemList[i];
				if (gItemEntry.NameID==nameID)
				{
					nIndex = i;
					break;
				}
			}
			if (nIndex<0) return;
			// Entries created by Initialize have a null LabelResID, so for them this branch
			// changes nothing.
			if ((int)BelneDor.AdvanceObserver.eOBserveLabel == observeItem)
			{
				if (gItemEntry.LabelResID != null)
				{
					gItemEntry.LabelResID.Text = pInfo.Label;
				}
			}

			if ((int)BelneDor.AdvanceObserver.eObserveValue == observeItem)
			{
				if (pInfo.VariableType==BelneDor.TVariableType.VARIABLETYPE_BITENUMERATION)
				{
					DisplayBitEnumByIndex(nIndex, pInfo);
				}
			}
		}

		/// <summary>
		/// Sets icons for one blink phase. Active error leaves alternate between ALARM1 and ALARM2,
		/// and active warning leaves between NC1 and NC2; inactive leaves go back to normal. Label
		/// groups do the same using the category stored in their BitIndex, and their children are
		/// handled first.
		/// </summary>
		void BlinkSubTree(TreeNode tn)
		{
			if (tn.Nodes.Count == 0)		// No sub node 
			{
				ActXItemID pID = (ActXItemID)tn.Tag;
				// Active leaves in an invalid category match none of the cases below and keep
				// their icon.
				if (pID.BitIndex < 0)
				{
					if (pID.Category == TStatusCategory.STATUS_ERROR &&
						m_timerState==0)
					{
						tn.ImageIndex = (int)ALVARIOClasses.StatusImage.ALARM1;
						return;
					}
					else if (pID.Category == TStatusCategory.STATUS_ERROR &&
						m_timerState==1)
					{
						tn.ImageIndex = (int)ALVARIOClasses.StatusImage.ALARM2;
						return;
					}
					else if (pID.Category == TStatusCategory.STATUS_WARNING &&
						m_timerState==0)
					{
						tn.ImageIndex = (int)ALVARIOClasses.StatusImage.NC1;
						return;
					}
					else if (pID.Category == TStatusCategory.STATUS_WARNING &&
						m_timerState==1)
					{
						tn.ImageIndex = (int)ALVARIOClasses.StatusImage.NC2;
						return;
					}
				}
				else if (tn.ImageIndex != (int)ALVARIOClasses.StatusImage.NORMAL)
				{
					tn.ImageIndex = (int)ALVARIOClasses.StatusImage.NORMAL;
					return;
				}
			}
			else
			{
				foreach (TreeNode subTN in tn.Nodes)
				{
					BlinkSubTree(subTN);
				}

				// Groups that are not labels are never given a status icon here.
				ActXItemID pID = (ActXItemID)tn.Tag;
				if (pID.Category == TStatusCategory.LABEL)
				{
					if (pID.BitIndex == (int)TStatusCategory.STATUS_ERROR &&
						m_timerState==0)
					{
						tn.ImageIndex = (int)ALVARIOClasses.StatusImage.ALARM1;
						return;
					}
					else if (pID.BitIndex == (int)TStatusCategory.STATUS_ERROR &&
						m_timerState==1)
					{
						tn.ImageIndex = (int)ALVARIOClasses.StatusImage.ALARM2;
						return;
					}
					else if (pID.BitIndex == (int)TStatusCategory.STATUS_WARNING &&
						m_timerState==0)
					{
						tn.ImageIndex = (int)ALVARIOClasses.StatusImage.NC1;
						return;
					}
					else if (pID.BitIndex == (int)TStatusCategory.STATUS_WARNING &&
						m_timerState==1)
					{
						tn.ImageIndex = (int)ALVARIOClasses.StatusImage.NC2;
						return;
					}
					else if (tn.ImageIndex != (int)ALVARIOClasses.StatusImage.NORMAL)
					{
						tn.ImageIndex = (int)ALVARIOClasses.StatusImage.NORMAL;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the view only when a flag actually changed, which avoids clearing and refilling
		/// the tree for nothing.
		/// </summary>
		public void onFilterFlagChanged(object sender, CheckErrorWarningEventArgs msg)
		{
			if(filter.ShowNormal != msg.isCheckNormal || filter.ShowWarning != msg.isCheckWarning)
			{
				filter.ShowNormal = msg.isCheckNormal;
				filter.ShowWarning = msg.isCheckWarning;
				RedrawTreeView();
			}
		}
		/// <summary>
		/// Layout for NE107 mode: taller tree, error text moved lower, overall status label hidden
		/// and diagnostic group moved right; with false it does nothing.
		/// </summary>
		public void modifyContentsPosition4NE107(bool isNE107)
		{
			if (isNE107)
			{
				treStatus.Size = new System.Drawing.Size(362, 380);
				labelErrors.Location  = new System.Drawing.Point(10,530);
				labelErrors.Visible = true;
				labelErrorsDesc.Location  = new System.Drawing.Point(70,530);
				labelErrorsDesc.Visible = true;


				lblStatusTotal.Visible = false;

				DiagnosticGroupBox.Location  = new System.Drawing.Point(420, 8);
				DiagnosticGroupBox.Size = new System.Drawing.Size(380, 412);
				DiagnosticGroupBox.Visible = true;
			}
		}
		
		/// <summary>
		/// Rebuilds the visible tree from the master through the filter, then updates the error
		/// text, the "No Error" label and the overall status.
		/// </summary>
		protected void RedrawTreeView()
		{
			// Cleared first because UpdateViewSubTree only appends to it.
			m_errorString = "";
			treStatus.BeginUpdate();
			treStatus.Nodes.Clear();
			foreach(TreeNode tn in m_tnCopy[0].Nodes)
			{
				TreeNode newTN = UpdateViewSubTree(tn);
				if(newTN != null)
				{
					treStatus.Nodes.Add(newTN);
					// Icons are set right away for the current phase instead of waiting up to a
					// second for the next tick.
					BlinkSubTree(newTN);
				}
			}
			treStatus.EndUpdate();
			// With nothing to show, the tree is hidden and the "No Error" label takes its place.
			if(treStatus.Nodes.Count == 0)
			{
				treStatus.Visible = false;
				lblNoError.Visible = true;
			}
			else
			{
				lblNoError.Visible = false;
				treStatus.Visible = true;
				// Only the first two top-level groups are expanded, for example with four groups,
				// groups 0 and 1 open and 2 and 3 closed.
				for(int i = 0; i < this.treStatus.Nodes.Count; i++)
				{
					if(i < 2)
					{
						this.treStatus.Nodes[i].Expand();
					}
					else
					{
						this.treStatus.Nodes[i].Collapse();
					}
				}
			}
			labelErrorsDesc.Text = m_errorString;
			// The overall status follows the master root's color as set by UpdateTagSubTree: red
			// for error, yellow for warning, anything else for normal.
			TreeNode tn1 = m_tnCopy[0]; 
			if (tn1.BackColor == Color.Red)
			{
				lblStatusTotal.Text = "Status : Error";
				lblStatusTotal.GradientColorTwo = Color.Red;
			}
			else if (tn1.BackColor == Color.Yellow)
			{
				lblStatusTotal.Text = "Status : Warning";
				lblStatusTotal.GradientColorTwo = Color.Yellow;
			}
			else
			{
				lblStatusTotal.Text = "Status : Normal";
				lblStatusTotal.GradientColorTwo = Color.LimeGreen;
			}
		}

		#region TimerProcess
		/// <summary>
		/// Each tick, about once a second, draws the current phase and then flips it, so every icon
		/// pair alternates on a two-second cycle.
		/// </summary>
		private void OnTimer(object sender, System.EventArgs e)
		{
			foreach (TreeNode tn in treStatus.Nodes)
			{
				BlinkSubTree(tn);
			}
			m_timerState = 1-m_timerState;
		}
		#endregion

		/// <summary>
		/// Shows the enum help text for the node under the mouse and turns the tooltip off over
		/// empty space, over nodes whose parameter is unknown, and over nodes with no alarm entry.
		/// </summary>
		private void onMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			TreeNode node = treStatus.GetNodeAt(e.X, e.Y);
			if (node != null)
			{
				if (node.Tag != null)
				{
					ActXItemID pID = (ActXItemID)node.Tag;
					ParInfo pInfo = m_ParCollection.GetItemByID(pID.ParNameID);
					if (pInfo == null)
					{
						toolTip1.SetToolTip(treStatus, "");
						toolTip1.Active = false;
					}
					else
					{
						// For a label node, BitIndex holds its stored category, so the lookup uses
						// that value.
						object pObj = pInfo.EnumRange.GetItemByValue(Math.Abs(pID.BitIndex));
						if (pObj is EnumAlmCapHlpTuple)
						{
							EnumAlmCapHlpTuple pSub = (EnumAlmCapHlpTuple)pObj;
							string tmpString = pSub.Help;
							// The help text stores line breaks as a backslash followed by "n",
							// which are turned into real newlines here.
							tmpString = tmpString.Replace("\\n",System.Environment.NewLine);
							// Setting the tooltip only when the node changes keeps it from
							// restarting on every small mouse move.
							if (lastMouseNode != node)
							{
								treStatus.Invalidate();
								toolTip1.SetToolTip(treStatus, tmpString);
								toolTip1.Active = true;
							}
						}
						else
						{
							toolTip1.SetToolTip(treStatus, "");
							toolTip1.Active = false;
						}
					}
				}
			}
			else
			{
				toolTip1.SetToolTip(treStatus, "");
				toolTip1.Active = false;
			}
			lastMouseNode = node;
		}
		/// <summary>
		/// Highlights red or yellow top-level nodes: a translucent tint over the node's text area
		/// and a solid band from its right edge across the control's width. Child nodes are not
		/// painted here.
		/// </summary>
		private void treStatus_Paint(object sender, PaintEventArgs e)
		{
			System.Drawing.Graphics g = e.Graphics;
			System.Drawing.Color nodeColor;
			TreeNodeCollection coll = treStatus.Nodes;
			foreach (TreeNode node in coll)
			{
				if (node != null)
				{
					nodeColor = node.BackColor;
					if (nodeColor == System.Drawing.Color.Red ||
						nodeColor == System.Drawing.Color.Yellow)
					{
						System.Drawing.Color backColor =
							System.Drawing.Color.Transparent;
						if (nodeColor == System.Drawing.Color.Red)
							backColor = System.Drawing.Color.FromArgb(64,255,0,0);
						if (nodeColor == System.Drawing.Color.Yellow)
							backColor = System.Drawing.Color.FromArgb(64,237,237,0);
						using (System.Drawing.SolidBrush backBrush = new System.Drawing.SolidBrush(backColor),
							nodeBrush = new System.Drawing.SolidBrush(nodeColor))
						{
                        g.FillRectangle(
							backBrush,
							node.Bounds.X, node.Bounds.Y,
							node.Bounds.Width, node.Bounds.Height);
                        g.FillRectangle(
							nodeBrush,
							node.Bounds.X+node.Bounds.Width, node.Bounds.Y,
							this.Width, node.Bounds.Height);
						}
					}
				}
			}
		}

		/// <summary>
		/// Repaints so the custom bands are drawn again, and gives the selected node its status
		/// icon instead of the tree's default selected image.
		/// </summary>
		private void onSelChanging(object sender, TreeViewEventArgs e)
		{
			treStatus.Invalidate();
			if (e.Node != null)
				e.Node.SelectedImageIndex = e.Node.ImageIndex;
		}
	}
}
