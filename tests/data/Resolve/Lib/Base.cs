/*
 * A base class with an empty virtual start, and an empty subclass.
 */
namespace Lib
{
    public class Base
    {
        public virtual void start()
        {
        }
    }

    public class Sub : Base
    {
    }
}
