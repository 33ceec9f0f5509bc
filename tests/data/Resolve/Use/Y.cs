/*
 * Declares a Widget field, which resolves through the using Q directive.
 */
using Q;

namespace Use
{
    class Y
    {
        Widget w;
    }
}
