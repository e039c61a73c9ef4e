using System;
using System.Collections;

namespace BelneDor
{
	/// <summary>
	/// EnumRange is a datatype used to store value range with its captions for enumeration type parameter.
	///	<p><p>e.g a parameter
	///		<br>		SP_SENS_CH_CNT 
	///		<br>with value range    Enumerated : (1,2) 
	///		<br>    Can be constructed using following code 
	///		<br>	EnumRange er = new EnumRange();
	///		<br>	er.AddValueCapPair(1, "1 Channel Measurement");
	///		<br>	er.AddValueCapPair(2, "2 Channel Measurement");
	///		<br>or using the constructor:
	///		<br>	EnumRange er = new EnumRange();
	///		<br>	ArrayList aVal = new ArrayList();
	///		<br>	ArrayList aCap = new ArrayList();
	///		<br>	aVal.Add(1);
	///		<br>	aVal.Add(2);
	///		<br>	aCap.Add("1 Channel Measurement");
	///		<br>	aCap.Add("2 Channel Measurement");
	///		<br>	EnumRange er = new EnumRange(aVal, aCap);
	///		
	///
	///		<br>To access that EnumRange content
	///		<br><blockquote>
	///		For(int i=0; i<er.Count; i++)
	///		<br>	Console.WriteLine("Value:<{0}> Caption:<{1}>", er.GetValueByIndex(i), er.GetCaptionByIndex(i))
	///		<br></blockquote>
	///		<br> Use GetValueByIndex() rather than directly using m_valueRange[index], because the internal storage could be changed in futher version. 
	///		<br>
	///		<br>
	///		<br>
	///		<br>
	///		<br>
	/// </summary>
	public class EnumRange
	{
		// member data
		private ArrayList m_valueRange;
		private Hashtable m_captionList;

		public EnumRange()
		{
			m_valueRange = new ArrayList();
			m_captionList = new Hashtable();
		}

		
		/// <summary>
		/// Constructor for EnumRange using the value and caption array.  Note that parameter will miss unexpected result. If 2 input ArrayLists does not match.
		/// <br>E.G.
		///	<br> The following code will produces same parameter as example in class.
		///	<br>EnumRange er = new EnumRange();
		///	<br>ArrayList aVal = new ArrayList();
		///	<br>ArrayList aCap = new ArrayList();
		///	<br>aVal.Add(1);
		///	<br>aVal.Add(2);
		///	<br>aCap.Add("1 Channel Measurement");
		///	<br>aCap.Add("2 Channel Measurement");
		///	<br>EnumRange er = new EnumRange(aVal, aCap);
		///		
		/// </summary>
		/// <param name="aValueRange">Represents ArrayList of values</param>
		/// <param name="aCaptionList">Represents ArrayList of captions</param>
		public EnumRange(ArrayList aValueRange, ArrayList aCaptionList):this()
		{
			if(aValueRange == null || aCaptionList == null)
			{
				throw new ArgumentNullException();
			}

			if(aValueRange.Count != aCaptionList.Count)
			{
				throw new ArgumentException();
			}

			// The caller's list is adopted and changed in place: each entry is replaced by its
			// parsed long.
			m_valueRange = aValueRange;
			long nkey = 0;
			// build the hash table
			try {
				for(int i=0; i<m_valueRange.Count; i++)
				{
					nkey = long.Parse(m_valueRange[i].ToString());
					m_valueRange[i] = nkey;
					// A duplicate value throws here, and it is reported as ArgumentException.
					m_captionList.Add(nkey, aCaptionList[i]);
				}
			}catch(Exception ex){
				throw new ArgumentException(ex.Message);
			}
		}

		// return the number of elements in the list
		public int Count
		{
			get //readonly 
			{
				return m_valueRange.Count;
			}
		}

		/// <summary>
		/// Add value and a string caption (NOT alarm caption) to EnumRange. 
		/// </summary>
		/// <param name="nValue">Value of the enumeration</param>
		/// <param name="szCaption">String type caption for the enumeration</param>
		public void AddValueCapPair(long nValue, string szCaption)
		{
			AddItem(nValue, szCaption);
		}

		/// <summary>
		/// Add value and alarm caption (means caption for a value with alarm tag)
		/// </summary>
		/// <param name="nValue">Value of the enumeration</param>
		/// <param name="tCaption">Alarm caption</param>
		public void AddValueCapPair(long nValue, EnumAlmCapHlpTuple tCaption)
		{
			AddItem(nValue, tCaption);
		}

		/// <summary>
		/// Insert object of vCaption type into caption list, and insert number of nValue type into value array.
		/// </summary>
		/// <param name="nValue">value of enum</param>
		/// <param name="vCaption">caption, it has two types: string , EnumAlmCapHlpTuple</param>
		protected void AddItem(long nValue, object vCaption)
		{
			if(nValue < 0)
			{
				throw new ArgumentException("Negative enum value is not allowed!");
			}
			if (!m_captionList.ContainsKey(nValue))
			{
				m_captionList.Add(nValue, vCaption);
			}
			
			if(!m_valueRange.Contains(nValue))
			{
				m_valueRange.Add(nValue);
			}
		}

		/// <summary>
		/// Return caption according to value passed in. 
		/// </summary>
		/// <param name="nValue">value of enum </param>
		/// <returns>return null if not exist, otherwise rturn caption.</returns>
		public string GetCaptionByValue(long nValue)
		{
			if(!m_valueRange.Contains(nValue))
			{
				return null;
			}

			object captionObj = m_captionList[nValue];
			if(captionObj is string)
			{
				return (string)captionObj;
			}
			else if(captionObj is EnumAlmCapHlpTuple)
			{
				return ((EnumAlmCapHlpTuple)captionObj).Caption;
			}

			return null;
		}

		/// <summary>
		/// Get value according to the index in A collection
		/// </summary>
		/// <param name="nIndex">Index for collection A</param>
		/// <returns>Return value according to the index in A collection</returns>
		public long GetValueByIndex(int nIndex)
		{
			if(nIndex < 0 || nIndex >= m_valueRange.Count)
			{
				throw new System.ArgumentOutOfRangeException();
			}

			return (long)m_valueRange[nIndex];
		}

		/// <summary>
		/// Get index in A collection according to the value.
		/// </summary>
		/// <param name="nValue">Value used to search and return </param>
		/// <returns>Return -1 if no item which its value equals the value, Otherwise return index in A collection.</returns>
		public int GetIndexByValue(long nValue)
		{
			for(int nIndex = 0; nIndex < m_valueRange.Count; nIndex++)
			{
				if((long)m_valueRange[nIndex] == nValue)
				{
					return nIndex;
				}
			}

			//not found
			return -1;
		}

		
		/// <summary>
		/// Judge whether value in A and B list exists or not.
		/// </summary>
		/// <param name="nValue">Value used to judge </param>
		/// <returns>Return true if value in A and B list exists, Otherwise return false</returns>
		public bool ContainsValue(long nValue)
		{
			return m_valueRange.Contains(nValue);
		}

		/// <summary>
		/// Get caption according to the index.
		/// </summary>
		/// <param name="nIndex">index for collection A</param>
		/// <returns>Caption string</returns>
		public string GetCaptionByIndex(int nIndex)
		{
			if(nIndex < 0 || nIndex >= m_valueRange.Count)
			{
				throw new System.ArgumentOutOfRangeException();
			}

			long nValue = this.GetValueByIndex(nIndex);
			return this.GetCaptionByValue(nValue);
		}

		/// <summary>
		/// Return object of captions including string type and EnumAlmCapHlpTuple type
		/// </summary>
		/// <param name="nValue">value of enum in list</param>
		/// <returns>return object with may string type and EnumAlmCapHlpTuple type</returns>
		public object GetItemByValue(long nValue)
		{
			return this.m_captionList[nValue];
		}

		/// <summary>
		/// Synchronize with a list of values with presence access status (PS_NOTEXIST). 
		/// </summary>
		/// <param name="rhs">ArrayList which can be list of values with some values having presence access status PS_NOTEXIST</param>
		public void Synchronize(ArrayList rhs)
		{
			if(rhs == null)
			{
				return;
			}
			else
			{
				foreach(long nkey in rhs)
				{
					if(!m_captionList.ContainsKey(nkey))
					{
						throw new ArgumentOutOfRangeException();
					}
				}

				m_valueRange = rhs;
			}
		}
	}
}
