/*
 * Reports one message and, for a nonzero ID and option, fills the inherited collection with one
 * order under that ID without sending any request.
 */
using miritia.lgx.carrier.loomis;
using miritia.lgx.comm;
using Loomis.LoomisBusinessService;
using System.Web;
using System.Web.Services;

namespace Loomis
{
    public class MockRestTmsDataAccess : EDIAccess
    {

        #region Methods


        public string tmpStockFile { get; set; }
        public override int getMsgNums(long iSID, int iDcgFilter)
        {

            LDebug.write("entering..." + iSID);


            return 1;
        }

        public override long downloadMsg(long iSID)
        {

            LDebug.write("entering..." + iSID);

            // A zero ID or option returns 0 before the collection is touched.
            if (iSID == 0 || lInfo.iOptionID == 0) return 0;

            pCol.setID(iSID);

            pCol.setOrders(1);

            pCol.AddOrder();

            return 1;
        }

        #endregion
    }
}
