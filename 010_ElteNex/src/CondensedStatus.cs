/*
 * Maps a numeric status code to one of five captions: FAILURE, CHECK, MAINTENANCE, OUT OF
 * SPECIFICATION or NORMAL. The mapping comes from a fixed table built in the parameterless
 * constructor. Lookups go straight to the dictionary indexer, so only codes listed in the table
 * are valid.
 */
using System.Collections.Generic;

namespace ElteNex
{
    public class CondensedStatus
    {
        /// <summary>
        /// Keys are sparse, so codes between entries, such as 1 to 34 or 44 to 59, have no caption.
        /// </summary>
        Dictionary<long, string> m_captionList;
        public CondensedStatus()
        {
            // Add throws ArgumentException on a repeated key, so each code may appear only once;
            // adding a code means one new Add line with its caption.
            m_captionList = new Dictionary<long, string>();
            m_captionList.Add(0,"FAILURE");
            m_captionList.Add(35, "FAILURE");
            m_captionList.Add(36, "FAILURE");
            m_captionList.Add(37, "FAILURE");
            m_captionList.Add(38, "FAILURE");
            m_captionList.Add(39, "FAILURE");
            m_captionList.Add(40, "FAILURE");
            m_captionList.Add(41, "FAILURE");
            m_captionList.Add(42, "FAILURE");
            m_captionList.Add(43, "FAILURE");
            m_captionList.Add(60, "CHECK");
            m_captionList.Add(61, "CHECK");
            m_captionList.Add(62, "CHECK");
            m_captionList.Add(63, "CHECK");
            m_captionList.Add(68, "FAILURE");
            m_captionList.Add(72, "FAILURE");
            m_captionList.Add(75, "FAILURE");
            m_captionList.Add(79, "FAILURE");
            m_captionList.Add(104, "MAINTENANCE");
            m_captionList.Add(105, "MAINTENANCE");
            m_captionList.Add(106, "MAINTENANCE");
            m_captionList.Add(107, "MAINTENANCE");
            m_captionList.Add(115, "CHECK");
            m_captionList.Add(116, "CHECK");
            m_captionList.Add(117, "CHECK");
            m_captionList.Add(118, "CHECK");
            m_captionList.Add(119, "CHECK");
            m_captionList.Add(120, "OUT OF SPECIFICATION");
            m_captionList.Add(121, "OUT OF SPECIFICATION");
            m_captionList.Add(122, "OUT OF SPECIFICATION");
            m_captionList.Add(123, "OUT OF SPECIFICATION");
            m_captionList.Add(128, "NORMAL");
            m_captionList.Add(129, "NORMAL");
            m_captionList.Add(130, "NORMAL");
            m_captionList.Add(131, "NORMAL");
            m_captionList.Add(132, "NORMAL");
            m_captionList.Add(133, "NORMAL");
            m_captionList.Add(134, "NORMAL");
            m_captionList.Add(135, "NORMAL");
            m_captionList.Add(137, "NORMAL");
            m_captionList.Add(138, "NORMAL");
            m_captionList.Add(141, "NORMAL");
            m_captionList.Add(142, "NORMAL");
            m_captionList.Add(160, "NORMAL");
            m_captionList.Add(163, "NORMAL");
            m_captionList.Add(164, "MAINTENANCE");
            m_captionList.Add(165, "MAINTENANCE");
            m_captionList.Add(166, "MAINTENANCE");
            m_captionList.Add(167, "MAINTENANCE");
            m_captionList.Add(168, "MAINTENANCE");
            m_captionList.Add(169, "MAINTENANCE");
            m_captionList.Add(170, "MAINTENANCE");
            m_captionList.Add(171, "MAINTENANCE");
            m_captionList.Add(188, "NORMAL");
            m_captionList.Add(189, "NORMAL");
            m_captionList.Add(190, "NORMAL");
            m_captionList.Add(191, "NORMAL");
        }
        /// <summary>
        /// The path is not read and no table is built; only the parameterless constructor fills
        /// m_captionList.
        /// </summary>
        public CondensedStatus(string xmlpath)
        {}
        /// <summary>
        /// Example: 36 returns "FAILURE" and 120 returns "OUT OF SPECIFICATION". 44 is not in the
        /// table, so the indexer throws KeyNotFoundException rather than returning null or an empty
        /// string.
        /// </summary>
        public string GetValueByKey(long key)
        {
            return m_captionList[key];
        }
    }
}
