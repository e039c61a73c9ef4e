using System;
using System.Collections;
using SDKTYPELIBLib;

namespace BelneDor
{
	/// <summary>
	/// Parameter list observed through the SDK: InitParamSet attaches a value observer to every
	/// parameter the host knows, each update is stored into the ParInfo and handed to the attached
	/// listeners with the observe-item codes of TAttributeType.
	/// </summary>
	public class SdkActXParList : ParList, ISDKObserverCallback
	{
		private ISDKManager	m_SDKManager;
		private ArrayList	m_listeners;
		// observer handle -> ParInfo, and ParInfo -> ISDKObserver
		private Hashtable	m_handles;
		private Hashtable	m_observers;

		public SdkActXParList() : base()
		{
			m_SDKManager = null;
			m_listeners = new ArrayList();
			m_handles = new Hashtable();
			m_observers = new Hashtable();
		}

		public ISDKManager SDKManager
		{
			get { return m_SDKManager; }
			set { m_SDKManager = value; }
		}

		/// <summary>
		/// A listener attached twice is held once.
		/// </summary>
		public void AttachListener(IActXDisplayParameter listener)
		{
			if (!m_listeners.Contains(listener))
			{
				m_listeners.Add(listener);
			}
		}

		/// <summary>
		/// Observes the value of every parameter at the host; a name the host does not know is
		/// flagged PS_NOTEXIST.
		/// </summary>
		public void InitParamSet(enumSDKAccessType accessType)
		{
			if (m_SDKManager == null)
			{
				return;
			}

			for (int i = 0; i < Size; i++)
			{
				ParInfo pInfo = GetItemAtIndex(i);
				if (m_observers.ContainsKey(pInfo))
				{
					continue;
				}

				ISDKDDObjectID objID = m_SDKManager.GetObjectID(accessType, pInfo.NameID);
				if (objID == null)
				{
					pInfo.Status |= TStatusType.PS_NOTEXIST;
					continue;
				}

				ISDKObserver attrObserver = m_SDKManager.GetObjectObserver(objID).GetStdAttributeObserver(enumSDKStdAttributeObserver.soaVALUE);
				if (attrObserver == null)
				{
					continue;
				}

				int handle = attrObserver.Attach(objID.ID, this);
				m_handles[handle] = pInfo;
				m_observers[pInfo] = new DictionaryEntry(attrObserver, handle);
				attrObserver.Enable(handle);
			}
		}

		/// <summary>
		/// Hands the held value to the listeners at once with the attribute's code (callers act on
		/// it right after the call), then asks the host for the current value, which comes back
		/// through Update.
		/// </summary>
		public void ReadParamAttrByID(string nameID, enumSDKStdAttributeObserver attribute)
		{
			ParInfo pInfo = GetItemByID(nameID);
			if (pInfo == null || !m_observers.ContainsKey(pInfo))
			{
				return;
			}

			NotifyListeners(pInfo, (int)attribute);
			DictionaryEntry entry = (DictionaryEntry)m_observers[pInfo];
			((ISDKObserver)entry.Key).Enable((int)entry.Value);
		}

		/// <summary>
		/// Converts the value into EditValue, marks the parameter PS_TRANSIENT and writes it through
		/// the host. A failed write sets PS_WRITEERROR.
		/// </summary>
		public void WriteParamByID(string writeMenu, string nameID, object value)
		{
			ParInfo pInfo = GetItemByID(nameID);
			if (pInfo == null)
			{
				return;
			}

			bool bWritten = false;
			try
			{
				pInfo.EditValue = value;
				pInfo.Status &= ~(TStatusType.PS_MODIFIED | TStatusType.PS_INVALID | TStatusType.PS_WRITEERROR);
				pInfo.Status |= TStatusType.PS_TRANSIENT;
				NotifyListeners(pInfo, (int)TAttributeType.attributeStatus);

				if (m_SDKManager != null)
				{
					ISDKDDObjectID objID = m_SDKManager.GetObjectID(enumSDKAccessType.SDKACCESS_DIRECT, nameID);
					bWritten = (objID != null) && m_SDKManager.WriteValue(objID, writeMenu, pInfo.EditValue);
				}
			}
			catch (Exception)
			{
				bWritten = false;
			}

			if (!bWritten)
			{
				pInfo.Status &= ~TStatusType.PS_TRANSIENT;
				pInfo.Status |= TStatusType.PS_WRITEERROR;
				NotifyListeners(pInfo, (int)TAttributeType.attributeStatus);
			}
		}

		/// <summary>
		/// Stores the host's value and hands label, unit and value (and for enumerations the
		/// display value) to every listener.
		/// </summary>
		public void Update(int hObserver, object varNewValue)
		{
			ParInfo pInfo = (ParInfo)m_handles[hObserver];
			if (pInfo == null)
			{
				return;
			}

			try
			{
				pInfo.Value = varNewValue;
				pInfo.Status &= ~(TStatusType.PS_UNINITIALIZED | TStatusType.PS_TRANSIENT | TStatusType.PS_WRITEERROR | TStatusType.PS_INVALID);
			}
			catch (Exception)
			{
				pInfo.Status |= TStatusType.PS_INVALID;
			}

			NotifyListeners(pInfo, (int)TAttributeType.attributeLabel);
			NotifyListeners(pInfo, (int)TAttributeType.attributeUnit);
			NotifyListeners(pInfo, (int)TAttributeType.attributeValue);
			if (pInfo.VariableType != TVariableType.VARIABLETYPE_DEFAULT)
			{
				NotifyListeners(pInfo, (int)TAttributeType.attributeDisplayValue);
			}
		}

		private void NotifyListeners(ParInfo pInfo, int observeItem)
		{
			foreach (IActXDisplayParameter listener in (ArrayList)m_listeners.Clone())
			{
				listener.UpdateParamDisplay(pInfo.NameID, pInfo, observeItem);
			}
		}

		/// <summary>
		/// Disables and detaches the observers. Safe to call twice and from the finalizer.
		/// </summary>
		public void Dispose()
		{
			lock (this)
			{
				foreach (DictionaryEntry entry in m_observers.Values)
				{
					try
					{
						((ISDKObserver)entry.Key).Disable((int)entry.Value);
						((ISDKObserver)entry.Key).Detach((int)entry.Value);
					}
					catch (Exception)
					{
					}
				}
				m_observers.Clear();
				m_handles.Clear();
				m_listeners.Clear();
			}
		}
	}

	/// <summary>
	/// Observe-item codes handed to IActXDisplayParameter.UpdateParamDisplay.
	/// </summary>
	public enum TAttributeType : int
	{
		attributeValue = 1,
		attributeUnit = 3,
		attributeStatus = 5,
		attributeDisplayValue = 10,
		attributeLabel = 11
	}

	/// <summary>
	/// The observe-item codes of TAttributeType under the names that the status views use.
	/// </summary>
	public enum AdvanceObserver : int
	{
		eObserveValue = TAttributeType.attributeValue,
		eOBserveLabel = TAttributeType.attributeLabel
	}
}
