/*
 * Enumerates sixteen metric identifiers as plain enum values.
 */
namespace TelteRex.MetricsNS
{
    public enum MetricsEnum
    {
        NON, NOF, NOM, NOP, NOPF, NOPM, LOC, WMC, MLOC, CC, PC, NC,DIT,LCOM,FANIN,FANOUT
    }
}
