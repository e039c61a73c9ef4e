namespace BelneDor
{
    /// <summary>
    /// Summary description for DTMResourcePool.
    /// </summary>
    public class DTMResourcePool
    {
        public DTMResourcePool()
        {
        }

        /// <summary>
        /// Get a string resource from the resource pool
        /// If the string resource is not found, an empty string is returned.
        /// </summary>
        static public string GetString(string msgName)
        {
            // A missing resource comes back as "" instead of null, so callers can concatenate the
            // result without checking.
            string strRet = DTMResource.GetString(msgName);

            if (strRet == null)
            {
                strRet = "";
            }

            return strRet;
        }
    }
}
