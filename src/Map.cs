/*
 * Builds a square maze grid where 1 is wall, 0 is open and 2, 3 and 4 are special tiles. The
 * constructor starts from solid wall, opens each odd-indexed cell and carves one passage from it,
 * then calls RollExits, which MainForm calls again later to re-randomise dead ends.
 */
using System;

namespace Graphics_App
{
    class Map
    {
        public int size;
        public int[,] map;

        /// <summary>
        /// Variables 2, 3 and 4 are special tiles.
        /// </summary>

        Random rand = new Random();

        public Map(int size)
        {
            this.size = size;
            map = new int[size, size];
            
            // Declare Walls

            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    map[i, j] = 1;
                }
            }
            // Randomize Map

            // Tree Generation
            // Iterate through actors on a 2 unit offset
            for (int i = 1; i < size; i+= 2)
            {
                // dest picks which neighbour to open. The last row and column force a direction so
                // carving never breaks the outer wall, and the corner cell (size-2, size-2) opens
                // nothing.
                for (int j = 1; j < size; j+= 2)
                {
                    // Clear actors that are active.
                    map[i, j] = 0;

                    // Roll center block variable
                    int dest = rand.Next(2);

                    // Avoid exit block removal
                    if (j == size - 2) { dest = 0; }
                    if (i == size - 2) { dest = 1; }
                    if (i == size - 2 && j == size - 2) { break; }

                    // Center block x = Go to north or east actor, else return to origin.
                    if (dest == 1) { map[j + 1, i] = 0; }
                    else { map[j, i + 1] = 0; }
                }
            }
            RollExits();
        }

        public void RollExits()
        {
            int n = 0;
            int[,] dirs = new int[,] { { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, 0 } };
            for (int i = 1; i < size; i+= 2)
            {
                for (int j = 1; j < size; j+= 2)
                {
                    n = 0;
                    for (int k = 0; k < 4; k++)
                    {
                        // A cell with exactly one open neighbour is a dead end; the start cell
                        // (1,1) is excluded.
                        if (map[i + dirs[k, 1], j + dirs[k, 0]] == 0) n++;
                    }
                    if (n == 1 && !(j == 1 && i == 1))

                    {
                        // Out of 1000, 0–199 gives gold (20%), 996–999 pink, 801–995 khaki, and
                        // 200–800 reopens the cell.
                        int roll = rand.Next(1000);
                        if (roll < 200)
                        {
                            map[i, j] = 2;
                        }
                        else if (roll > 995)
                        {
                            map[i, j] = 3;
                        }
                        else if (roll > 800)
                        {
                            map[i, j] = 4;
                        }
                        else map[i, j] = 0;
                    }
                }
            }
        }
    }
}
