/*
 * Builds a Level7 shape and prints area for nine literal integers.
 */
using Core.Shapes;

namespace App
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Shape shape = new Level7();
            System.Console.WriteLine(shape.area(1, 2, 3, 4, 5, 6, 7, 8, 9));
        }
    }
}
