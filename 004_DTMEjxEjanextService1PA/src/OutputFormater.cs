/*
 * Builds one display line for a named parameter taken from a ParList. Each Update method looks the
 * name up. It throws ArgumentNullException when no list has been set and ArgumentException when
 * the name is missing. It then writes the label left-justified in 35 characters, a tab, a comma
 * and the value. The upload method shows integers in hex, the BSTR and DATE methods handle text
 * and date values, and the decode method shows integers in decimal and reads some range parameters
 * as floats. ParameterList must be set before any Update method is called.
 */
using System;

using BelneDor;
using DTMValueConverter = BelneDor.DTMDataConverter;

namespace DTMEjxEjanextService1PA
{
    public class OutputFormater
    {
        /* パラメータリストをセットして指定のパラメータを取り出し、編集する */
        private ParList		m_parList; 

        //---------------------------------------
        public OutputFormater()
        {
        }//OutputFormator


        //---------------------------------------
        public ParList ParameterList
        {
            get{ return m_parList;}
            // A null value is ignored, so once a list is set it cannot be cleared through this
            // property.
            set{if(value!=null) //空オブジェクトの時に、ヌル値は入れない
            {
                m_parList = value;
            }
            }
        }//ParameterList


        /// <summary>
        ///   出力文字列を編集する(HEX or FLOAT型)
        /// </summary>
        public string UpdateHEXorFLOATUploadString(string parName, string string2Display)
        {
            // Gives alarm_1 and Soft rev their own layouts and formats every other name by its
            // value type, with fixed-width hex for integers.
            ParInfo	workParInfo;
            string  lclDisplayString;

            if (m_parList == null)
            {
                throw new System.ArgumentNullException("Parameter list is null."); /* ここでは文字列 */
            }

            // The lookup is by exact name, and the switch below also compares parName literally.
            workParInfo   = m_parList.GetItemByID(parName); /* ここでは、プロパティの値はGetItemByIDで決まった文字列の名前*/
            if (workParInfo == null)
            {
                throw new System.ArgumentException("Parameter "+ parName +" not found!");
            }

            lclDisplayString = "";/* ここでは、文字列 */
            switch (parName)
            {
                case "alarm_1":
                    {
                        ParInfo	alarm_2;
                        // alarm_2 must also be in the list; its value is printed straight after
                        // alarm_1's as eight more hex digits, so values 0x1 and 0x10 give
                        // 0000000100000010.
                        alarm_2   = m_parList.GetItemByID("alarm_2");
                        lclDisplayString = String.Format("{0,-35:s}" + "\t, " + "{1:X8}{2:X8}\n", string2Display, workParInfo.Value,alarm_2.Value);
                        break;
                    }
                case "Soft rev":
                    {
                        // The 0.00 pattern needs a numeric value: 1.5 prints as 1.50.
                        lclDisplayString = String.Format("{0,-35:s}" + "\t, " + "{1:0.00}\n", string2Display, workParInfo.Value);
                        break;
                    }
                default:
                {
                    switch (workParInfo.Type)/* ここでは、ＥＮＵＭ型 */
                    {
                        // VALTYPE_OBJECT, and any type not listed, yields an empty string, so nothing is
                        // added to the output.
                        case TValueType.VALTYPE_OBJECT:
                            break;

                        case TValueType.VALTYPE_BYTE:
                            // Each cast unboxes, so the boxed value must be exactly the named type
                            // or an InvalidCastException is thrown.
                            lclDisplayString = String.Format("{0,-35:s}"+"\t, " + "{1:X2}\r\n", string2Display, (Byte) workParInfo.Value);
                            break;

                        case TValueType.VALTYPE_UINT16:
                            // VALTYPE_UINT16 is cast to UInt16 and printed as four hex digits, while
                            // VALTYPE_UINT32 uses UInt32 and eight digits.
                            lclDisplayString = String.Format("{0,-35:s}" + "\t, " + "{1:X4}\r\n", string2Display, (UInt16) workParInfo.Value);
                            break;

                        case TValueType.VALTYPE_UINT32:
                            lclDisplayString = String.Format("{0,-35:s}" + "\t, " + "{1:X8}\r\n", string2Display, (UInt32) workParInfo.Value);
                            break;

                        case TValueType.VALTYPE_INT16:
                            // Signed values print their two's-complement bits: Int16 -1 gives
                            // FFFF, and Int32 -1 gives FFFFFFFF.
                            lclDisplayString = String.Format("{0,-35:s}" + "\t, " + "{1:X4}\r\n", string2Display, (Int16) workParInfo.Value);
                            break;

                        case TValueType.VALTYPE_INT32:
                            lclDisplayString = String.Format("{0,-35:s}" + "\t, " + "{1:X8}\r\n", string2Display, (Int32) workParInfo.Value);
                            break;

                        case TValueType.VALTYPE_SINGLE:
							// F with no precision uses the culture's NumberDecimalDigits; with the
							// invariant culture 3.14159 prints as 3.14.
							lclDisplayString = String.Format("{0,-35:s}" + "\t, " + "{1:F}\r\n", string2Display, (float)workParInfo.Value);
                            break;
                    }
                    break;
                }
            }

            return lclDisplayString;
        }//UpdateHEXorFLOATUploadString()
        

        /// <summary>
        ///  出力文字列を編集する(BSTR型)
        /// </summary>
        public string UpdateBSTRDataString(string parName, string string2Display)
        {
            // Pairs the label with a text value, and the result ends with Environment.NewLine in
            // both branches.
            ParInfo	workParInfo;
            string  lclDisplayString;

            if (m_parList == null)
            {
                throw new System.ArgumentNullException("Parameter list is null.");
            }

            workParInfo  = m_parList.GetItemByID(parName);
            if (workParInfo == null)
            {
                throw new System.ArgumentException("Parameter "+ parName +" not found!");
            }

            lclDisplayString="";
            // Only VALTYPE_STRING and VALTYPE_PACKEDASCII values are shown; for any other type the label is
            // returned alone.
            if ((TValueType.VALTYPE_STRING == workParInfo.Type)||(TValueType.VALTYPE_PACKEDASCII == workParInfo.Type))
            {
                // The cast needs the value to be a string or null; null prints as nothing after
                // the comma.
                lclDisplayString = String.Format("{0,-35:s}"+"\t, " + "{1:s}", string2Display, (string) workParInfo.Value);
            }
            else
            {
                lclDisplayString = string2Display;
            }
            return lclDisplayString + Environment.NewLine;
        }//UpdateBSTRDataString()

        /// <summary>
        ///  出力文字列を編集する(DATE型)  
        /// </summary>
        public string UpdateDATEDataString(string parName, string string2Display)
        {
            // Date values are formatted by DTMDataConverter, which fills lclDisplayString through
            // its ref parameter; types other than DATE and DATEANDTIME return just the label and a
            // newline.
            ParInfo	workParInfo;
            string  lclrawDateValue;
            string  lclDisplayString;
            string  lclCombinedString;


            if (m_parList == null)
            {
                throw new System.ArgumentNullException("Parameter list is null.");
            }

            workParInfo  = m_parList.GetItemByID(parName);
            if (workParInfo == null)
            {
                throw new System.ArgumentException("Parameter "+ parName +" not found!");
            }
            lclrawDateValue   =""; lclDisplayString =""; lclCombinedString="";

            switch (workParInfo.Type)
            {
                case TValueType.VALTYPE_DATE:
                {
                    uint	date;
                    // VALTYPE_DATE is unboxed as uint here and VALTYPE_DATEANDTIME as ulong below;
                    // a value boxed as another type throws InvalidCastException.
                    date = (uint)workParInfo.Value;
                    DTMValueConverter.DateDisplayValue(date, ref lclDisplayString);
                    lclCombinedString = String.Format("{0,-35:s}"+"\t, " + "{1:s}"+"\n", string2Display, lclDisplayString);
                    break;
                }
                case TValueType.VALTYPE_DATEANDTIME:
                {
                    ulong	ulongDate;
                    ulongDate = (ulong)workParInfo.Value;
                    DTMValueConverter.DateAndTimeDisplayValue(ulongDate, ref lclDisplayString);
                    lclCombinedString = String.Format("{0,-35:s}\t, {1:s}\r\n", string2Display, lclDisplayString);
                    break;
                }
            default:
                {
                    lclCombinedString = string2Display + Environment.NewLine;
                    break;
                }
            }
            return lclCombinedString;
        }//UpdateDATEDataString()



        /// <summary>
        /// 編集された文字列を変更する（HEX or FLOAT型）
        ///  特定のパラメーターを編集する（Soft rev, Max/Min 値）
        ///  ENUM型
        /// </summary>
        /// <param name="parName"></param>
        /// <param name="string2Display"></param>
        /// <returns></returns>
        public string UpdateHEXorFLOATDecodeString(string parName, string string2Display)
        {
            // Decimal counterpart of UpdateHEXorFLOATUploadString: it shares the Soft rev layout
            // and adds range parameters whose 32-bit integer is read as a float.
            ParInfo			workParInfo;
            string			lclDisplayString;

            if (m_parList == null)
            {
                throw new System.ArgumentNullException("Parameter list is null.");
            }

            workParInfo   = m_parList.GetItemByID(parName);
            
                if (workParInfo == null)
            {
                throw new System.ArgumentException("Parameter "+ parName +" not found!");
            }

            lclDisplayString = "";
            switch (parName)
            {
                case "Soft rev":
                {
                    lclDisplayString = string.Format("{0,-35:s}"+"\t, " + "{1:0.00}\n", string2Display, workParInfo.Value);
                    break;
                }
                // These names hold a float's bit pattern in a UInt32; its bytes are read back as a
                // Single, so 0x3F800000 becomes 1.0 under IEEE 754 before Float2String formats it.
                case "DP Max Range":
                case "SP Max Range":
                case "FlowRate Max":
                case "FlowRate Min":
                case "ExtTemp Max":
                case "ExtTemp Min":
				case "ExtTemp Reg Max":
				case "ExtTemp Reg Min":
                {
                    uint  wDwordValue;
                    Byte[] byteData = new Byte[4]; 
                    float floatValue=0.0F;

                    wDwordValue = (UInt32)workParInfo.Value;
                    // GetBytes and ToSingle use the same byte order, so the 32 bits are
                    // reinterpreted unchanged on any platform.
                    byteData = BitConverter.GetBytes(wDwordValue); //wDwordValueをbyteData配列に入れる
                    floatValue = BitConverter.ToSingle(byteData, 0); //変数floatValueに32 bit整数をfloat単位に変更した結果を渡す

                    lclDisplayString = string.Format("{0,-35:s}"+"\t, " + "{1:s}\n", string2Display, DTMValueConverter.Float2String(floatValue) );
                    break;
                }
                default:
                {
                    switch (workParInfo.Type)
                    {
                        case TValueType.VALTYPE_BYTE:
                            // Integer types print in decimal here, so Int16 -5 shows as -5, where
                            // the upload method shows FFFB.
                            lclDisplayString = string.Format("{0,-35:s}"+"\t, " + "{1:d}\r\n", string2Display, (Byte) workParInfo.Value);
                            break;

                        case TValueType.VALTYPE_UINT16:
                            lclDisplayString = string.Format("{0,-35:s}" + "\t, " + "{1:d}\r\n", string2Display, (UInt16) workParInfo.Value);
                            break;

                        case TValueType.VALTYPE_UINT32:
                            lclDisplayString = string.Format("{0,-35:s}" + "\t, " + "{1:d}\r\n", string2Display, (UInt32) workParInfo.Value);
                            break;

                        case TValueType.VALTYPE_INT16:
                            lclDisplayString = string.Format("{0,-35:s}" + "\t, " + "{1:d}\r\n", string2Display, (Int16) workParInfo.Value);
                            break;

                        case TValueType.VALTYPE_INT32:
                            lclDisplayString = string.Format("{0,-35:s}" + "\t, " + "{1:d}\r\n", string2Display, (Int32) workParInfo.Value);
                            break;

                        case TValueType.VALTYPE_SINGLE:
                            // G is applied to the boxed value without a cast, so it works for any
                            // numeric type stored under VALTYPE_SINGLE.
                            lclDisplayString = string.Format("{0,-35:s}" + "\t, " + "{1:G}\r\n", string2Display, workParInfo.Value);
                            break;
                    }
					break;
                }
            }

            // Types not handled above, such as VALTYPE_OBJECT or string types, leave the result
            // empty.
            return lclDisplayString;
        }//UpdateHEXorFLOATDecodeString()
	}//OutputFormater
}
