/*
 * Holds integer centre coordinates, outer radius and ring width as plain settable properties, with
 * no behaviour.
 */
namespace Sunburst
{
    class DrawingParams
    {
       public int CenterX
       {
            get;set;
       }
       public  int CenterY
        {
            get;set;
        }
       public int Radius
        {
            get;set;
        }
        public int DonutWidth
        {
            get;set;
        }
    }
}
