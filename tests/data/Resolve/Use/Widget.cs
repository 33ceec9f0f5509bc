/*
 * An empty internal class in namespace Q, used by Y.
 */
namespace Q
{
    class Widget
    {
    }
}
