/*
 * Lists the three formats that analysis results can be exported to.
 */
namespace WellarexConsole
{
    enum ExportMode
    {
        Excel,
        XML,
        CSV
    }
}
