/*
 * Checks three of the program's geometric rules directly: refusing to close a room whose closing
 * wall crosses another, telling a point inside a polygon from one outside, and joining two
 * overlapping polygons. Figure stores x, y pairs from index 1, with xs in row 0 and ys in row 1.
 */
using System.Linq;
using art_galery;
using Xunit;

namespace art_galery.Tests
{
    public class RuleTests
    {
        [Fact]
        public void AClickNearTheFirstCornerDoesNotCloseTheRoomWhenTheClosingWallCrossesAnother()
        {
            JobTests.Start(1);
            JobTests.Click(700, 100, 1000, 100, 1000, 300, 800, 300, 800, 200, 900, 200, 900, 250);
            // The closing wall from (900,250) to (701,101) meets y = 200 near x = 833, so it
            // crosses the wall from (800,200) to (900,200) and the room stays open.
            JobTests.Click(701, 101);

            Assert.Equal(1, Program.y_n);
            Assert.Equal(8, Program.f);
        }

        private static figure Figure(params double[] points)
        {
            var result = new figure();
            for (int i = 0; i < points.Length / 2; i++)
            {
                result[0][i + 1] = points[2 * i];
                result[1][i + 1] = points[2 * i + 1];
            }
            return result;
        }

        [Fact]
        public void InOrOut2TellsInsideFromOutsideAlsoWhenTheFirstRayPassesACorner()
        {
            figure square = Figure(100, 100, 300, 100, 300, 300, 100, 300);

            // A line from (200,200) to the window's corner (0,0) runs exactly through the square's
            // corner (100,100).
            Assert.True(Program.in_or_out2(200, 200, 4, square));
            Assert.False(Program.in_or_out2(400, 200, 4, square));
        }

        [Fact]
        public void TheUnionOfTwoOverlappingSquaresGoesOverToTheOtherAtEachCrossing()
        {
            figure a = Figure(100, 100, 300, 100, 300, 300, 100, 300);
            figure b = Figure(200, 200, 400, 200, 400, 400, 200, 400);
            var union = new figure();
            long count_a = 4, count_b = 4, count = 0;

            Program.Union_figures(ref a, ref b, ref union, ref count_a, ref count_b, ref count);

            Assert.Equal(8, count);
            // The outline leaves a at the crossing (300,200), follows b round to (200,400), and
            // comes back to a at the crossing (200,300).
            Assert.Equal(new double[] { 100, 300, 300, 400, 400, 200, 200, 100 }, union[0].Skip(1).Take(8));
            Assert.Equal(new double[] { 100, 100, 200, 200, 400, 400, 300, 300 }, union[1].Skip(1).Take(8));
        }
    }
}
