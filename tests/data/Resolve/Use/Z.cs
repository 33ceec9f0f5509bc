/*
 * Uses Lib's Base through a constructor, a virtual call, and is-tests against Sub and Base.
 */
using Lib;

namespace Use
{
    class Z
    {
        public Z()
        {
            Base b = new Base();
            b.start();
        }

        bool check(object o)
        {
            if (o is Sub || o is Base)
            {
                return true;
            }
            return false;
        }
    }
}
