/*
 * Holds a key for an ActiveX node made of a parameter name, a bit index and a status category, and
 * compares keys so that LABEL entries ignore the bit index.
 */
namespace BelneDor
{

    /// <summary>
    /// ActiveXノード情報を保存・比較するための構造体
    /// </summary>
    public struct ActXItemID
    {
        public string ParNameID;
        public long BitIndex;
        public TStatusCategory Category;

        public ActXItemID(string nameID, long bitIndex, TStatusCategory category)
        {
            ParNameID = nameID;
            BitIndex = bitIndex;
            Category = category;
        }

        /// <summary>
        /// 比較演算子
        /// </summary>
		public static bool operator ==(ActXItemID lhs,ActXItemID rhs) {
			// When both categories are LABEL, only ParNameID decides, so ("A", 3, LABEL) equals
			// ("A", 7, LABEL).
			if(lhs.Category == rhs.Category && lhs.Category == TStatusCategory.LABEL) {
				if (lhs.ParNameID  == rhs.ParNameID )
					   return true;
				else 
					return false;
			}
            // Every other case needs category, name and bit index all to match.
            if (lhs.Category == rhs.Category && lhs.ParNameID == rhs.ParNameID &&
                lhs.BitIndex == rhs.BitIndex)
                return true;
            return false;
        }

        /// <summary>
        /// 不等演算子
        /// </summary>
        public static bool operator !=(ActXItemID lhs, ActXItemID rhs)
        {
            // Built on == so the two operators always give opposite answers.
            return !(lhs == rhs);
        }
    }
}
