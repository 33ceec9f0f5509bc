/*
 * Contract for exporters: one method that receives the export properties.
 */
namespace TelteRex.Export
{
    public interface IExport
    {
        void export(ExportProperties expProperties);
    }
}
