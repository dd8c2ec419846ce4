/*
 * Drives MainForm and Map through reflection, reading and writing private fields by name and
 * calling protected handlers directly. Each test stops the form's timer and ticks it by hand, so
 * time and key input advance one step at a time. Maps are built by hand as walled 7x7 grids, or
 * generated with their own random source. A hand-built map gets Rolls in place of that source, so
 * every roll is a fixed number and is counted. The tests cover drawing, turning, walking into
 * walls, tiles that change or end the game, and the shape of generated mazes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Graphics_App
{
    // A Random whose every roll is Roll, counting how often it is asked.
    class Rolls : Random
    {
        /// <summary>
        /// Value returned by every Next call; a test sets it to choose which tile a roll yields.
        /// </summary>
        public int Roll = 500;
        public int Count;

        /// <summary>
        /// Only this overload is replaced, so Count tallies calls to Next(int) alone.
        /// </summary>
        public override int Next(int maxValue)
        {
            Count++;
            return Roll;
        }
    }

    public class GameTests
    {
        /// <summary>
        /// Private instance members, which every reflection helper below looks up.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelt field fails here with a
        /// NullReferenceException.
        /// </summary>
        static T Get<T>(object o, string name) => (T)o.GetType().GetField(name, Private).GetValue(o);

        static void Set(object o, string name, object value) => o.GetType().GetField(name, Private).SetValue(o, value);

        /// <summary>
        /// The method is looked up on the given type, which can be a base class such as Control or
        /// Timer, so protected members declared there are found.
        /// </summary>
        static void Call(Type type, object o, string name, object argument) => type.GetMethod(name, Private).Invoke(o, new[] { argument });

        /// <summary>
        /// Found on Control, the call still dispatches to any override on the form.
        /// </summary>
        static void Key(MainForm f, string handler, Keys key) => Call(typeof(Control), f, handler, new KeyEventArgs(key));

        /// <summary>
        /// Position and angle in one array, so a test can compare all three in a single assert.
        /// </summary>
        static float[] Pose(MainForm f) => new[] { Get<float>(f, "px"), Get<float>(f, "py"), Get<float>(f, "pa") };

        static void Tick(MainForm f, int times)
        {
            // OnTick raises the timer's Tick event at once, without waiting for the interval.
            for (int i = 0; i < times; i++) Call(typeof(Timer), Get<Timer>(f, "timer"), "OnTick", EventArgs.Empty);
        }

        // The form shown, its timer stopped so that the test ticks it; with a map, the player
        // stands on it at (px, 1.5) facing east with Up held.
        static MainForm Start(Map m = null, float px = 0)
        {
            var f = new MainForm();
            f.Show();
            // With the timer stopped, no real tick moves the player between the test's own ticks.
            Get<Timer>(f, "timer").Stop();
            if (m == null) return f;
            Set(f, "maze", m);
            Set(f, "px", px);
            Set(f, "pa", 0f);
            Key(f, "OnKeyDown", Keys.Up);
            return f;
        }

        // A 7x7 map of walls with the cells given open.
        static Map Maze(params int[] open)
        {
            var m = new Map(7);
            for (int i = 0; i < 7; i++)
                for (int j = 0; j < 7; j++)
                    m.map[i, j] = 1;
            for (int k = 0; k < open.Length; k += 2) m.map[open[k], open[k + 1]] = 0;
            // With Rolls in place, every roll the map makes returns 500 and is counted.
            Set(m, "rand", new Rolls());
            return m;
        }

        [Fact]
        public void StartShowsTheMapLeftAndTheViewCentredRight()
        {
            var f = new MainForm();
            f.Show();
            Assert.True(Get<Timer>(f, "timer").Enabled);
            Get<Timer>(f, "timer").Stop();
            Assert.Equal("Graphics App", f.Text);
            // The start pose is the centre of cell (1,1) with angle 1.5.
            Assert.Equal(new[] { 1.5f, 1.5f, 1.5f }, Pose(f));
            Assert.Equal(7, Get<Map>(f, "maze").size);

            // Facing down a corridor in column 1 that ends at the border.
            Set(f, "maze", Maze(1, 1, 2, 1, 3, 1, 4, 1, 5, 1));
            var scene = Get<PictureBox>(f, "scene");
            var bitmap = new Bitmap(scene.Width, scene.Height);
            using (var g = Graphics.FromImage(bitmap))
                Call(typeof(PictureBox), scene, "OnPaint", new PaintEventArgs(g, scene.ClientRectangle));
            // One map cell on screen: 7 cells span half the width and the full height.
            int w = scene.Width / 14, h = scene.Height / 7;
            Func<int, int, bool> white = (x, y) => bitmap.GetPixel(x, y).ToArgb() == Color.White.ToArgb();
            Func<int, int, bool> wall = (x, y) => bitmap.GetPixel(x, y).ToArgb() == Color.LightGoldenrodYellow.ToArgb();

            // Cell (0,0) is a border wall, drawn in the wall colour.
            Assert.True(wall(w / 2, h / 2));
            // A pixel just right of and below the player's centre lies in the white dot drawn
            // there.
            Assert.True(white((int)(1.5 * w) + 2, (int)(1.5 * h) + 2));
            // The ray runs from the dot down the corridor and stops at the wall.
            int rayBelowDot = 0, rayInWall = 0;
            // Scans column 1 from just below the dot to the last open row, then row 6, the bottom
            // border.
            for (int x = w; x < 2 * w; x++)
            {
                for (int y = (int)(1.5 * h) + 5; y < 6 * h; y++) if (white(x, y)) rayBelowDot++;
                for (int y = 6 * h; y < 7 * h; y++) if (white(x, y)) rayInWall++;
            }
            Assert.True(rayBelowDot > 0);
            Assert.Equal(0, rayInWall);
            // The right half: the far wall in the middle, the side walls at both edges.
            int middle = scene.Width * 3 / 4;
            Assert.True(wall(middle, scene.Height / 2));
            Assert.False(wall(middle, scene.Height / 10));
            Assert.True(wall(scene.Width / 2 + 2, scene.Height / 10));
            Assert.True(wall(scene.Width - 3, scene.Height / 10));
            f.Close();
        }

        [Fact]
        public void TurnWhileLeftOrRightIsHeld()
        {
            var f = Start();
            int paints = 0;
            Get<PictureBox>(f, "scene").Paint += (s, e) => paints++;
            Key(f, "OnKeyDown", Keys.Left);
            Tick(f, 2);
            // Each tick with Left held turns by 0.05, so two ticks take 1.5 to 1.4; one Right tick
            // then gives 1.45.
            Assert.Equal(1.4f, Get<float>(f, "pa"), 4);
            Key(f, "OnKeyUp", Keys.Left);
            Key(f, "OnKeyDown", Keys.Right);
            Tick(f, 1);
            Key(f, "OnKeyUp", Keys.Right);
            Tick(f, 1);
            Assert.Equal(1.45f, Get<float>(f, "pa"), 4);
            // Four ticks but three paints: the last tick, with no key held, neither turns nor
            // repaints.
            Assert.Equal(3, paints);
            f.Close();
        }

        [Fact]
        public void WalkStopsBeforeTheWallCountingStepsAndRollingExits()
        {
            // Row 1 open from column 1 to 3, a wall at column 4.
            var m = Maze(1, 1, 1, 2, 1, 3);
            var f = Start(m, 1.55f);
            Tick(f, 40);
            // The player ends within 0.1 of the wall face at x = 4, while steps still counts all
            // 40 ticks.
            Assert.InRange(Get<float>(f, "px"), 3.9f, 4f);
            Assert.Equal(1.5f, Get<float>(f, "py"));
            Assert.Equal(40, Get<int>(f, "steps"));
            // Rolled at steps 0 and 7, in columns 1 and 2; not at 14 and on, in column 3.
            Assert.Equal(2, Get<Rolls>(m, "rand").Count);
            // Once Up is released, a further tick adds no step.
            Key(f, "OnKeyUp", Keys.Up);
            Tick(f, 1);
            Assert.Equal(40, Get<int>(f, "steps"));
            f.Close();
        }

        [Theory]
        [InlineData(7, 2, 9)]
        [InlineData(9, 4, 7)]
        public void GoldLeadsToABiggerMazeAndKhakiBackToTheFirst(int size, int tile, int next)
        {
            var m = new Map(size);
            m.map[1, 2] = tile;
            // From x = 1.95, one forward tick enters cell (1,2), the tile under test.
            var f = Start(m, 1.95f);
            Tick(f, 1);
            // Size 7 with tile 2 leads to a size 9 maze, and size 9 with tile 4 back to size 7.
            Assert.Equal(next, Get<Map>(f, "maze").size);
            Assert.Equal(new[] { 1.5f, 1.5f, 1.5f }, Pose(f));
            Assert.Equal(1, Get<int>(f, "mazes"));
            f.Close();
        }

        [Fact]
        public void PinkShowsEscapedOnceThenCloses()
        {
            var m = new Map(7);
            m.map[1, 2] = 3;
            var f = Start(m, 1.95f);
            // mazes is preset to 2 for the message, and the single tick makes steps 1.
            Set(f, "mazes", 2);
            var shown = new List<string>();
            // The message box blocks inside Tick, so this second timer, served by the box's own
            // loop, records its text and closes it.
            var closer = new Timer { Interval = 50 };
            closer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms)
                {
                    if (box == f) continue;
                    shown.Add(Get<string>(box, "msgbox_text"));
                    box.Close();
                    break;
                }
            };
            closer.Start();
            Tick(f, 1);
            closer.Stop();
            // Exactly one box appeared, and afterwards the form itself was closed and disposed.
            Assert.Equal(new[] { "Escaped!\n\nSteps: 1 Mazes: 2" }, shown);
            Assert.True(f.IsDisposed);
        }

        [Fact]
        public void MazeIsClosedConnectedAndExitsOnlyOnDeadEnds()
        {
            for (int round = 0; round < 30; round++)
            {
                // Each round generates a 9x9 map with its own random source.
                var m = new Map(9);
                var seen = new bool[9, 9];
                int Reach(int i, int j)
                {
                    if (m.map[i, j] == 1 || seen[i, j]) return 0;
                    seen[i, j] = true;
                    return 1 + Reach(i + 1, j) + Reach(i - 1, j) + Reach(i, j + 1) + Reach(i, j - 1);
                }
                int open = 0;
                for (int i = 0; i < 9; i++)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        // i % 8 == 0 picks rows 0 and 8, the border, and j % 8 == 0 does the same
                        // for columns.
                        if (i % 8 == 0 || j % 8 == 0) Assert.Equal(1, m.map[i, j]);
                        if (m.map[i, j] != 1) open++;
                        if (m.map[i, j] > 1)
                        {
                            // Only neighbours holding 0 count, so a neighbouring exit tile adds no
                            // way out.
                            int ways = (m.map[i - 1, j] == 0 ? 1 : 0) + (m.map[i + 1, j] == 0 ? 1 : 0) + (m.map[i, j - 1] == 0 ? 1 : 0) + (m.map[i, j + 1] == 0 ? 1 : 0);
                            Assert.True(i % 2 == 1 && j % 2 == 1 && !(i == 1 && j == 1) && ways == 1, "exit at " + i + "," + j);
                        }
                    }
                }
                // A tree of 16 cells has 31 open tiles, each reached from the start.
                Assert.Equal(31, open);
                // Reach stops at walls and at tiles already seen, so its count equals open only
                // when no open tile is cut off.
                Assert.Equal(open, Reach(1, 1));
            }
        }

        /// <summary>
        /// Roll 199 yields tile 2, 996 tile 3 and 801 tile 4, while 800 leaves the dead ends open.
        /// </summary>
        [Theory]
        [InlineData(199, 2)]
        [InlineData(996, 3)]
        [InlineData(801, 4)]
        [InlineData(800, 0)]
        public void RollExitsPutsTheRolledTileOnEveryDeadEndButTheStart(int roll, int tile)
        {
            // The start and (1,5), (5,3), (5,5) have one way out, (3,1) two, (3,3) and (3,5) three.
            var m = Maze(1, 1, 2, 1, 3, 1, 3, 2, 3, 3, 4, 3, 5, 3, 3, 4, 3, 5, 2, 5, 1, 5, 4, 5, 5, 5);
            // Replaces the Rolls that Maze installed with one returning this case's roll.
            Set(m, "rand", new Rolls { Roll = roll });
            // Clone copies the grid, so before keeps the layout while RollExits changes m.map.
            var before = (int[,])m.map.Clone();
            m.RollExits();
            // Only the three dead ends change; the start (1,1) keeps 0.
            before[1, 5] = before[5, 3] = before[5, 5] = tile;
            Assert.Equal(before, m.map);
        }
    }
}
