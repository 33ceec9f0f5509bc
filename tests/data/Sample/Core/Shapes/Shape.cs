/*
 * Sample code for the analyser: Shape's constructor calls its virtual init, and area mixes literal
 * multipliers, a switch and an empty catch. Printer holds two identical chains of twenty-one
 * increments, and Level1 to Level7 form a seven-deep chain of empty subclasses.
 */
namespace Core.Shapes
{
    public class Shape
    {
        public int width;

        /// <summary>
        /// Calls the virtual init, so an override runs before any subclass constructor body.
        /// </summary>
        public Shape()
        {
            init();
        }

        public virtual void init()
        {
        }

        /// <summary>
        /// Kind 1 returns a*3.5, so Program's call with a=2 gives 7; kind 2 returns b*42; any other
        /// kind tries c/d as integer division, and when d is 0 the empty catch swallows the
        /// exception and e+f+g+h is returned.
        /// </summary>
        public double area(int kind, int a, int b, int c, int d, int e, int f, int g, int h)
        {
            switch (kind)
            {
                case 1:
                    return a * 3.5;
                case 2:
                    return b * 42;
            }
            try
            {
                return c / d;
            }
            catch (System.Exception)
            {
            }
            return e + f + g + h;
        }
    }

    public class Printer
    {
        /// <summary>
        /// Returns v0+21, e.g. 5 gives 26; second computes the same.
        /// </summary>
        public int first(int v0)
        {
            int v1 = v0 + 1;
            int v2 = v1 + 1;
            int v3 = v2 + 1;
            int v4 = v3 + 1;
            int v5 = v4 + 1;
            int v6 = v5 + 1;
            int v7 = v6 + 1;
            int v8 = v7 + 1;
            int v9 = v8 + 1;
            int v10 = v9 + 1;
            int v11 = v10 + 1;
            int v12 = v11 + 1;
            int v13 = v12 + 1;
            int v14 = v13 + 1;
            int v15 = v14 + 1;
            int v16 = v15 + 1;
            int v17 = v16 + 1;
            int v18 = v17 + 1;
            int v19 = v18 + 1;
            int v20 = v19 + 1;
            int v21 = v20 + 1;
            return v21;
        }

        public int second(int v0)
        {
            int v1 = v0 + 1;
            int v2 = v1 + 1;
            int v3 = v2 + 1;
            int v4 = v3 + 1;
            int v5 = v4 + 1;
            int v6 = v5 + 1;
            int v7 = v6 + 1;
            int v8 = v7 + 1;
            int v9 = v8 + 1;
            int v10 = v9 + 1;
            int v11 = v10 + 1;
            int v12 = v11 + 1;
            int v13 = v12 + 1;
            int v14 = v13 + 1;
            int v15 = v14 + 1;
            int v16 = v15 + 1;
            int v17 = v16 + 1;
            int v18 = v17 + 1;
            int v19 = v18 + 1;
            int v20 = v19 + 1;
            int v21 = v20 + 1;
            return v21;
        }
    }

    public class Level1 : Shape { }
    public class Level2 : Level1 { }
    public class Level3 : Level2 { }
    public class Level4 : Level3 { }
    public class Level5 : Level4 { }
    public class Level6 : Level5 { }
    public class Level7 : Level6 { }
}
