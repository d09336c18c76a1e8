/*
 * Converts between ConnectionMethod and ConnectionType values by finding them in a shared
 * two-column table, and returns a fixed default when a value has no row.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using ProductFamily = Pritatro.Common.Communication.CommonUtil.ProductFamily;
using ConnectionType = Pritatro.Common.Communication.CommonUtil.ConnectionType;

namespace Pritatro.Common.ProxyCore.Processor
{
    public static class CommonDataConverter
    {
        #region productFamily

        static int[,] PacProductMapTable = new int[,]
            {
                { 0, 1},
           };

        /// <summary>
        /// Each row pairs a ConnectionMethod value (column 0) with a ConnectionType value (column
        /// 1). Both lookups scan the same rows, so a row added here works in both directions.
        /// </summary>
        static int[,] ConnProgTypeMapTable = new int[,]
            {
                { 2, 16},
            };

        public static ConnectionType ToCCCConnectionType(ConnectionMethod programmingType)
        {
            // Length counts every element, so dividing by the two columns gives the row count:
            // with one row, Length is 2 and the loop runs once. A method value of 2 returns
            // ConnectionType 16; anything else returns None.
            for (int i = 0; i < ConnProgTypeMapTable.Length / 2; i++)
            {
                if (ConnProgTypeMapTable[i, 0] == (int)programmingType)
                {
                    return (ConnectionType)ConnProgTypeMapTable[i, 1];
                   
                }
            }

            return ConnectionType.None;
        }

        public static ConnectionMethod ToProgrammingType(ConnectionType connectionType)
        {
            for (int i = 0; i < ConnProgTypeMapTable.Length / 2; i++)
            {
                if (ConnProgTypeMapTable[i, 1] == (int)connectionType)
                {
                    return (ConnectionMethod)ConnProgTypeMapTable[i, 0];

                }
            }

            // Unmatched types fall back to USB, so ConnectionType 16 maps back to method 2 and
            // every other type reads as USB.
            return ConnectionMethod.USB;
        }

        #endregion
    }
}
