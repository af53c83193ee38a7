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
            JobTests.Click(701, 101);

            Assert.Equal(1, Program.y_n);
            Assert.Equal(8, Program.f);
        }

        [Fact]
        public void InOrOut2TellsInsideFromOutsideAlsoWhenTheFirstRayPassesACorner()
        {
            var square = new figure();
            double[] x = { 100, 300, 300, 100 }, y = { 100, 100, 300, 300 };
            for (int i = 0; i < 4; i++)
            {
                square[0][i + 1] = x[i];
                square[1][i + 1] = y[i];
            }

            Assert.True(Program.in_or_out2(200, 200, 4, square));
            Assert.False(Program.in_or_out2(400, 200, 4, square));
        }
    }
}
