/*
 * Enumerates three export formats: Excel, XML and CSV.
 */
namespace TelteRex.Export
{
    public enum ExportFormat
    {
        Excel, XML, CSV
    }
}
