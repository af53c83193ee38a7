// Stand-in for PascalABC.NET's GraphABC unit: only the members that src/art-galery.cs calls,
// written from those calls. A Windows Forms window on a UI thread of its own shows a bitmap that
// the drawing calls paint with System.Drawing; a mouse press in it calls OnMouseDown on a worker,
// so that the window keeps painting while the handler sleeps.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GraphABC
{
    public static class GraphABC
    {
        /// <summary>Called with x, y and the button (1 left, 2 right, 0 other) of each mouse press.</summary>
        public static Action<int, int, int> OnMouseDown;

        private static readonly Bitmap canvas = NewCanvas();
        private static readonly Pen pen = new Pen(Color.Black, 1);
        private static readonly SolidBrush brush = new SolidBrush(Color.White);
        private static readonly Font font = new Font(FontFamily.GenericSansSerif, 9);
        private static readonly Random random = new Random();
        private static readonly object opening = new object();
        private static Form window;
        private static Task clicks = Task.FromResult(0);
        private static Point current;

        private static Bitmap NewCanvas()
        {
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            var bitmap = new Bitmap(screen.Width, screen.Height);
            using (var g = Graphics.FromImage(bitmap))
                g.Clear(Color.White);
            return bitmap;
        }

        /// <summary>
        /// The window opens on the first call that draws or asks for its size in this stub, whereas
        /// GraphABC opens its window as soon as the program starts.
        /// </summary>
        private static Form Window()
        {
            lock (opening)
                if (window == null)
                {
                    var ready = new ManualResetEvent(false);
                    var thread = new Thread(() =>
                    {
                        var form = new Form { Text = "art-galery", StartPosition = FormStartPosition.Manual, Location = Point.Empty, ClientSize = new Size(640, 480) };
                        form.Paint += (sender, e) => { lock (canvas) e.Graphics.DrawImageUnscaled(canvas, 0, 0); };
                        form.MouseDown += (sender, e) => Press(e);
                        form.HandleCreated += (sender, e) => ready.Set();
                        window = form;
                        Application.Run(form);
                    });
                    thread.Start();
                    ready.WaitOne();
                }
            return window;
        }

        private static void Press(MouseEventArgs e)
        {
            Action<int, int, int> handler = OnMouseDown;
            int button = e.Button == MouseButtons.Left ? 1 : e.Button == MouseButtons.Right ? 2 : 0;
            if (handler != null)
                clicks = clicks.ContinueWith(done => handler(e.X, e.Y, button));
        }

        private static void Draw(Action<Graphics> paint)
        {
            Form form = Window();
            lock (canvas)
                using (var g = Graphics.FromImage(canvas))
                    paint(g);
            form.BeginInvoke((Action)form.Invalidate);
        }

        public static void MaximizeWindow()
        {
            Form form = Window();
            form.Invoke((Action)(() =>
            {
                form.ClientSize = Screen.PrimaryScreen.Bounds.Size;
                form.WindowState = FormWindowState.Maximized;
            }));
        }

        public static int WindowWidth() { return Window().ClientSize.Width; }

        public static int WindowHeight() { return Window().ClientSize.Height; }

        public static void SetPenColor(Color color) { pen.Color = color; }

        public static void SetPenWidth(int width) { pen.Width = width; }

        public static void SetBrushColor(Color color) { brush.Color = color; }

        public static Color clRandom() { return Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)); }

        public static Color ARGB(int a, int r, int g, int b) { return Color.FromArgb(a, r, g, b); }

        public static void Line(int x1, int y1, int x2, int y2)
        {
            Draw(g => g.DrawLine(pen, x1, y1, x2, y2));
        }

        public static void MoveTo(int x, int y) { current = new Point(x, y); }

        public static void LineTo(int x, int y)
        {
            Line(current.X, current.Y, x, y);
            current = new Point(x, y);
        }

        /// <summary>A circle filled with the brush and outlined with the pen.</summary>
        public static void Circle(int x, int y, int r)
        {
            Draw(g =>
            {
                g.FillEllipse(brush, x - r, y - r, 2 * r, 2 * r);
                g.DrawEllipse(pen, x - r, y - r, 2 * r, 2 * r);
            });
        }

        /// <summary>The number in black on a box of the brush colour, its top left corner at (x, y).</summary>
        public static void TextOut(int x, int y, int number)
        {
            string text = number.ToString();
            Draw(g =>
            {
                g.FillRectangle(brush, new RectangleF(new PointF(x, y), g.MeasureString(text, font)));
                g.DrawString(text, font, Brushes.Black, x, y);
            });
        }

        /// <summary>Fills the connected area that has the colour found at (x, y).</summary>
        public static void FloodFill(int x, int y, Color color)
        {
            Draw(g =>
            {
                int found = canvas.GetPixel(x, y).ToArgb();
                if (found == color.ToArgb())
                    return;
                var todo = new Stack<Point>();
                todo.Push(new Point(x, y));
                while (todo.Count > 0)
                {
                    Point p = todo.Pop();
                    if (p.X < 0 || p.Y < 0 || p.X >= canvas.Width || p.Y >= canvas.Height || canvas.GetPixel(p.X, p.Y).ToArgb() != found)
                        continue;
                    canvas.SetPixel(p.X, p.Y, color);
                    todo.Push(new Point(p.X + 1, p.Y));
                    todo.Push(new Point(p.X - 1, p.Y));
                    todo.Push(new Point(p.X, p.Y + 1));
                    todo.Push(new Point(p.X, p.Y - 1));
                }
            });
        }
    }
}
