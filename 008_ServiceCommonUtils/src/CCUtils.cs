using System;
using System.IO.Ports;
using System.Text;
using Microsoft.Win32;
using System.IO;

namespace ServiceCommonUtils
{
    /// <summary>
    /// One row of the parameter table, pairing a send parameter with the parameter received in
    /// response.
    /// </summary>
    public class VariableDefine
    {
        public int Pattern;					// 0:send parameter, 1:received parameter
        public String StrBlockTag;			// Block tag of send parameter
        public String StrSendParamName;		// Send parameter
        public int SlotNumber;			    // Slot number
        public int RelativeIndex;			// Unit number
        public int SendIndex;				// Index number of send parameter (0~255)
        public int SendSubIndex;			// Sub index of send parameter (0~255)
        public uint SendItem1;				// Response condition set value of send parameter
        public int SendItem2;				// 0 or 1
        public String StrRecParamName;		// Received parameter
        public int RecIndex;				// Index number of received parameter (0~255)
        public int RecSubIndex;			    // Sub index of received parameter (0~255)
        public bool Reverse;				// Enable or disable data with reference to each bit
        public int ParamType;				// 0:unsigned, 1:signed, 2:string, 3:bit sequence
        public string StrDispFormat;
        public String StrLabel;			    // Data storage label
        public int ParamSize;

        /// <summary>
        /// Arguments are stored as given with no range checks, so callers must keep indexes within
        /// 0~255 and Pattern and ParamType within their listed codes.
        /// </summary>
        public VariableDefine(int pattern, String strBlockTag, String strSendParamName,
                    int slotNumber, int relativeIndex, int sendIndex, int sendSubIndex,
                    uint sendItem1, int sendItem2, String strRecParamName, int recIndex,
                    int recSubIndex, bool reverse, int paramType, int paramSize,
                    String strDispFormat, String strLabel)
        {
            this.Pattern = pattern;
            this.StrBlockTag = strBlockTag;
            this.StrSendParamName = strSendParamName;
            this.SlotNumber = slotNumber;
            this.RelativeIndex = relativeIndex;
            this.SendIndex = sendIndex;
            this.SendSubIndex = sendSubIndex;
            this.SendItem1 = sendItem1;
            this.SendItem2 = sendItem2;
            this.StrRecParamName = strRecParamName;
            this.RecIndex = recIndex;
            this.RecSubIndex = recSubIndex;
            this.Reverse = reverse;
            this.ParamType = paramType;
            this.StrLabel = strLabel;
            this.StrDispFormat = strDispFormat;
            this.ParamSize = paramSize;
        }
    }

    /// <summary>
    /// Temporary table during table creation
    /// </summary>
    public class CommPair
    {
        public int Index;			// Index number of send parameter (0~255)
        public string[] ParameterName;
        public CommPair(int index, int parameterCount)
        {
            Index = index;
            // Slots start as null; parameterCount must be zero or more, or array creation throws.
            ParameterName = new string[parameterCount];
        }

        /// <summary>
        /// Returns the slot count only when cmd matches this pair's index, otherwise 0, so callers
        /// can sum over all pairs to count entries for one command.
        /// </summary>
        public int NumofEntry(int cmd)
        {
            if (this.Index != cmd)
                return 0;
            return ParameterName.Length;
        }

    }

    public class FileWriter
    {

        public FileWriter()
        {

        }
         
        /// <summary>
        /// File output
        /// </summary>
        /// <param name="saveData">string to hold the data to save</param>
        public void SaveToCSVFile(string saveData)
        {
            // Select the file to save
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            // Limits the dialog to .csv files.
            dialog.Filter = "CSV File (*.csv)|*.csv";
            dialog.InitialDirectory = "C:\\FM\\Export\\";

            // Nothing is written unless the user confirms with OK; a cancelled dialog leaves no
            // file and shows no message.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // Text is encoded as Shift_JIS, so characters that code page cannot represent
                    // do not round-trip. An existing file at the chosen path is overwritten.
                    System.IO.File.WriteAllText(dialog.FileName, saveData, Encoding.GetEncoding("Shift_JIS"));
                }
                catch (Exception e)
                {
                    // Any write failure is reported to the user and swallowed, so the caller
                    // cannot tell whether saving succeeded.
                    System.Windows.Forms.MessageBox.Show("Failed to save the file...：" + e.Message);
                }
            }

        }

    }
}
