/*
 * Holds what is known about one device parameter: identity, label, units, format, status flags,
 * enum range, and typed current, minimum, maximum, default and edit values. The TValueType in
 * m_wDataType governs the rest. Each constructor seeds the value slots for it, and the Value,
 * EditValue and Type setters, plus Min and Max for non-string types, pass data through
 * ConvertToLocalType so stored objects match it. IsValidInput reuses that conversion before
 * checking an enum range or limits, and ToString, PrintToString and Value2Int64 read the value
 * back, branching on VariableType.
 */
using System;
using System.Collections;
using System.Resources;



namespace BelneDor
{
	/// <summary>
	/// The combiner class of all attributes of a Parameter. Client AP just needs to pass the reference
	/// of this object along with other method call.
	/// It is an abstraction of all the properties that a Device DD Parameter can have.
	/// </summary>
	public class ParInfo
	{
        // ID of this parameter.
        protected int       m_dwParID;
		// Name ID in CapsuleDD devices. Name ID in Byte blocks is MNEMONIC.
		protected String	m_szNameID;

		// Display format for value.
		protected String	m_szFormat;

		// Current status of the Param instance.
		protected TStatusType	m_dwStatus;

		//----- Variable Status Attributes -----//
		protected TParamStateType	m_bState;

		/// <summary>
		/// Chooses how the value is read (plain, enumeration or bit enumeration), which selects the
		/// branches in ToString, PrintToString, SyncEnumValidity and IsValidInput.
		/// </summary>
		protected TVariableType		m_wVarType;

		//----- Label Attributes -----//
		protected String	m_szLabel;
		protected long		m_lLabelInd;

		//----- Units Attributes -----//
		protected String	m_szUnit;

		//----- Enum Attributes -----//
		protected EnumRange	m_vEnumRange;

		//----- Value Attributes -----//
		protected TValueType	m_wDataType;
		/// <summary>
		/// For numeric types IsValidInput compares against these bounds only when the maximum
		/// exceeds the minimum; for string types they are read as length limits.
		/// </summary>
		protected Object		m_vMinValue;
		protected Object		m_vMaxValue;
		protected Object		m_vDefValue;
		
		protected Object m_vValue;

		protected Object m_vEditValue;

        protected bool m_bValidity;

		//Max byte length supported by byte-oriented parameter.
		protected int m_wByteLength;

		//Tooltip string for the parameter
		protected String m_szTooltip;

		//Unit type for the parameter
		protected TUnitType m_bUnitType;
		
		/// <summary>
		/// Creates a parameter with default attributes.
		/// </summary>
		public ParInfo()
		{
            m_dwParID       = 0;
			m_szNameID		= String.Empty;
			m_szLabel		= String.Empty;
			m_lLabelInd		= 0;
			m_szFormat		= String.Empty;
			m_szUnit		= String.Empty;
			m_dwStatus		= TStatusType.PS_UNINITIALIZED;
			m_bState		= TParamStateType.STTYPE_Undefined;
			m_wVarType		= TVariableType.VARIABLETYPE_DEFAULT;
			m_bUnitType     = TUnitType.NONE;
			
			//Type
			m_vEnumRange	= null;
			// With VALTYPE_OBJECT, ConvertToLocalType passes any object through unchanged, so a
			// default-built instance accepts any value until Type is set.
			m_wDataType		= TValueType.VALTYPE_OBJECT;

			m_vValue     = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vMaxValue  = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vMinValue  = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vDefValue  = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vEditValue = ObjectFactory.GetTypeInstance(m_wDataType);

            m_bValidity     = true;

			// -1 means no byte length was given; only the six-argument constructor supplies one.
			m_wByteLength   = -1; 
			
			//Tooltip string for the parameter
			//Default value is empty string.
			m_szTooltip      = String.Empty; 
		}

		/// <summary>
		/// this() runs first, so unset attributes keep their defaults; an argVarType outside the
		/// TVariableType enum, such as a cast integer, throws ArgumentOutOfRangeException.
		/// </summary>
		public ParInfo(String NameID, TStatusType argStatus, TVariableType argVarType, TValueType argType) : this()
		{
			m_szNameID   = NameID;
			m_dwStatus   = argStatus;

			if(!Enum.IsDefined(typeof(TVariableType), argVarType))
			{
				throw new ArgumentOutOfRangeException();
			}

			m_wVarType   = argVarType;

			m_wDataType  = argType;
			
			
			// this() filled these slots for VALTYPE_OBJECT, so they are rebuilt to match argType.
			m_vValue     = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vMaxValue  = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vMinValue  = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vDefValue  = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vEditValue = ObjectFactory.GetTypeInstance(m_wDataType);
		}

		/// <summary>
		/// Takes a display format instead of a variable type, which therefore stays
		/// VARIABLETYPE_DEFAULT.
		/// </summary>
		public ParInfo(String NameID, TStatusType argStatus, String argDispFormat, TValueType argType) : this()
		{
			m_szNameID   = NameID;
			m_dwStatus   = argStatus;
			m_szFormat   = argDispFormat;

			m_wDataType  = argType;
			
			m_vValue     = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vMaxValue  = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vMinValue  = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vDefValue  = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vEditValue = ObjectFactory.GetTypeInstance(m_wDataType);
		}

		/// <summary>
		/// The label is stored as given here, without the trimming the Label setter applies.
		/// </summary>
		public ParInfo(String NameID, TStatusType argStatus, String argDispFormat, TValueType argType, String label, int byteLength) : this()
		{
			m_szNameID   = NameID;
			m_dwStatus   = argStatus;
			m_szFormat   = argDispFormat;
			m_szLabel    = label;
			m_wByteLength = byteLength;

			m_wDataType  = argType;
			
			m_vValue     = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vMaxValue  = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vMinValue  = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vDefValue  = ObjectFactory.GetTypeInstance(m_wDataType);
			m_vEditValue = ObjectFactory.GetTypeInstance(m_wDataType);
		}


		public int ParID
		{
			get { return m_dwParID;} set { m_dwParID = value;}
		}
		
		public String Unit
		{
			// The setters of Unit, NameID, Label, DisplayFormat and Tooltip call Trim, so they
			// need a non-null value.
			get {return m_szUnit;}	set { m_szUnit = value.Trim();	}
		}
		
		public String NameID
		{
			get { return m_szNameID; }	set { m_szNameID = value.Trim(); }
		}

		public String Label
		{
			get { return m_szLabel; }	set	{ m_szLabel = value.Trim();	}
		}

		public TStatusType Status
		{
			get { return m_dwStatus; }	set	{ m_dwStatus = value; }
		}

		public TParamStateType State
		{
			get { return m_bState; }	set	{ m_bState = value;	}
		}
		
		public String DisplayFormat
		{
			get { return m_szFormat; }	set { m_szFormat = value.Trim(); }
		}

		public int ByteLength
		{
			get { return m_wByteLength; } set { m_wByteLength = value; }
		}

		public TValueType Type
		{
			get { return m_wDataType; }
			set
			{ 
				// m_wDataType must be assigned first because ConvertToLocalType reads it; only
				// m_vValue is reconverted, while the limits, default and edit values keep their
				// old objects. If conversion fails, the exception propagates after the type has
				// already changed.
				m_wDataType = value;
				m_vValue = ConvertToLocalType(m_vValue);
			}
		}

		public TVariableType VariableType
		{
			get { return m_wVarType;}	set { m_wVarType = value;	}
		}

		public Object Max
		{
			get { return m_vMaxValue; }
			set	
			{ 
				// String and packed-ASCII limits are kept unconverted because for those types
				// IsValidInput reads them with Convert.ToInt64 as length bounds, not as text.
				if ((m_wDataType == TValueType.VALTYPE_STRING) || (m_wDataType == TValueType.VALTYPE_PACKEDASCII))
				{
					m_vMaxValue = value;
				}
				else
				{
					m_vMaxValue = ConvertToLocalType(value);
				}
			}
		}

		public Object Min
		{
			get { return m_vMinValue; }
			set	{ 
				if ((m_wDataType == TValueType.VALTYPE_STRING) || (m_wDataType == TValueType.VALTYPE_PACKEDASCII))
				{
					m_vMinValue = value;
				}
				else
				{
					m_vMinValue = ConvertToLocalType(value);
				}
			}
		}

		public Object Value
		{
			get { return m_vValue; }
			// Example: with VALTYPE_BYTE, assigning "0xFF" stores byte 255, while "300" throws
			// OverflowException from Convert.ToByte.
			set	{ m_vValue = ConvertToLocalType(value); }
		}

		public Object EditValue
		{
			get { return m_vEditValue; }
			set	{ m_vEditValue = ConvertToLocalType(value); }
		}

		public bool Validity
		{
			get { return m_bValidity; } 
			set { m_bValidity = value; }
		}
		
		/// <summary>
		/// Used to read/write Enum related class/object. 
		/// </summary>
		public EnumRange EnumRange
		{
			get { return m_vEnumRange; }
			set	{ m_vEnumRange = value; }
        }
        
        public String Tooltip
		{
			get { return m_szTooltip; }	set	{ m_szTooltip = value.Trim();	}
		}

		/// <summary>
		/// Print name, value, ... of this parameter for debugging purpose
		/// </summary>
		public override String ToString()
		{
			String text = "";

			// Starts with the label and a tab. A plain value then adds the value, a tab and the
			// unit; an enumeration adds the value's caption followed directly by the unit; a bit
			// enumeration adds a comma-terminated caption for each matching range entry. Any other
			// variable type yields only the label part.
			text = m_szLabel + ":\t";

			if( VariableType == TVariableType.VARIABLETYPE_DEFAULT)
			{
				text = text + m_vValue + "\t";
				text = text + m_szUnit;
			}
			else if( VariableType == TVariableType.VARIABLETYPE_ENUMERATION)
			{
				// The enumeration branches need m_vEnumRange to be set and a value that
				// Value2Int64 can parse.
				text += m_vEnumRange.GetCaptionByValue(Value2Int64());
				text += m_szUnit;
			}
			else if( VariableType == TVariableType.VARIABLETYPE_BITENUMERATION)
			{
				long lValue = Value2Int64();

				for(int i = 0; i < m_vEnumRange.Count ; i++)
				{
					long lBit = m_vEnumRange.GetValueByIndex(i);
					// Example: value 5 with range values 1, 2 and 4 appends the captions of 1 and
					// 4, each followed by a comma.
					if( (lBit & lValue) > 0 )
					{
						text += m_vEnumRange.GetCaptionByIndex(i) + ",";
					}
				}
			}

			return text;
		}

		/// <summary>
		/// Print name, value, ... of this parameter for debugging purpose
		/// </summary>
		public String PrintToString()
		{
			String text = "";


			// Gives only the value text. An enumeration value missing from the range falls back to
			// the raw value, and a bit enumeration yields an empty string.
			if( VariableType == TVariableType.VARIABLETYPE_DEFAULT)
			{
				text = m_vValue.ToString();
			}
			else if( VariableType == TVariableType.VARIABLETYPE_ENUMERATION)
			{
				if(m_vEnumRange.ContainsValue(Value2Int64()))
				{
					text = m_vEnumRange.GetCaptionByValue(Value2Int64());
				}
				else
				{
					text = Value.ToString();
				}
			}

			return text;
		}

		/// <summary>
        /// This this functon to check if the value of parameter is sync with enum range on setting param value.
		/// </summary>
		public void SyncEnumValidity(System.Collections.ArrayList varNewValue)
		{
			// Only enumeration kinds that have a range forward to it; any other case does nothing.
			if( VariableType == TVariableType.VARIABLETYPE_ENUMERATION || VariableType == TVariableType.VARIABLETYPE_BITENUMERATION)
			{
				if (m_vEnumRange != null)
				{
					m_vEnumRange.Synchronize(varNewValue);
				}
			}
		}


		public bool IsValidInput(Object varNewValue)
		{
            Object vNewValueToCheck = null;
            bool bValid = true;
            
			// A conversion that throws, or one that returns null for an unlisted type, makes the
			// input invalid instead of raising an exception.
			try
			{
                vNewValueToCheck = ConvertToLocalType(varNewValue);
			}
			catch(Exception)
			{
                vNewValueToCheck = null;
			}

            if (vNewValueToCheck == null)
            {
                return false;
            }

			// For enum kinds, the converted value must be one of the range's values; with no
			// range, no input is valid.
			if( m_wVarType == TVariableType.VARIABLETYPE_BITENUMERATION || m_wVarType == TVariableType.VARIABLETYPE_ENUMERATION )
			{
				// Check against enum range
				if (m_vEnumRange != null)
				{
					if (!m_vEnumRange.ContainsValue(Convert.ToInt64(vNewValueToCheck)))
					{
						bValid = false;
					}
				}
				else
					bValid = false;
			}
			else
			{
				// Numeric limit check.
				switch(m_wDataType)
				{
					// Types in neither group, such as dates or VALTYPE_OBJECT, pass once their
					// conversion succeeds.
					case TValueType.VALTYPE_BYTE:
					case TValueType.VALTYPE_UINT16:
					case TValueType.VALTYPE_UINT32:
					case TValueType.VALTYPE_INT16:
					case TValueType.VALTYPE_INT32:
					case TValueType.VALTYPE_INT64:
					case TValueType.VALTYPE_SINGLE:
					case TValueType.VALTYPE_DOUBLE:
                        {
                            double max = Convert.ToDouble(m_vMaxValue);
                            double min = Convert.ToDouble(m_vMinValue);
                            double value = Convert.ToDouble(vNewValueToCheck);

                            // Example: with min 0 and max 100, an input of 150 fails; with min and
                            // max both 0, the check is skipped and 150 passes.
                            if (max > min) // make sure the min and max are valid before doing the check
                            {
                                if ((value < min) || (value > max))
                                {
                                    bValid = false;
                                }
                            }
                        }
						break;

					case TValueType.VALTYPE_STRING:
					case TValueType.VALTYPE_PACKEDASCII:
                        {
                            Int64 max = Convert.ToInt64(m_vMaxValue);
                            Int64 min = Convert.ToInt64(m_vMinValue);
                            Int64 inputLength = vNewValueToCheck.ToString().Length;

                            // Only the upper length is enforced, and only when it is positive and
                            // not below min. Example: max 8 rejects a 9-character string.
                            if ((max >= min) && (max > 0))
                            {
                                if (inputLength > max)
                                {
                                    bValid = false;
                                }
                            }
                        }
						break;
				}
			}

            return bValid;
		}

		/// <summary>
		/// Turns a value into the CLR type for m_wDataType, usually by parsing its text. A null
		/// input returns null, and so does an unlisted type.
		/// </summary>
		public Object ConvertToLocalType(Object vValue)
		{
			if (vValue == null) {return null;}

			String strValue = "";
			Object converted;
			int nBase = 10;

			strValue = vValue.ToString();

			switch( m_wDataType)
			{
				case TValueType.VALTYPE_BYTE:
				case TValueType.VALTYPE_UINT16:
				case TValueType.VALTYPE_UINT32:
					// Only the unsigned types accept a "0x" prefix, in any case, which switches
					// parsing to base 16; the signed types parse decimal, so "0x10" throws
					// FormatException for INT32.
					strValue = strValue.ToLower();
					if (strValue.StartsWith("0x"))
					{
						strValue = strValue.Substring(2);
						nBase = 16;
					}
					break;
			}

			switch(m_wDataType)
			{
				case TValueType.VALTYPE_BYTE:
					converted = Convert.ToByte(strValue, nBase);
					break;
				case TValueType.VALTYPE_INT16:
					converted = Convert.ToInt16(vValue.ToString());
					break;
				case TValueType.VALTYPE_INT32:
					converted = Convert.ToInt32(vValue.ToString());
					break;
				case TValueType.VALTYPE_INT64:
					converted = Convert.ToInt64(vValue.ToString());
					break;
				case TValueType.VALTYPE_UINT16:
					converted = Convert.ToUInt16(strValue, nBase);
					break;
				case TValueType.VALTYPE_UINT32:
					converted = Convert.ToUInt32(strValue, nBase);
					break;
				case TValueType.VALTYPE_SINGLE:
					// Single and double convert the object directly, so numeric input skips the
					// text round trip, while string input is parsed with the current culture.
					converted = Convert.ToSingle(vValue);
					break;
				case TValueType.VALTYPE_DOUBLE:
					converted = Convert.ToDouble(vValue);
					break;
				case TValueType.VALTYPE_STRING:
					converted = vValue.ToString();
					break;
				case TValueType.VALTYPE_PACKEDASCII:
					converted = vValue.ToString();
					break;
				case TValueType.VALTYPE_DATE:
					// Dates are held as UInt32 and date-times as UInt64, parsed from decimal text.
					converted = Convert.ToUInt32(vValue.ToString());
					break;
				case TValueType.VALTYPE_DATEANDTIME:
					converted = Convert.ToUInt64(vValue.ToString());
					break;
				case TValueType.VALTYPE_OBJECT:
					converted = vValue;
					break;
				default:
					converted = null;
					break;
			}

			return converted;
		}
		
		public Int64 Value2Int64()
		{
			Int64 ret = 0;
			
			// Parsing the text accepts integers and whole-number strings. A fractional or hex
			// text, or even a null value, surfaces as a FormatException that includes the original
			// message.
			try
			{
				ret = Int64.Parse(m_vValue.ToString());
			}
			catch(Exception ex)
			{
				throw new FormatException("Unable to convert value to Int64. " + ex.Message);
			}

			return (ret);
		}
    }
}
