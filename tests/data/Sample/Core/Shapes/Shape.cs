namespace Core.Shapes
{
    public class Shape
    {
        public int width;

        public Shape()
        {
            init();
        }

        public virtual void init()
        {
        }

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

    public class Level1 : Shape { }
    public class Level2 : Level1 { }
    public class Level3 : Level2 { }
    public class Level4 : Level3 { }
    public class Level5 : Level4 { }
    public class Level6 : Level5 { }
    public class Level7 : Level6 { }
}
