/*
 * Lets the user click out a polygon gallery and place a number of guards read at start-up, then
 * computes and draws each guard's visibility polygon with GraphABC, and finally merges the
 * polygons of guards 1 and 2 into one outline. MouseDown is a state machine driven by y_n. Clicks
 * first build Gallery vertex by vertex, rejecting any edge that crosses an earlier one, then place
 * guards, and the click that places the last guard runs the whole computation. Polygons are held
 * in figure objects with 1-based vertices, row 0 for x and row 1 for y. Most helpers take a vertex
 * count and expect a copy of vertex 1 right after the last vertex. The crossing tests
 * (get_line_intersection, intersection) and the on-segment test feed insert_intersections, whose
 * flagged crossings drive the boundary walk in Union_figures.
 */
using System;
using System.Drawing;
using static GraphABC.GraphABC;
using static PABCSystem.PABCSystem;

namespace art_galery
{
    /// <summary>
    /// Polygon storage with two rows of 1001 coordinates, row 0 for x and row 1 for y; callers use
    /// slots from 1 upward and treat a row-0 value of -1 as a deletion marker.
    /// </summary>
    public class figure
    {
        private readonly double[][] rows = { new double[1001], new double[1001] };

        /// <summary>
        /// Returns the row array itself, so writes through fig[0][i] change the figure.
        /// </summary>
        public double[] this[int row]
        {
            get { return rows[row]; }
        }

        /// <summary>
        /// Copies both rows element by element into the clone's own arrays, so later edits to the
        /// clone leave this figure unchanged.
        /// </summary>
        public figure Clone()
        {
            var copy = new figure();
            Array.Copy(rows[0], copy.rows[0], rows[0].Length);
            Array.Copy(rows[1], copy.rows[1], rows[1].Length);
            return copy;
        }
    }

    /// <summary>
    /// Per-vertex flags, 1001 entries indexed by long and false by default; insert_intersections
    /// sets an entry when that vertex is a crossing point.
    /// </summary>
    public class booleans
    {
        private readonly bool[] items = new bool[1001];

        public bool this[long i]
        {
            get { return items[i]; }
            set { items[i] = value; }
        }
    }

    public class Program
    {
        /// <summary>
        /// Input stage: 0 before the first click, 1 while gallery vertices are added, 2 to 1+kol
        /// while guards are placed, and 2+kol when the computation runs.
        /// </summary>
        public static long y_n;
        /// <summary>
        /// Next free Gallery slot; once the polygon is closed the vertices are 1..f-1 and slot f
        /// holds a copy of vertex 1.
        /// </summary>
        public static long f;
        /// <summary>
        /// Next free Guards slot, so guards occupy 1..l-1.
        /// </summary>
        public static long l;
        /// <summary>
        /// Number of guards, read in Main.
        /// </summary>
        public static long kol;
        /// <summary>
        /// Click counter shown at the window's top-left; the computation resets it and reuses it as
        /// a continue flag.
        /// </summary>
        public static long s;
        /// <summary>
        /// Rows of gallery x and y coordinates, 1-based; on closing, slot 0 gets a copy of the last
        /// vertex so every vertex k has neighbours k-1 and k+1.
        /// </summary>
        public static long[][] Gallery = { new long[1001], new long[1001] };
        public static long[][] Guards = { new long[1001], new long[1001] };
        /// <summary>
        /// One random colour per guard, filled for indices 1 to 67.
        /// </summary>
        public static Color[] arr = new Color[68];

        /// <summary>
        /// Euclidean distance between integer points.
        /// </summary>
        public static double points_dist(long x1, long y1, long x2, long y2)
        {
            return Sqrt(Sqr(Abs(x1 - x2)) + Sqr(Abs(y1 - y2)));
        }

        /// <summary>
        /// Intersection of the two infinite lines through (x1,y1)-(x2,y2) and (x3,y3)-(x4,y4),
        /// found as the parameter t along the first line; e.g. (0,0)-(2,2) with (0,2)-(2,0) gives t
        /// = -4/-8 = 0.5 and the point (1,1). Parallel lines make the denominator zero, so x and y
        /// become infinite or NaN, which callers reject with the x/x == 1 test.
        /// </summary>
        public static void intersection(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, ref double x, ref double y)
        {
            double t = ((x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3)) / ((y4 - y3) * (x2 - x1) - (x4 - x3) * (y2 - y1));
            x = x1 + t * (x2 - x1);
            y = y1 + t * (y2 - y1);
        }

        /// <summary>
        /// Tests whether (x,y) lies on the infinite line through the two points, using the implicit
        /// line value, which equals the distance times the segment length; the arguments come as
        /// x1, x2, y1, y2. For edge (0,0)-(10,0) the value is 10y, so y = 0.04 gives 0.4 and counts
        /// as on the line while y = 0.06 gives 0.6 and does not; longer edges allow a smaller
        /// distance.
        /// </summary>
        public static bool line_and_pixel(double x, double y, double x1, double x2, double y1, double y2)
        {
            return Round((y1 - y2) * x + (x2 - x1) * y + (x1 * y2 - x2 * y1)) == 0;
        }

        /// <summary>
        /// Same rounded line test, with the point also required to lie in the bounding box of the
        /// two endpoints, which limits it to the segment.
        /// </summary>
        public static bool segment_and_pixel(double x, double y, double x1, double x2, double y1, double y2)
        {
            return Round((y1 - y2) * x + (x2 - x1) * y + (x1 * y2 - x2 * y1)) == 0
                && (x >= x1 && x <= x2 || x >= x2 && x <= x1)
                && (y >= y1 && y <= y2 || y >= y2 && y <= y1);
        }

        /// <summary>
        /// Reports whether segments p0-p1 and p2-p3 meet: d1 and d2 are cross products giving the
        /// side of each endpoint of one segment against the other's line, and the segments are
        /// rejected only when both endpoints lie strictly on the same side. Any zero cross product,
        /// as when an endpoint touches the other segment or the segments are collinear, counts as
        /// meeting.
        /// </summary>
        public static bool get_line_intersection(double p0_x, double p0_y, double p1_x, double p1_y, double p2_x, double p2_y, double p3_x, double p3_y)
        {
            double s1_x = p1_x - p0_x;
            double s1_y = p1_y - p0_y;
            double s2_x = p3_x - p2_x;
            double s2_y = p3_y - p2_y;
            double d1 = s1_x * (p2_y - p0_y) - (p2_x - p0_x) * s1_y;
            double d2 = s1_x * (p3_y - p0_y) - (p3_x - p0_x) * s1_y;
            if (d1 < 0 && d2 < 0 || d1 > 0 && d2 > 0)
                return false;
            // Same test the other way round: endpoints of p0-p1 against the line of p2-p3.
            d1 = s2_x * (p0_y - p2_y) - (p0_x - p2_x) * s2_y;
            d2 = s2_x * (p1_y - p2_y) - (p1_x - p2_x) * s2_y;
            if (d1 < 0 && d2 < 0 || d1 > 0 && d2 > 0)
                return false;
            return true;
        }

        /// <summary>
        /// Removes entry del from a list of el entries by shifting del+1..el down one slot in both
        /// rows and zeroing slot el, which is no longer used; expects del &lt;= el.
        /// </summary>
        public static void delete2(ref figure fig, long el, long del)
        {
            for (long i = del; i <= el - 1; i++)
            {
                fig[0][i] = fig[0][i + 1];
                fig[1][i] = fig[1][i + 1];
            }
            fig[0][el] = 0;
            fig[1][el] = 0;
        }

        /// <summary>
        /// Removes every entry whose x is the -1 marker from slots 1..el and returns how many went.
        /// The scan runs from the end so a removal only shifts entries already checked, and el -
        /// del is the current length passed to delete2.
        /// </summary>
        public static long delete_bad(ref figure fig, long el)
        {
            long del = 0;
            for (long i = el; i >= 1; i--)
                if (fig[0][i] == -1)
                {
                    delete2(ref fig, el - del, i);
                    del += 1;
                }
            return del;
        }

        /// <summary>
        /// Same as delete_bad, but the markers in fig decide, and the same slots are removed from
        /// fig2 so the parallel data stays aligned.
        /// </summary>
        public static long delete_bad2(ref figure fig, ref figure fig2, long el)
        {
            long del = 0;
            for (long i = el; i >= 1; i--)
                if (fig[0][i] == -1)
                {
                    delete2(ref fig, el - del, i);
                    delete2(ref fig2, el - del, i);
                    del += 1;
                }
            return del;
        }

        /// <summary>
        /// Returns the first 1-based vertex closer than 2 to (x,y) in both x and y, or 0 when none
        /// is that close; 0 can mean not found because vertices start at 1.
        /// </summary>
        public static long index(figure fig, double x, double y, long el)
        {
            long ind = 0;
            for (int i = 1; i <= el; i++)
                if (Abs(fig[0][i] - x) < 2 && Abs(fig[1][i] - y) < 2)
                {
                    ind = i;
                    break;
                }
            return ind;
        }

        /// <summary>
        /// Marks the later of every pair of vertices closer than 1 in both coordinates, e.g. when
        /// vertices 3 and 7 coincide vertex 7 is marked, then removes the marked ones and returns
        /// the number removed, which callers subtract from their count.
        /// </summary>
        public static long delete_doubles(ref figure fig, long el)
        {
            for (int i = 1; i <= el; i++)
                for (int j = 1; j <= el; j++)
                    if (Abs(fig[0][i] - fig[0][j]) < 1 && Abs(fig[1][i] - fig[1][j]) < 1 && i != j)
                    {
                        fig[0][Max(i, j)] = -1;
                        fig[1][Max(i, j)] = -1;
                    }
            return delete_bad(ref fig, el);
        }

        public static double points_dist(double x1, double y1, double x2, double y2)
        {
            return Sqrt(Sqr(x1 - x2) + Sqr(y1 - y2));
        }

        /// <summary>
        /// Moves the entry at len_place, the one just appended, into slot num_insert and shifts
        /// num_insert..len_place-1 up by one. With num_insert 2 and len_place 5 on a,b,c,d,E: buf =
        /// b, slot 2 = E, the loop copies d to 5 and c to 4, then slot 3 = b, giving a,E,b,c,d.
        /// When num_insert equals len_place the entry stays and a copy also lands in len_place+1.
        /// </summary>
        public static void insert(long num_insert, long len_place, ref figure place_insert)
        {
            double buf = place_insert[0][num_insert];
            place_insert[0][num_insert] = place_insert[0][len_place];
            // Runs from the top slot down so each slot is read before it is overwritten.
            for (long j = num_insert + 1; j <= len_place - 1; j++)
                place_insert[0][num_insert + len_place - j + 1] = place_insert[0][num_insert + len_place - j];
            place_insert[0][num_insert + 1] = buf;

            buf = place_insert[1][num_insert];
            place_insert[1][num_insert] = place_insert[1][len_place];
            for (long j = num_insert + 1; j <= len_place - 1; j++)
                place_insert[1][num_insert + len_place - j + 1] = place_insert[1][num_insert + len_place - j];
            place_insert[1][num_insert + 1] = buf;
        }

        /// <summary>
        /// Parity test: counts the polygon edges crossed by the segment from the guard point to
        /// (xxx,yyy), including the closing edge el to 1, and returns true for an odd count. The
        /// answer means inside only when (xxx,yyy) itself lies outside the polygon; in_or_out2
        /// supplies window corners and edge midpoints as those far points.
        /// </summary>
        public static bool in_or_out(double x_guard, double y_guard, double xxx, double yyy, long el, figure fig)
        {
            long intersect = 0;
            for (int i = 1; i <= el - 1; i++)
            {
                if (get_line_intersection(fig[0][i], fig[1][i], fig[0][i + 1], fig[1][i + 1], x_guard, y_guard, xxx, yyy))
                    intersect += 1;
            }
            if (get_line_intersection(fig[0][el], fig[1][el], fig[0][1], fig[1][1], x_guard, y_guard, xxx, yyy))
                intersect += 1;
            if (intersect % 2 == 0) return false;
            else return true;
        }

        /// <summary>
        /// Point-in-polygon test that checks for a crossing through a vertex, which can spoil the
        /// parity. It casts toward two opposite window points and returns their shared answer if
        /// they agree; otherwise it tries the other diagonal, then the horizontal pair through the
        /// middle, then the vertical pair. If all four pairs disagree it returns true.
        /// </summary>
        public static bool in_or_out2(double x_guard, double y_guard, long el, figure fig)
        {
            if (in_or_out(x_guard, y_guard, 0, 0, el, fig) !=
                in_or_out(x_guard, y_guard, WindowWidth(), WindowHeight(), el, fig))
            {
                if (in_or_out(x_guard, y_guard, 0, WindowHeight(), el, fig) !=
                    in_or_out(x_guard, y_guard, WindowWidth(), 0, el, fig))
                {
                    if (in_or_out(x_guard, y_guard, 0, WindowHeight() / 2, el, fig) !=
                        in_or_out(x_guard, y_guard, WindowWidth(), WindowHeight() / 2, el, fig))
                    {
                        if (in_or_out(x_guard, y_guard, WindowWidth() / 2, WindowHeight(), el, fig) !=
                            in_or_out(x_guard, y_guard, WindowWidth() / 2, 0, el, fig))
                            return true;
                        else
                            return in_or_out(x_guard, y_guard, WindowWidth() / 2,
                                                          WindowHeight(), el, fig);
                    }
                    else
                        return in_or_out(x_guard, y_guard, 0,
                                                      WindowHeight() / 2, el, fig);
                }
                else
                    return in_or_out(x_guard, y_guard, 0,
                                                  WindowHeight(), el, fig);
            }
            else
                return in_or_out(x_guard, y_guard, 0,
                                              0, el, fig);
        }

        /// <summary>
        /// Same move as insert, applied to a flag array so each flag stays at the same index as its
        /// vertex.
        /// </summary>
        public static void insert_boolean(long num_insert, long len_place, ref booleans place_insert)
        {
            bool buf = place_insert[num_insert];
            place_insert[num_insert] = place_insert[len_place];
            for (long j = num_insert + 1; j <= len_place - 1; j++)
                place_insert[num_insert + len_place - j + 1] = place_insert[num_insert + len_place - j];
            place_insert[num_insert + 1] = buf;
        }

        /// <summary>
        /// Draws the closed polygon one vertex at a time: edges i to i+1, then the closing edge n
        /// to 1, with a radius-10 circle and the index at each vertex. It pauses 2000 ms after each
        /// vertex, so n vertices take about 2n seconds.
        /// </summary>
        public static void draw_figure(figure room, long n)
        {
            for (int i = 1; i <= n - 1; i++)
            {
                Line(Round(room[0][i]), Round(room[1][i]), Round(room[0][i + 1]), Round(room[1][i + 1]));
                Circle(Round(room[0][i]), Round(room[1][i]), 10);
                TextOut(Round(room[0][i]), Round(room[1][i]), i);
                Sleep(2000);
            }
            Line(Round(room[0][n]), Round(room[1][n]), Round(room[0][1]), Round(room[1][1]));
            Circle(Round(room[0][n]), Round(room[1][n]), 10);
            TextOut(Round(room[0][n]), Round(room[1][n]), (int)n);
            Sleep(2000);
        }

        /// <summary>
        /// Adds every crossing of the two closed polygons as a vertex of both, and flags it in
        /// intersections1/2. num_vert1 and num_vert2 grow by the number of points added. Slot
        /// num_vert+1 holds a copy of vertex 1 so edge i is always i..i+1.
        /// </summary>
        public static void insert_intersections(ref figure fig1, ref figure fig2, ref long num_vert1, ref long num_vert2, ref booleans intersections1, ref booleans intersections2)
        {
            // fig collects crossing coordinates, and fig_2 keeps, in the same slot, the edge index
            // in the first polygon (row 0) and in the second (row 1).
            figure fig = new figure();
            figure fig_2 = new figure();
            // Closing copies at num_vert+1 let edge i always read vertex i+1, including the last
            // edge.
            fig1[0][num_vert1 + 1] = fig1[0][1];
            fig2[0][num_vert2 + 1] = fig2[0][1];
            fig1[1][num_vert1 + 1] = fig1[1][1];
            fig2[1][num_vert2 + 1] = fig2[1][1];
            long num_points = 0;
            for (int i = 1; i <= num_vert1; i++)
                for (int j = 1; j <= num_vert2; j++)
                {
                    // Если есть пересечение то запишем его координатые и индексы отрезков в котором он содержится.
                    double xxx = 0;
                    double yyy = 0;
                    // The line intersection is computed for every pair of edges; the test below
                    // decides whether it is a real crossing.
                    intersection(fig1[0][i], fig1[1][i], fig1[0][i + 1], fig1[1][i + 1],
                        fig2[0][j], fig2[1][j], fig2[0][j + 1], fig2[1][j + 1], ref xxx, ref yyy);
                    // Accepted when the segments meet by the orientation test, or when the line
                    // point is within 1 of an endpoint of one edge and lies on the other edge; &&
                    // binds tighter than ||, so each distance pair goes with its on-segment test.
                    // The final x/x == 1 holds only for finite nonzero x, dropping NaN and
                    // infinite results from parallel edges and also a point with x exactly 0.
                    if ((get_line_intersection(fig1[0][i], fig1[1][i], fig1[0][i + 1], fig1[1][i + 1], fig2[0][j], fig2[1][j], fig2[0][j + 1], fig2[1][j + 1])
                        || ((points_dist(xxx, yyy, fig2[0][j + 1], fig2[1][j + 1]) < 1)
                        || (points_dist(xxx, yyy, fig2[0][j], fig2[1][j]) < 1)) && segment_and_pixel(xxx, yyy, fig1[0][i], fig1[0][i + 1], fig1[1][i], fig1[1][i + 1])
                        || ((points_dist(xxx, yyy, fig1[0][i + 1], fig1[1][i + 1]) < 1)
                        || (points_dist(xxx, yyy, fig1[0][i], fig1[1][i]) < 1)) && segment_and_pixel(xxx, yyy, fig2[0][j], fig2[0][j + 1], fig2[1][j], fig2[1][j + 1])) && (xxx / xxx == 1))
                    {
                        fig[0][num_points + 1] = xxx;
                        fig[1][num_points + 1] = yyy;
                        fig_2[0][num_points + 1] = i;
                        fig_2[1][num_points + 1] = j;
                        num_points += 1;
                    }
                }
            // Удаляем дубликаты точек
            if (num_points == 1) { }
            else
            {
                // The later of two points within 1 in both coordinates gets the -1 marker;
                // delete_bad2 then removes it from fig and its edge pair from fig_2.
                for (int i = 1; i <= num_points; i++)
                    for (int j = 1; j <= num_points; j++)
                        if (Abs(fig[0][i] - fig[0][j]) < 1 && Abs(fig[1][i] - fig[1][j]) < 1 && i != j)
                        {
                            fig[0][Max(i, j)] = -1;
                            fig[1][Max(i, j)] = -1;
                        }
                num_points -= delete_bad2(ref fig, ref fig_2, num_points);

                // Drops crossings that lie on no edge of the first polygon by the rounded
                // on-segment test, scanning backwards so delete2 only shifts points already
                // checked; the next loop does the same for the second polygon.
                for (long i = num_points; i >= 1; i--)
                {
                    bool flag = true;
                    for (int j = 1; j <= num_vert1; j++)
                        if (segment_and_pixel(fig[0][i], fig[1][i], fig1[0][j], fig1[0][j + 1], fig1[1][j], fig1[1][j + 1]))
                            flag = false;
                    if (flag) { delete2(ref fig, num_points, i); delete2(ref fig_2, num_points, i); num_points -= 1; }
                }
                for (long i = num_points; i >= 1; i--)
                {
                    bool flag = true;
                    for (int j = 1; j <= num_vert2; j++)
                        if (segment_and_pixel(fig[0][i], fig[1][i], fig2[0][j], fig2[0][j + 1], fig2[1][j], fig2[1][j + 1]))
                            flag = false;
                    if (flag) { delete2(ref fig, num_points, i); delete2(ref fig_2, num_points, i); num_points -= 1; }
                }
                for (int i = 1; i <= num_points; i++)
                {
                    // A crossing on a vertex that a polygon already has flags that vertex instead
                    // of being inserted there a second time.
                    long old1 = index(fig1, fig[0][i], fig[1][i], num_vert1);
                    long old2 = index(fig2, fig[0][i], fig[1][i], num_vert2);
                    if (old1 != 0)
                        intersections1[old1] = true;
                    else
                    {
                        // A new point is appended over the closing copy, flagged, and then moved
                        // by insert to just after the start vertex of the edge it was found on;
                        // e.g. a crossing on edge 3 goes to slot 4.
                        fig1[0][num_vert1 + 1] = fig[0][i];
                        fig1[1][num_vert1 + 1] = fig[1][i];
                        intersections1[num_vert1 + 1] = true;
                        num_vert1 += 1;
                        insert(Round(fig_2[0][i] + 1), num_vert1, ref fig1);
                        insert_boolean(Round(fig_2[0][i] + 1), num_vert1, ref intersections1);
                    }
                    if (old2 != 0)
                        intersections2[old2] = true;
                    else
                    {
                        fig2[0][num_vert2 + 1] = fig[0][i];
                        fig2[1][num_vert2 + 1] = fig[1][i];
                        intersections2[num_vert2 + 1] = true;
                        num_vert2 += 1;
                        insert(Round(fig_2[1][i] + 1), num_vert2, ref fig2);
                        insert_boolean(Round(fig_2[1][i] + 1), num_vert2, ref intersections2);
                    }
                    // Each insertion shifts later vertices up by one, so when a vertex was
                    // actually inserted, every later point on a later edge gets its recorded edge
                    // index raised to match. Points on the same edge keep their index and are
                    // inserted at the same slot, ahead of the earlier ones; the pass below puts
                    // such a pair in order of distance.
                    for (int j = 1; j <= num_points; j++)
                    {
                        if ((fig_2[0][j] > fig_2[0][i]) && (j > i) && old1 == 0) fig_2[0][j] += 1;
                        if ((fig_2[1][j] > fig_2[1][i]) && (j > i) && old2 == 0) fig_2[1][j] += 1;
                    }
                }
                // Сдвигаем закрывающий элемент
                fig1[0][num_vert1 + 1] = fig1[0][1];
                fig2[0][num_vert2 + 1] = fig2[0][1];
                fig1[1][num_vert1 + 1] = fig1[1][1];
                fig2[1][num_vert2 + 1] = fig2[1][1];

                // Иключаем больше двух пересечений за такт
                for (int i = 1; i <= num_vert1; i++)
                    if (!intersections1[i])
                    {
                        // k counts the flagged vertices right after the unflagged vertex i,
                        // stopping at 2. The loop breaks at the first unflagged one, and three
                        // flagged in a row also end with k = 2. When k is 2 and the first of the
                        // pair is farther from vertex i than the second, they swap; e.g. i at
                        // (0,0) followed by (8,0) and (3,0) becomes (3,0) then (8,0). Flags need
                        // no swap since both are set.
                        long k = 3;
                        for (int j = 1; j <= 3; j++)
                        {
                            k = j - 1;
                            if (!intersections1[i + j]) break;
                        }
                        if (k == 2 && points_dist(fig1[0][i + 1], fig1[1][i + 1], fig1[0][i], fig1[1][i]) > points_dist(fig1[0][i + 2], fig1[1][i + 2], fig1[0][i], fig1[1][i]))
                        {
                            Swap(ref fig1[0][i + 1], ref fig1[0][i + 2]);
                            Swap(ref fig1[1][i + 1], ref fig1[1][i + 2]);
                        }
                    }

                // Same ordering for the second polygon.
                for (int i = 1; i <= num_vert2; i++)
                    if (!intersections2[i])
                    {
                        long k = 3;
                        for (int j = 1; j <= 3; j++)
                        {
                            k = j - 1;
                            if (!intersections2[i + j]) break;
                        }
                        if (k == 2 && points_dist(fig2[0][i + 1], fig2[1][i + 1], fig2[0][i], fig2[1][i]) > points_dist(fig2[0][i + 2], fig2[1][i + 2], fig2[0][i], fig2[1][i]))
                        {
                            Swap(ref fig2[0][i + 1], ref fig2[0][i + 2]);
                            Swap(ref fig2[1][i + 1], ref fig2[1][i + 2]);
                        }
                    }
                // Crossings are marked in red; the first polygon is then drawn with the red pen
                // still set and the second in green, each with draw_figure's pauses.
                for (int i = 1; i <= num_points; i++)
                {
                    SetBrushColor(Color.Red);
                    SetPenColor(Color.Red);
                    Circle(Round(fig[0][i]), Round(fig[1][i]), 3);
                }
                draw_figure(fig1, num_vert1);
                SetPenColor(Color.Green);
                draw_figure(fig2, num_vert2);
            }
        }

        /// <summary>
        /// True when the segment from vertex point_index to (x,y) crosses a polygon edge other than
        /// the two meeting at point_index, or when (x,y) lies inside the polygon. Those two are
        /// edges point_index-1 and point_index, with edge num_vert taking the place of the edge
        /// before vertex 1. Reads vertex num_vert+1, so the closing copy must be in place.
        /// </summary>
        public static bool segment_in_figure(figure fig, long num_vert, long point_index, double x, double y)
        {
            bool flag_in_vert = false;
            for (int i = 1; i <= num_vert; i++)
            {
                if (get_line_intersection(fig[0][i], fig[1][i], fig[0][i + 1], fig[1][i + 1], fig[0][point_index], fig[1][point_index], x, y)
                    && i != point_index && i != point_index - 1 && !(point_index == 1 && i == num_vert))
                    flag_in_vert = true;
            }

            return flag_in_vert || in_or_out2(x, y, num_vert, fig);
        }

        // Объединение двух фигур
        public static bool Union_figures(ref figure figure1, ref figure figure2, ref figure union,
            ref long num_vertex1, ref long num_vertex2, ref long num_points)
        {
            bool NotEqual = true;
            // Res is the current vertex index in whichever polygon flag selects (true for f1), and
            // BufNumPoint is the walking direction, +1 or -1.
            long Res = 0, BufNumPoint, i1, i2;
            booleans inter1 = new booleans();
            booleans inter2 = new booleans();
            bool flag;
            // The walk works on clones, so insert_intersections adds crossings to f1 and f2 and
            // leaves figure1 and figure2 as they were; i1 and i2 take the grown counts.
            figure f1 = figure1.Clone();
            figure f2 = figure2.Clone();

            i1 = num_vertex1;
            i2 = num_vertex2;
            insert_intersections(ref f1, ref f2, ref i1, ref i2, ref inter1, ref inter2);
            Print(i1, i2);
            // Найдем любую точку не внутри путника, для определения того из какой старой фигуры задавать новые точки 
            bool crossed = false;
            // If no vertex of f1 is flagged as a crossing, the method returns false and leaves
            // union and num_points unchanged.
            for (int i = 1; i <= i1; i++)
                crossed = crossed || inter1[i];
            if (!crossed)
                flag = false;
            else
            {
                flag = true;
                BufNumPoint = 1;
                // The walk starts at the first vertex of f1 that in_or_out2 finds outside f2; if
                // none is outside, the union is a copy of f2.
                for (int i = 1; i <= i1; i++)
                    if (in_or_out2(f1[0][i], f1[1][i], i2, f2) == false)
                    {
                        Res = i;
                        break;
                    }
                if (Res == 0)
                {
                    union = f2.Clone();
                    num_points = i2;
                }
                else
                {
                    long i = Res;
                    // Walks at most i1+i2 steps, appending the current vertex each step; it writes
                    // at slot k but counts in num_points, and the two line up only when num_points
                    // starts at 0, as the caller's count2[1000] does.
                    for (int k = 1; k <= i1 + i2; k++)
                    {
                        // Запись в нашу новую фигуру
                        num_points += 1;
                        Print(Res);
                        if (flag)
                        {
                            union[0][k] = f1[0][Res];
                            union[1][k] = f1[1][Res];
                        }
                        else
                        {
                            union[0][k] = f2[0][Res];
                            union[1][k] = f2[1][Res];
                        }

                        // At a crossing on the polygon being walked, the same point is looked up
                        // in the other polygon; ind2 is used only while walking f1 and ind1 only
                        // while walking f2.
                        if ((inter1[Res] && NotEqual && flag) || (inter2[Res] && flag == false))
                        {
                            long ind1 = index(f1, f2[0][Res], f2[1][Res], i1);
                            long ind2 = index(f2, f1[0][Res], f1[1][Res], i2);
                            // The walk switches polygons when the segment from the crossing to the
                            // other polygon's next vertex, or failing that its previous one, gives
                            // false from segment_in_figure, and BufNumPoint takes that direction.
                            // If neither gives false, it stays on the current polygon in the same
                            // direction.
                            if (flag)
                            {
                                // At index 1 or 0 the previous vertex is taken as i2, the last
                                // one.
                                if (ind2 <= 1)
                                {
                                    if (segment_in_figure(f1, i1, Res, f2[0][ind2 + 1], f2[1][ind2 + 1]) == false)
                                    {
                                        flag = false;
                                        Res = ind2;
                                        BufNumPoint = 1;
                                    }
                                    else if (segment_in_figure(f1, i1, Res, f2[0][i2], f2[1][i2]) == false)
                                    {
                                        flag = false;
                                        Res = ind2;
                                        BufNumPoint = -1;
                                    }
                                }
                                else
                                {
                                    if (segment_in_figure(f1, i1, Res, f2[0][ind2 + 1], f2[1][ind2 + 1]) == false)
                                    {
                                        flag = false;
                                        Res = ind2;
                                        BufNumPoint = 1;
                                    }
                                    else if (segment_in_figure(f1, i1, Res, f2[0][ind2 - 1], f2[1][ind2 - 1]) == false)
                                    {
                                        flag = false;
                                        Res = ind2;
                                        BufNumPoint = -1;
                                    }
                                }
                            }
                            else
                            {
                                // Mirror of the branch above: walking f2, it tests the neighbours
                                // of the matching vertex in f1, with i1 as the wrap.
                                if (ind1 <= 1)
                                {
                                    if (segment_in_figure(f2, i2, Res, f1[0][ind1 + 1], f1[1][ind1 + 1]) == false)
                                    {
                                        flag = true;
                                        Res = ind1;
                                        BufNumPoint = 1;
                                    }
                                    else if (segment_in_figure(f2, i2, Res, f1[0][i1], f1[1][i1]) == false)
                                    {
                                        flag = true;
                                        Res = ind1;
                                        BufNumPoint = -1;
                                    }
                                }
                                else
                                {
                                    if (segment_in_figure(f2, i2, Res, f1[0][ind1 + 1], f1[1][ind1 + 1]) == false)
                                    {
                                        flag = true;
                                        Res = ind1;
                                        BufNumPoint = 1;
                                    }
                                    else if (segment_in_figure(f2, i2, Res, f1[0][ind1 - 1], f1[1][ind1 - 1]) == false)
                                    {
                                        flag = true;
                                        Res = ind1;
                                        BufNumPoint = -1;
                                    }
                                }
                            }
                        }
                        Print(Res);
                        // After a switch, Res is the crossing's index in the new polygon, so this
                        // step moves on to its neighbour; the crossing itself was already appended
                        // from the old polygon.
                        Res += BufNumPoint;
                        // Indices wrap: below 1 goes to the last vertex of the current polygon,
                        // and past its count goes to 1.
                        if (Res < 1)
                        {
                            if (flag) Res = i1; else Res = i2;
                        }
                        if (Res > i1 && NotEqual && flag || Res > i2 && flag == false)
                            Res = 1;
                        // The walk ends on returning to the start vertex i of f1 after at least
                        // one step, so the start is not appended twice.
                        if (Res == i && NotEqual && flag && k != 1)
                            break;
                        NotEqual = true;
                    }

                    // Near-coinciding vertices are removed, then the closing copy is written after
                    // the last vertex and the outline is drawn in blue.
                    num_points -= delete_doubles(ref union, num_points);
                    union[0][num_points + 1] = union[0][1];
                    union[1][num_points + 1] = union[1][1];
                    SetBrushColor(Color.Blue);
                    SetPenColor(Color.Blue);
                    draw_figure(union, num_points);
                }
            }
            // Returns false when no crossing was found; otherwise true if the walk last ran on f1,
            // which includes the case where f2 is copied whole.
            return flag;
        }

        // Вычисление Векторного произведения двух векторов
        public static long vector_multiplicator(long vek1_x, long vek1_y, long vek2_x, long vek2_y)
        {
            // z-component of the 2D cross product; e.g. (1,0) and (0,1) give 1, and parallel
            // vectors give 0.
            return vek1_x * vek2_y - vek1_y * vek2_x;
        }

        /// <summary>
        /// Allocates 1001 empty figures so a guard's polygon can be indexed directly by guard
        /// number.
        /// </summary>
        private static figure[] new_figures()
        {
            var result = new figure[1001];
            for (int i = 0; i < result.Length; i++)
                result[i] = new figure();
            return result;
        }

        /// <summary>
        /// Mouse handler driving the stages. The guard block comes before the closing check, so the
        /// closing click places no guard. The first-click block comes after the vertex block, so
        /// the first vertex is not added twice. The computation check comes last, so the click that
        /// places the last guard also starts it.
        /// </summary>
        public static void MouseDown(int x, int y, int mb)
        {
            TextOut(0, 0, (int)(s + 1));
            s += 1;
            // Each guard click draws a small circle, flood-fills red from the point, and stores
            // the point at slot l.
            if (y_n >= 2 && y_n <= 1 + kol)
            {
                y_n += 1;
                Circle(x, y, 3);
                FloodFill(x, y, Color.Red);
                Guards[0][l] = x;
                Guards[1][l] = y;
                l += 1;
            }

            if (y_n == 1)
            {
                // A click within 10 pixels of vertex 1 on both axes closes the polygon only if the
                // segment from the click to the last vertex f-1 crosses none of edges 1..f-3; edge
                // f-2, which ends at vertex f-1, is left out.
                if (x - 10 <= Gallery[0][1] && x + 10 >= Gallery[0][1] && y - 10 <= Gallery[1][1] && y + 10 >= Gallery[1][1])
                {
                    bool flag = false;
                    for (int i = 1; i <= f - 3; i++)
                        if (get_line_intersection(x, y, Gallery[0][f - 1], Gallery[1][f - 1], Gallery[0][i], Gallery[1][i], Gallery[0][i + 1], Gallery[1][i + 1]))
                            flag = true;
                    if (!flag)
                    {
                        LineTo((int)Gallery[0][1], (int)Gallery[1][1]);
                        // Slot f takes a copy of vertex 1 and slot 0 a copy of the last vertex, so
                        // later loops can read vertices k-1 and k+1 for every k from 1 to f-1
                        // without wrapping.
                        Gallery[0][f] = Gallery[0][1];
                        Gallery[1][f] = Gallery[1][1];
                        Gallery[0][0] = Gallery[0][f - 1];
                        Gallery[1][0] = Gallery[1][f - 1];
                        y_n = 2;
                    }
                }
                else
                {
                    // Any other click adds a vertex under the same rule that its edge from the
                    // last vertex must cross none of the earlier edges; a rejected click changes
                    // nothing.
                    bool flag = false;
                    for (int i = 1; i <= f - 3; i++)
                        if (get_line_intersection(x, y, Gallery[0][f - 1], Gallery[1][f - 1], Gallery[0][i], Gallery[1][i], Gallery[0][i + 1], Gallery[1][i + 1]))
                            flag = true;
                    if (!flag)
                    {
                        LineTo(x, y);
                        Gallery[0][f] = x;
                        Gallery[1][f] = y;
                        f += 1;
                    }
                }
            }
            // The first click starts the polygon and resets both slot counters.
            if (y_n == 0)
            {
                MoveTo(x, y);
                y_n = 1;
                Gallery[0][1] = x;
                Gallery[1][1] = y;
                f = 2;
                l = 1;
            }
            if (y_n == 2 + kol)
            {
                // illusion is scratch space for one ray's hit points; visible_points[i] collects
                // the boundary points guard i sees and new_gallery[i] the same points ordered as a
                // polygon; count and count2 are one past their last entries.
                figure[] visible_points = new_figures();
                figure illusion = new figure();
                figure[] new_gallery = new_figures();
                long num_itern = 1;
                double x_t = 0, y_t = 0;
                long[] count = new long[1001];
                long[] count2 = new long[1001];
                s = 0;
                for (int i = 1; i <= l - 1; i++)
                {
                    count[i] = 1;
                    count2[i] = 1;
                    // For every gallery vertex h a ray is cast from guard i through it, as the
                    // segment from the guard to guard + 100000 * (vertex h - guard).
                    for (int h = 1; h <= f - 1; h++)
                    {
                        for (int j = 1; j <= f - 1; j++)
                            if (get_line_intersection(Gallery[0][j], Gallery[1][j], Gallery[0][j + 1], Gallery[1][j + 1], Guards[0][i], Guards[1][i],
                                Guards[0][i] - (Guards[0][i] - Gallery[0][h]) * 100000, Guards[1][i] - (Guards[1][i] - Gallery[1][h]) * 100000))
                            {
                                intersection(Gallery[0][j], Gallery[1][j], Gallery[0][j + 1], Gallery[1][j + 1], Guards[0][i], Guards[1][i],
                                    Guards[0][i] - (Guards[0][i] - Gallery[0][h]) * 100000, Guards[1][i] - (Guards[1][i] - Gallery[1][h]) * 100000, ref x_t, ref y_t);
                                // x/x == 1 keeps only finite nonzero x, so NaN or infinite hits
                                // from edges parallel to the ray are skipped.
                                if (x_t / x_t == 1)
                                {
                                    illusion[0][num_itern] = x_t;
                                    illusion[1][num_itern] = y_t;
                                    num_itern += 1;
                                }
                            }
                        // Bubble sort of the hits by distance from the guard, nearest first.
                        for (long p = num_itern - 2; p >= 1; p--)
                            for (int o = 1; o <= p; o++)
                            {
                                if (Sqrt(Sqr(Guards[0][i] - illusion[0][o]) + Sqr(Guards[1][i] - illusion[1][o])) >
                                    Sqrt(Sqr(Guards[0][i] - illusion[0][o + 1]) + Sqr(Guards[1][i] - illusion[1][o + 1])))
                                {
                                    x_t = illusion[0][o];
                                    y_t = illusion[1][o];
                                    illusion[0][o] = illusion[0][o + 1];
                                    illusion[1][o] = illusion[1][o + 1];
                                    illusion[0][o + 1] = x_t;
                                    illusion[1][o + 1] = y_t;
                                }
                            }
                        // Walks the hits outward, recording each as visible. It goes past a hit
                        // only when the hit equals gallery vertex k exactly and the segment from
                        // vertex k-1 to k+1 does not cross the line through the guard in that
                        // direction, so both neighbours lie on the same side; otherwise the first
                        // hit ends it.
                        for (int j = 1; j <= num_itern - 1; j++)
                        {
                            s = 0;
                            visible_points[i][0][count[i]] = illusion[0][j];
                            visible_points[i][1][count[i]] = illusion[1][j];
                            count[i] += 1;
                            for (int k = 1; k <= f - 1; k++)
                            {
                                if (illusion[0][j] == Gallery[0][k] && illusion[1][j] == Gallery[1][k])
                                {
                                    s = 1;
                                    if (get_line_intersection(Gallery[0][k - 1], Gallery[1][k - 1], Gallery[0][k + 1], Gallery[1][k + 1],
                                        Guards[0][i] + (Guards[0][i] - Gallery[0][h]) * 10000, Guards[1][i] + (Guards[1][i] - Gallery[1][h]) * 10000,
                                        Guards[0][i] - (Guards[0][i] - Gallery[0][h]) * 10000, Guards[1][i] - (Guards[1][i] - Gallery[1][h]) * 10000))
                                        s = 0;
                                    break;
                                }
                            }
                            if (s == 0)
                                break;
                        }
                        // Reset for the next ray.
                        num_itern = 1;
                        illusion = new figure();
                    }
                }
                // For each guard and gallery edge j, visible points on the infinite line through
                // edge j are gathered, sorted by squared distance from the edge's start vertex,
                // and appended, so they follow the gallery boundary in order.
                for (int i = 1; i <= l - 1; i++)
                    for (int j = 1; j <= f - 1; j++)
                    {
                        for (int m = 1; m <= count[i] - 1; m++)
                        {
                            if (line_and_pixel(visible_points[i][0][m], visible_points[i][1][m], Gallery[0][j], Gallery[0][j + 1], Gallery[1][j], Gallery[1][j + 1]))
                            {
                                illusion[0][num_itern] = visible_points[i][0][m];
                                illusion[1][num_itern] = visible_points[i][1][m];
                                num_itern += 1;
                            }
                        }
                        SetPenWidth(3);
                        for (long p = num_itern - 2; p >= 1; p--)
                            for (int o = 1; o <= p; o++)
                                if (Sqr(illusion[0][o] - Gallery[0][j]) + Sqr(illusion[1][o] - Gallery[1][j]) >
                                    Sqr(illusion[0][o + 1] - Gallery[0][j]) + Sqr(illusion[1][o + 1] - Gallery[1][j]))
                                {
                                    Swap(ref illusion[0][o], ref illusion[0][o + 1]);
                                    Swap(ref illusion[1][o], ref illusion[1][o + 1]);
                                }
                        for (int k = 1; k <= num_itern - 1; k++)
                        {
                            new_gallery[i][0][count2[i]] = illusion[0][k];
                            new_gallery[i][1][count2[i]] = illusion[1][k];
                            count2[i] += 1;
                        }
                        // A copy of the first point is written at the next free slot; the next
                        // edge's points overwrite it, so after the last edge it remains as the
                        // closing copy.
                        new_gallery[i][0][count2[i]] = new_gallery[i][0][1];
                        new_gallery[i][1][count2[i]] = new_gallery[i][1][1];
                        illusion = new figure();
                        num_itern = 1;
                    }

                // 67 random colours, indexed by guard number.
                for (int i = 1; i <= 67; i++)
                    arr[i] = clRandom();

                // i / 7 is integer division, so i from 7 to 7l-1 visits each guard g from 1 to l-1
                // seven times, e.g. i = 7..13 gives g = 1. Each visit marks with -1 every point
                // lying on the segment between its neighbours, including the wrap cases at the
                // last slot and slot 1, and compacts the list with delete_bad.
                for (int i = 7; i <= 7 * l - 1; i++)
                {
                    int g = i / 7;
                    for (int k = 1; k <= count2[g] - 2; k++)
                        if (segment_and_pixel(new_gallery[g][0][k + 1], new_gallery[g][1][k + 1], new_gallery[g][0][k], new_gallery[g][0][k + 2], new_gallery[g][1][k], new_gallery[g][1][k + 2]))
                        {
                            new_gallery[g][0][k + 1] = -1;
                            new_gallery[g][1][k + 1] = -1;
                        }
                    long last = count2[g];
                    if (segment_and_pixel(new_gallery[g][0][last], new_gallery[g][1][last], new_gallery[g][0][last - 1], new_gallery[g][0][1], new_gallery[g][1][last - 1], new_gallery[g][1][1]))
                    {
                        new_gallery[g][0][last] = -1;
                        new_gallery[g][1][last] = -1;
                    }
                    if (segment_and_pixel(new_gallery[g][0][1], new_gallery[g][1][1], new_gallery[g][0][last], new_gallery[g][0][2], new_gallery[g][1][last], new_gallery[g][1][2]))
                    {
                        new_gallery[g][0][1] = -1;
                        new_gallery[g][1][1] = -1;
                    }
                    count2[g] -= delete_bad(ref new_gallery[g], count2[g] + 1);
                }

                // Near-duplicate points are then removed from each guard's polygon.
                for (int j = 1; j <= l - 1; j++)
                    count2[j] = count2[j] - delete_doubles(ref new_gallery[j], count2[j]);

                // Draws each guard's number, a circle filled in its colour, and its polygon; the
                // fully transparent brush from ARGB(0,0,0,0) leaves the label and the vertex
                // circles unfilled.
                for (int i = 1; i <= l - 1; i++)
                {
                    SetBrushColor(ARGB(0, 0, 0, 0));
                    TextOut((int)(Guards[0][i] + 3), (int)Guards[1][i], i);
                    SetBrushColor(arr[i]);

                    SetPenColor(arr[i]);
                    Circle((int)Guards[0][i], (int)Guards[1][i], 10);
                    for (int k = 1; k <= count2[i] - 1; k++)
                    {
                        SetBrushColor(ARGB(0, 0, 0, 0));
                        Line(Round(new_gallery[i][0][k]), Round(new_gallery[i][1][k]), Round(new_gallery[i][0][k + 1]), Round(new_gallery[i][1][k + 1]));
                        Circle(Round(new_gallery[i][0][k]), Round(new_gallery[i][1][k]), 5);
                    }
                    Line(Round(new_gallery[i][0][count2[i]]), Round(new_gallery[i][1][count2[i]]), Round(new_gallery[i][0][1]), Round(new_gallery[i][1][1]));
                    Circle(Round(new_gallery[i][0][count2[i]]), Round(new_gallery[i][1][count2[i]]), 5);
                }
                // Merges the polygons of guards 1 and 2 into new_gallery[1000], with count2[1000]
                // still 0 as Union_figures needs.
                Union_figures(ref new_gallery[1], ref new_gallery[2], ref new_gallery[1000], ref count2[1], ref count2[2], ref count2[1000]);
            }
        }

        [STAThread]
        public static void Main()
        {
            // Reads the guard count; all further work happens in the mouse handler.
            Read(ref kol);
            OnMouseDown = MouseDown;
            MaximizeWindow();
        }
    }
}
