// Stand-in for PascalABC.NET's PABCSystem unit: only the members that src/art-galery.cs calls,
// written from those calls. Maths on System.Math, Read and Print on the console.
using System;
using System.Text;
using System.Threading;

namespace PABCSystem
{
    public static class PABCSystem
    {
        public static double Sqrt(double x) { return Math.Sqrt(x); }

        public static double Sqr(double x) { return x * x; }

        public static double Abs(double x) { return Math.Abs(x); }

        public static int Round(double x) { return (int)Math.Round(x, MidpointRounding.AwayFromZero); }

        public static int Max(int a, int b) { return Math.Max(a, b); }

        public static void Swap<T>(ref T a, ref T b)
        {
            T buf = a;
            a = b;
            b = buf;
        }

        public static void Sleep(int ms) { Thread.Sleep(ms); }

        /// <summary>Writes each value followed by a space, with no line break.</summary>
        public static void Print(params object[] values)
        {
            foreach (var value in values)
                Console.Write(value + " ");
        }

        /// <summary>Reads the next whole number typed on standard input, skipping white space.</summary>
        public static void Read(ref long value)
        {
            var word = new StringBuilder();
            int c = Console.In.Read();
            while (c >= 0 && char.IsWhiteSpace((char)c))
                c = Console.In.Read();
            while (c >= 0 && !char.IsWhiteSpace((char)c))
            {
                word.Append((char)c);
                c = Console.In.Read();
            }
            value = long.Parse(word.ToString());
        }
    }
}
