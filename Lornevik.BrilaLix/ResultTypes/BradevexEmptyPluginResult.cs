/*
 * Produces fixed XML telling the caller that no data was found: an empty element, or a cancelled
 * element when constructed as cancelled.
 */
namespace Lornevik.BrilaLix.ResultTypes
{
    public class BradevexEmptyPluginResult
    {
        bool cancelled = false;

        public BradevexEmptyPluginResult()
        {
            cancelled = false;
        }

        public BradevexEmptyPluginResult(bool cancelledArg)
        {
            cancelled = cancelledArg;
        }

        /// <summary>
        /// Both forms report framework version 2.
        /// </summary>
        public string toXML()
        {
            if (!cancelled)
                return "<empty><framework-version>2</framework-version>No data found</empty>";
            else
                return "<cancelled><framework-version>2</framework-version>No data found</cancelled>";
        }
    }
}
