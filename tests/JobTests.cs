using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using art_galery;
using Xunit;

// The program keeps its state in static fields and draws in one window, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace art_galery.Tests
{
    public class JobTests
    {
        // The L-shaped room: six corners, then a click near the first corner that closes it.
        internal static readonly int[] Room = { 100, 100, 300, 100, 300, 250, 500, 250, 500, 400, 100, 400, 102, 101 };

        internal static void Start(long watchmen)
        {
            // The window fills the screen, as Main leaves it: the inside test casts its rays to the
            // window's corners and edges.
            GraphABC.GraphABC.MaximizeWindow();
            Program.kol = watchmen;
            Program.y_n = 0;
            Program.s = 0;
        }

        internal static void Click(params int[] points)
        {
            for (int i = 0; i < points.Length; i += 2)
                Program.MouseDown(points[i], points[i + 1], 1);
        }

        /// <summary>What the window shows now.</summary>
        internal static Bitmap Shown()
        {
            Form form = Application.OpenForms[0];
            var shot = new Bitmap(form.ClientSize.Width, form.ClientSize.Height);
            form.Invoke((Action)(() => form.DrawToBitmap(shot, new Rectangle(Point.Empty, form.ClientSize))));
            return shot;
        }

        [Fact]
        public void StartReadsTheWatchmenHooksTheMouseAndFillsTheScreen()
        {
            // Whatever ran before, the window is smaller than the screen when Main starts. Asking
            // for its width opens it, so that it can be shrunk.
            GraphABC.GraphABC.WindowWidth();
            Form window = Application.OpenForms[0];
            window.Invoke((Action)(() => window.ClientSize = new Size(640, 480)));
            Console.SetIn(new StringReader("2\n"));
            Program.Main();

            Assert.Equal(2, Program.kol);
            Assert.Equal((Action<int, int, int>)Program.MouseDown, GraphABC.GraphABC.OnMouseDown);
            Assert.Equal(Screen.PrimaryScreen.Bounds.Size, Application.OpenForms[0].ClientSize);
        }

        [Fact]
        public void ClicksOutlineTheRoomSkipACrossingWallAndCloseNearTheFirstCorner()
        {
            Start(2);
            Click(100, 100, 300, 100, 300, 250, 500, 250, 500, 400, 100, 400);
            Click(400, 50);
            Assert.Equal(1, Program.y_n);
            Click(102, 101);

            Assert.Equal(2, Program.y_n);
            Assert.Equal(8, Program.s);
            Assert.Equal(7, Program.f);
            Assert.Equal(new long[] { 100, 100, 300, 300, 500, 500, 100, 100 }, Program.Gallery[0].Take(8));
            Assert.Equal(new long[] { 400, 100, 100, 250, 250, 400, 400, 100 }, Program.Gallery[1].Take(8));
        }

        [Fact]
        public void ClicksAfterTheRoomIsClosedPlaceRedWatchmen()
        {
            Start(3);
            Click(600, 500, 900, 500, 900, 700, 600, 700, 601, 501);
            Click(650, 550, 850, 650);

            Assert.Equal(4, Program.y_n);
            Assert.Equal(3, Program.l);
            Assert.Equal(new long[] { 650, 850 }, new[] { Program.Guards[0][1], Program.Guards[0][2] });
            Bitmap shown = Shown();
            Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(650, 550).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(850, 650).ToArgb());
        }

        [Fact]
        public void TheLastWatchmanDrawsWhatEachOneSees()
        {
            Start(1);
            Click(Room);
            Click(150, 150);

            // Watchman 1 sees the left part and, past the corner (300,250), the right wall from
            // (500,383) down: each corner of that area has a small circle in its colour.
            int own = Program.arr[1].ToArgb();
            Bitmap shown = Shown();
            Assert.Equal(own, shown.GetPixel(146, 146).ToArgb());
            foreach (var corner in new[] { new Point(96, 96), new Point(296, 96), new Point(296, 246), new Point(504, 379), new Point(496, 396), new Point(96, 396) })
                Assert.Equal(own, shown.GetPixel(corner.X, corner.Y).ToArgb());
            Assert.NotEqual(own, shown.GetPixel(504, 246).ToArgb());
        }

        // Each case: the room's clicks, the two watchmen and points on the edges inside the room
        // that bound an area. In the L-shaped room with watchman 2 at (375,375), and in the room
        // with a spike, the walk along area 2 reaches a crossing where area 1's next corner lies
        // on a wall of area 2 (at area 1's corner 5, and at its corner 1): going back along area
        // 1 from there is judged against area 2.
        [Theory]
        [InlineData(new[] { 100, 100, 300, 100, 300, 250, 500, 250, 500, 400, 100, 400, 102, 101 }, new[] { 150, 150, 450, 350 }, new[] { 200, 183, 400, 317 })]
        [InlineData(new[] { 100, 100, 300, 100, 300, 250, 500, 250, 500, 400, 100, 400, 102, 101 }, new[] { 150, 150, 375, 375 }, new[] { 255, 175, 400, 317 })]
        [InlineData(new[] { 500, 750, 450, 800, 350, 800, 300, 400, 500, 450, 600, 250, 501, 751 }, new[] { 400, 600, 400, 750 }, new[] { 543, 386 })]
        public void TheAreasOfWatchmen1And2MergeIntoTheWholeRoomDrawnInBlue(int[] room, int[] watchmen, int[] inside)
        {
            Start(2);
            Click(room);
            Click(watchmen);

            // Together the two watchmen see the whole room: every corner gets a blue circle and
            // every wall a blue line, while the edges inside the room that bound each area don't.
            int blue = Color.Blue.ToArgb();
            int coordinates = room.Length - 2;
            Bitmap shown = Shown();
            for (int i = 0; i < coordinates; i += 2)
            {
                int x = room[i], y = room[i + 1], next_x = room[(i + 2) % coordinates], next_y = room[(i + 3) % coordinates];
                Assert.Equal(blue, shown.GetPixel(x - 5, y - 5).ToArgb());
                Assert.Equal(blue, shown.GetPixel((x + next_x) / 2, (y + next_y) / 2).ToArgb());
            }
            for (int i = 0; i < inside.Length; i += 2)
                Assert.NotEqual(blue, shown.GetPixel(inside[i], inside[i + 1]).ToArgb());
        }
    }
}
