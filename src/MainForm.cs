/*
 * Runs a raycasting maze game. Key presses set flags, and a timer polls them on each tick to turn
 * the player or move them forward, then repaints the picture box. Painting also applies tile
 * effects: a gold tile loads a maze two cells larger, a khaki tile restarts at size 7, and a pink
 * tile ends the game. The left half of the box shows a top-down map with the view ray, and the
 * right half shows a column-by-column 3D projection of the same grid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace Graphics_App
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sizes stay odd (7, then 2 more per gold tile), which keeps Map's carving inside the
        /// grid.
        /// </summary>
        Map maze = new Map(7);

        /// <summary>
        /// Position is in tile units, with px as column and py as row; 1.5 is the centre of the
        /// open start cell (1,1).
        /// </summary>
        float px = 1.5f;
        float py = 1.5f;
        /// <summary>
        /// View angle in radians; 1.5 faces almost straight down the rows, since sin(1.5) is about
        /// 0.997.
        /// </summary>
        float pa = 1.5f;
        Timer timer;

        int mazes;
        int steps;
        
        bool left;
        bool right;
        bool up;

        const float fov = (float)Math.PI / 3;

        bool win;

        private void MainForm_Load(object sender, EventArgs e)
        {
            timer = new Timer();
            // Each tick reads the key flags, so holding a key keeps turning or moving until KeyUp
            // clears it.
            timer.Interval = 1;
            timer.Tick += Tick;
            timer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            if (left)
            {
                // Raising pa turns clockwise on screen because rows grow downward.
                pa -= 0.05f;
                scene.Refresh();
            }

            if (right)
            {
                pa += 0.05f;
                scene.Refresh();
            }

            if (up)
            {
                // Player moves forward in small steps along the current
                // view angle and stops before the first wall.

                // float[1] = new py
                // float[2] = py before collision
                // float[4] = new px
                // float[5] = px before collision

                float[,] move = new float[2, 6];

                // Samples points 0.05 apart along pa, and move[1,*] keeps the sample before the
                // current one. On a wall hit the player lands on the last open sample; with no hit
                // they land on the second-to-last sample, about 0.1 units ahead.
                for (float interval = 0.0f; interval < 0.2f; interval += 0.05f)
                {
                    // Set previous pixel position to position before collision

                    move[1, 2] = move[0, 1];
                    move[1, 5] = move[0, 4];

                    // Find next pixel

                    move[0, 1] = py + (interval * (float)Math.Sin(pa));
                    move[0, 4] = px + (interval * (float)Math.Cos(pa));

                    // Detect collision

                    if (maze.map[(int)move[0, 1], (int)move[0, 4]] == 1) break;
                }

                px = move[1, 5];
                py = move[1, 2];

                // If in vector condition, roll for exits

                if ((int)py % 1.5 != 0 && (int)px % 1.5 != 0)
                {
                    // Dead ends are re-rolled only on steps that are multiples of maze.size and
                    // pass the check above, for example every 7th step in the first maze, so
                    // specials can appear, change or vanish while walking.
                    if (steps % maze.size == 0)
                    {
                        maze.RollExits();
                    }
                }

                steps++;
                
                scene.Refresh();
            }
        }

        private void MainForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left) left = false;
            if (e.KeyCode == Keys.Right) right = false;
            if (e.KeyCode == Keys.Up) up = false;
        }

        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left) left = true;
            if (e.KeyCode == Keys.Right) right = true;
            if (e.KeyCode == Keys.Up) up = true;
        }

        private void scene_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Color.MidnightBlue);

            // Each map tile is w by h pixels in the left half; for the first maze that is 1024/14
            // = 73 by 512/7 = 73.
            int w = scene.Width / (maze.size * 2);
            int h = scene.Height / maze.size;

            // Collide with exit lights

            if (maze.map[(int)py, (int)px] == 2)
            {
                // The new maze is used by the drawing below in this same paint.
                maze = new Map(maze.size + 2);
                px = 1.5f;
                py = 1.5f;
                pa = 1.5f;
                mazes++;
            }
            // The win flag stops the box and Close from running twice if Paint fires again while
            // the modal box is open.
            if (maze.map[(int)py, (int)px] == 3 && win == false)
            {
                win = true;
                MessageBox.Show("Escaped!\n\nSteps: " + steps + " Mazes: " + mazes);
                Close();
            }
            if (maze.map[(int)py, (int)px] == 4)
            {
                // Fail

                maze = new Map(7);
                // The player is sent back to a fresh size-7 maze, and the mazes count still goes
                // up.
                px = 1.5f;
                py = 1.5f;
                pa = 1.5f;
                mazes++;
            }

            // World Map

            #region

            for (int i = 0; i < maze.size; i++)
            {
                for (int j = 0; j < maze.size; j++)
                {
                    if (maze.map[i, j] == 0) continue;
                    int rx = j * w;
                    int ry = i * h;

                    Brush b = null;

                    switch(maze.map[i, j])
                    {
                        default:
                            break;
                        case 1:
                            b = Brushes.LightGoldenrodYellow;
                            break;
                        case 2:
                            b = Brushes.Gold;
                            break;
                        case 3:
                            b = Brushes.DeepPink;
                            break;
                        case 4:
                            b = Brushes.Khaki;
                            break;
                    }

                    g.FillRectangle(b, rx, ry, w, h);
                }
            }

            // The loop below traces the view ray in steps of 0.05 up to 20 tiles and stops at the
            // first tile that isn't open.
            g.FillRectangle(Brushes.White, (px * w), (py * h), 5, 5);

            for (float i = 0; i < 20; i += 0.05f)
            {
                float rx = px + i * (float)Math.Cos(pa);
                float ry = py + i * (float)Math.Sin(pa);
                if (maze.map[(int)ry, (int)rx] != 0) break;

                g.FillRectangle(Brushes.White, rx * w, ry * h, 1, 1);
            }

            #endregion

            // 3D Projection

            for (int i = 0; i < scene.Width / 2; i++)
            {
                // The ray angle sweeps from pa - fov/2 at column 0 to just under pa + fov/2 at the
                // last column.
                float ra = (pa - fov / 2) + (fov * i / (scene.Width / 2));
                for (float j = 0; j < 20; j += 0.05f)
                {
                    float rx = px + j * (float)Math.Cos(ra);
                    float ry = py + j * (float)Math.Sin(ra);

                    if (maze.map[(int)ry, (int)rx] != 0)
                    {
                        // Scaling by cos(ra - pa) uses distance along the view direction instead
                        // of ray length, which keeps flat walls flat; a wall 1 unit straight ahead
                        // gives a 512-pixel column, and one 2 units ahead gives 256.
                        float wall = scene.Height / (j * (float)Math.Cos(ra - pa));

                        Brush b = null;

                        switch(maze.map[(int)ry, (int)rx])
                        {
                            default:
                                break;
                            case 1:
                                b = Brushes.LightGoldenrodYellow;
                                break;
                            case 2:
                                b = Brushes.Gold;
                                break;
                            case 3:
                                b = Brushes.DeepPink;
                                break;
                            case 4:
                                b = Brushes.Khaki;
                                break;
                        }

                        g.FillRectangle(b, 
                            (scene.Width / 2) + i, (scene.Height / 2) - (wall / 2), 
                            1, wall);

                        // Stopping at the first hit lets nearer walls hide farther ones.
                        break;
                    }
                }
            }
        }
    }
}
