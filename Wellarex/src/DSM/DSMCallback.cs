/*
 * Adapts a MainWindow.updateDSMDoc delegate to IDSM_MsgUpdate, passing each message string to it
 * unchanged.
 */
using Wellarex.DSM;
using RaldeRel;

namespace Wellarex.DSM
{
    public class DSMCallback : IDSM_MsgUpdate
    {
        MainWindow.updateDSMDoc dsmDoc;
        public DSMCallback(MainWindow.updateDSMDoc dsmDoc)
        {
            this.dsmDoc = dsmDoc;
        }

        public void update(string msg)
        {
            this.dsmDoc(msg);
        }
    }
}
