using System;
using System.Collections.Generic;

namespace SimpleNumple
{
    /// <summary>
    /// Square grid of side BasicUnit squared; every cell is also listed once in its box, once in
    /// its column and once in its row, so rule checks walk one block at a time.
    /// </summary>
    class Board
    {
        /// <summary>
        /// The first index of blocks: each cell's setBlockPos records its block number under these
        /// same three keys.
        /// </summary>
        private const int BOX = 0;
        private const int HORIZONTAL = 1;
        private const int VERTICAL = 2;

        private int count = 0;
        /// <summary>
        /// Count of cells
        /// </summary>
        public int Count { get { return count; } }

        private int basicUnit = 3;
        /// <summary>
        /// Cell size of a box of the board
        /// </summary>
        public int BasicUnit { get { return basicUnit; } }

        private int maxNumber = 9;
        /// <summary>
        /// Cell size of the board, 9 by default
        /// </summary>
        public int MaxNumber { get { return maxNumber; } }

        private Cell[,] cells;
        /*
        * This array shows the cells of the board twice.
        * For example, cells belong to the upper-left box are referred by these two:
        *
        *    blocks[BOX, 0, i]
        *    blocks[VERTICAL, i, 0]
        *
        */
        private Cell[, ,] blocks;
        /// <summary>
        /// assigned[n-1] holds how many cells currently show n; it is refreshed only by checkError.
        /// </summary>
        private int[] assigned;
        // Count of unassigned cells
        private int blank;
        public int Blank { get { return blank; } }

        private Random random = new Random();
        /// <summary>
        /// Written by Intterupt, read by the loops in makeProblem; volatile so a flag set on
        /// another thread is seen by the loop.
        /// </summary>
        private volatile bool interrupt;

        /// <summary>
        /// A constructor doing initial settings.
        /// It stores and intializes given basic unit size,
        /// and allocates internal areas to record boad states.
        /// </summary>
        /// <param name="basicUnit">
        /// Cell size of a box of the board.<br />
        /// When it is 3, a standard board with 3*3 boxes is made.<br />
        /// The size of the board becomes 9*9 cells.<br />
        /// The itnernal workspaces are allocated according to the basic size.
        /// </param>
        public Board(int basicUnit)
        {
            this.basicUnit = basicUnit;
            // With basicUnit 3 this gives digits 1..9 and 81 cells; with 2 it gives digits 1..4
            // and 16 cells.
            this.maxNumber = basicUnit * basicUnit;
            this.count = this.maxNumber * this.maxNumber;

            this.cells = new Cell[maxNumber, maxNumber];
            this.blocks = new Cell[3, maxNumber, maxNumber];

            assigned = new int[maxNumber];
            blank = count;

            // Next free slot in each box, since box members are not addressed by row or column.
            int[] index = new int[maxNumber];
            for (int i = 0; i < maxNumber; i++)
                for (int j = 0; j < maxNumber; j++)
                {
                    Cell c = new Cell(this, i, j);
                    cells[i, j] = c;

                    // Associate each cells with boxes, columns and rows.
                    // This structure allows us to treat each elements
                    // in easy kit-programming, such as, counting up and down.
                    int x = i / basicUnit * basicUnit + j / basicUnit;
                    // Box number runs row-major over boxes; e.g. i=4, j=7 with unit 3 gives 4/3*3
                    // + 7/3 = 3 + 2 = 5.
                    blocks[BOX, x, index[x]++] = c;

                    c.setBlockPos(BOX, x);

                    blocks[VERTICAL, j, i] = c;
                    c.setBlockPos(VERTICAL, j);

                    blocks[HORIZONTAL, i, j] = c;
                    c.setBlockPos(HORIZONTAL, i);
                }
        }

        /// <summary>
        /// returns true when there is no assigned call.
        /// i.e. whole of the cells are frank.
        /// </summary>
        /// <returns></returns>
        public bool isEmpty() { return countBlank() == this.Count; }

        /// <summary>
        /// Sets the given number to a specified cell.
        /// </summary>
        /// <param name="row">
        /// Row number to specify the cell.
        /// The range is from 0 to cell size of the board.
        /// </param>
        /// <param name="col">
        /// Column number to specify the cell.
        /// The range is from 0 to cell size of the board.
        /// </param>
        /// <param name="number">
        /// The number to be set.
        /// The range is from 0 to Bisic Unit size of the board sqared.
        /// </param>
        public void setNumber(int row, int col, int number)
        {
            Cell c = cells[row, col];

            int ov = c.Number;
            c.Number = number;
            // blank is only adjusted for changes to or from zero; replacing one digit with another
            // leaves it unchanged.
            if (ov == 0 && number > 0) blank--;
            if (ov > 0 && number == 0) blank++;

            // Recomputes every error flag and forbidden set after each single placement, so blank
            // and assigned also get rebuilt from scratch.
            checkError();
        }

        public int getNumber(int row, int col)
        {
            return cells[row, col].Number;
        }

        public void setPreset(int row, int col, bool preset)
        {
            cells[row, col].Preset = preset;
        }

        public bool isPreset(int row, int col)
        {
            return cells[row, col].Preset;
        }

        public void setErrored(int row, int col, bool errored)
        {
            cells[row, col].Errored = errored;
        }

        public bool isErrored(int row, int col)
        {
            return cells[row, col].Errored;
        }

        public void setMarked(int row, int col, bool marked)
        {
            cells[row, col].Marked = marked;
        }

        public bool isMarked(int row, int col)
        {
            return cells[row, col].Marked;
        }

        public int getTryNumber(int row, int col)
        {
            return cells[row, col].TryNumber;
        }

        public void setTryNumber(int row, int col, int number)
        {
            cells[row, col].TryNumber = number;
        }

        public bool isForbidden(int row, int col, int m)
        {
            return cells[row, col].isForbidden(m);
        }

        public void clearAllMark()
        {
            foreach (Cell c in cells)
            {
                c.Marked = false;
            }
        }

        /// <summary>
        /// Mark all cells on the same box, row and column with the given specified cell.
        /// If nagative value is given to the parameter, all of mark will be removed.
        /// </summary>
        /// <param name="row">
        /// Row number to specify the cell. The range is from 0 to cell size of the board.
        /// </param>
        /// <param name="col">
        /// Column number to specify the cell. The range is from 0 to cell size of the board.
        /// </param>
        public void setMark(int row, int col)
        {
            clearAllMark();

            // Any negative row or column just leaves the board unmarked.
            if (row < 0 || col < 0) return;

            Cell sp = cells[row, col];
            // Marks the whole box, row and column, which together always include the cell itself.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < this.maxNumber; j++)
                {
                    blocks[i, sp.getBlockPos(i), j].Marked = true;
                }
            }
        }

        /// <summary>
        /// Removes all numbers on the board except presets
        /// </summary>
        public void clear()
        {
            // blank is recounted from the preset cells instead of trusted, then checkError
            // recounts it again.
            this.blank = 0;
            foreach (Cell c in cells)
            {
                if (!c.Preset)
                {
                    c.Number = 0;
                    this.blank++;
                }
                c.clearForbiddens();
            }
            checkError();
        }

        public bool isComplete()
        {
            // Refreshes the Errored flags first so a clash placed since the last check is not
            // missed.
            checkError();
            foreach (Cell c in cells)
            {
                if (c.Errored || c.Number == 0) return false;
            }
            return true;
        }

        /// <summary>
        /// Checks all cells to be suitable for the rule, and then sets Error flags.
        /// </summary>
        public void checkError()
        {
            int i;
            for (i = 0; i < this.maxNumber; i++)
                this.assigned[i] = 0;

            // Flags, forbiddens and counts are all rebuilt from zero on each call, so the result
            // depends only on the current numbers.
            this.blank = this.count;

            foreach (Cell c in cells)
            {
                c.Errored = false;
                c.clearForbiddens();
                if (c.Number > 0)
                {
                    this.assigned[c.Number - 1]++;
                    this.blank--;
                }
            }

            // Quadratic sweep over each of the 3*maxNumber blocks; every cell forbids each digit
            // in its blocks, including its own digit.
            for (i = 0; i < 3; i++)
                for (int j = 0; j < this.maxNumber; j++)
                    for (int k = 0; k < this.maxNumber; k++)
                    {
                        Cell c0 = blocks[i, j, k];
                        for (int l = 0; l < this.maxNumber; l++)
                        {
                            Cell c1 = blocks[i, j, l];
                            c1.setForbidden(c0.Number);
                            // l >= k+1 visits each pair once; blanks (0) never clash.
                            if (l >= k + 1 && c0.Number != 0 && c1.Number != 0 && c0.Number == c1.Number)
                            {
                                c0.Errored = true;
                                c1.Errored = true;
                            }
                        }
                    }
        }

        /// <summary>
        /// Tests whether the number is valid for the cell to be placed or not.
        /// </summary>
        /// <param name="row">
        /// Row number to specify the cell. The range is from 0 to cell size of the board.
        /// </param>
        /// <param name="col">
        /// Column number to specify the cell. The range is from 0 to cell size of the board.
        /// </param>
        /// <param name="number">
        /// The number to be tested. The range is from 0 to Bisic Unit size of the board sqared.
        /// </param>
        /// <returns>
        /// true for valid, and false for invalid.
        /// </returns>
        public bool canPlace(int row, int col, int number)
        {
            Cell x = cells[row, col];
            for (int i = 0; i < this.maxNumber; i++)
                for (int j = 0; j < 3; j++)
                {
                    // The cell itself is skipped, so its own current number does not block itself;
                    // number 0 fails if any cell in its blocks is blank.
                    Cell c1 = blocks[j, x.getBlockPos(j), i];
                    if (x != c1 && number == c1.Number)
                        return false;
                }
            return true;
        }

        public int getAssigned(int n)
        {
            // Any n below 1 gives 0 instead of indexing before the array.
            if (n < 1) return 0;
            return assigned[n - 1];
        }

        /// <summary>
        /// Finds a blank cell having only one allowed number.
        /// </summary>
        /// <returns>
        /// A single cell information for hint.
        /// It returens null when no cell found.
        /// </returns>
        private Hint getHint1()
        {
            foreach(Cell c in cells) {
                // Relies on the forbidden sets from the last checkError; stale sets give stale
                // hints.
                if (!c.Preset && c.Number==0) {
                    int count=0;
                    int number=0;
                    for (int i=0;i<this.maxNumber;i++) {
                        if (! c.isForbidden(i+1)) {
                            count++;
                            number=i+1;
                        }
                    }
                    // when only one number is allowed in the cell,
                    // the cell is what we wanted.
                    if (count==1) return new Hint(c, number);
                }
            }
            return null;
        }

        /// <summary>
        /// Checks whether a blank in the box having only one place to hold a paticular number.
        /// </summary>
        /// <returns>A single cell information for hint. It returens null when no cell found.</returns>
        private Hint getHint2()
        {
            // Despite the summary, this scans rows and columns as well as boxes, for a digit with
            // a single open blank cell.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < this.maxNumber; j++)
                {
                    for (int n = 1; n <= this.maxNumber; n++)
                    {
                        int count = 0;
                        Cell c1 = null;
                        for (int k = 0; k < this.maxNumber; k++)
                        {
                            Cell c0 = blocks[i, j, k];
                            if (! c0.isForbidden(n) && c0.Number==0) {
                                count ++;
                                c1=c0;
                            }
                        }
                        // In the box, there is no place except the found cell in the case of count==1.
                        if (count == 1) return new Hint(c1, n);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// getRandomIndex makes list of indeces to get elements out of arrays,
        /// shuffling order of output.
        /// </summary>
        /// <param name="size">Number of elements the array has.</param>
        /// <returns>Indeces in random order.</returns>
        private int[] getRandomIndex(int size)
        {
            // Inside-out shuffle: slot 0 starts as 0, and each new i is put at a random earlier
            // slot while the old value moves to i. Note random.Next(i) excludes i itself.
            int[] list = new int[size];
            for (int i = 1; i < size; i++)
            {
                int index = random.Next(i);
                list[i] = list[index];
                list[index] = i;
            }
            return list;
        }

        /// <summary>
        /// Runs a solve-mode search; the first cell left holding a TryNumber gives the hint, and
        /// null when the search saw at most one solution.
        /// </summary>
        private Hint getHint3()
        {
            foreach (Cell c in cells) {
                c.TryNumber = 0;
            }
            doBackTrack(0, false);
            // The search leaves the flags and counts of its last step; rebuild them for the board.
            checkError();
            foreach (Cell c0 in cells) {
                if (c0.TryNumber > 0) {
                    return new Hint(c0, c0.TryNumber);
                }
            }
            return null;
        }

        /// <summary>
        /// doBackTrack fills a blank cell with a valid number by using back-track algorithm.
        /// In recursion calls, it searches actually invalid numbers --- as same as original.
        /// In most cases of the recursion call, the next call of deep level immediataly
        /// be returned by checking the doBackTrack number argument whether exceeded its maximum.
        /// </summary>
        /// <param name="pos">Current call position denoted by serial, 0..(maxNumber)^2-1</param>
        /// <param name="buildMode">
        /// Build Mode is a operation way to make a problem. True for build and false for solve.
        /// When this is set be true, doBackTrack() will be stopped when having found a solution.
        /// When this is false, solve mode. To make a problem with only one solution, doBackTrack()
        /// will trac and and counts the number of solutions. When doBackTrack() finds second
        /// solution, it stop the trac and exit.
        /// </param>
        /// <returns>
        /// Found number of solution.
        /// </returns>
        public int doBackTrack(int pos, bool buildMode)
        {
            if (pos >= this.count)
                return 1; // finds a specific solution

            int x = pos / this.maxNumber;
            int y = pos % this.maxNumber;

            Cell c = cells[x, y];
            // Filled cells, givens included, are passed through untouched.
            if (c.Number > 0) return doBackTrack(pos + 1, buildMode);

            // Needed so getAvailables reflects the numbers placed higher up the recursion.
            checkError();

            List <int> list = c.getAvailables();
            int[] index = getRandomIndex(list.Count);
            int count = 0;

            for (int i = 0; i < index.Length; i++) {
                int number = list[index[i]];
                // The value is written straight to the cell, so blank and assigned go stale until
                // the next checkError.
                c.Number = number;

                count += doBackTrack(pos + 1, buildMode);
                // Build mode leaves the first full solution on the board.
                if (buildMode && count > 0) return count;
                if (!buildMode && count > 1)
                {
                    // Solve mode stops at a second solution, clears the cell and records the digit
                    // it held in TryNumber; the board is otherwise restored to blanks.
                    c.TryNumber = c.Number;
                    c.Number = 0;
                    return count;
                }
            }
            // Every digit tried: the cell is restored to blank so callers see the board as it was.
            c.Number = 0;
            return count;
        }

        /// <summary>
        /// Provides an information for logical hint to the user when requested.
        /// </summary>
        /// <param name="usePickup">
        /// Use Pickup mode or not. Pickup mode is a hint search algorithm
        /// to find a single cell that has only one place to keep same number in the box.
        /// This method is useful for error check, but a bit slow.
        /// </param>
        /// <param name="useBacktrack">
        /// Use BackTrack option in hint search algorithm. When it is specified
        /// and the other two search methods failed, the too search method is used
        /// to search next assignment in the logic network composed by binary tree.
        /// </param>
        /// <returns>
        /// A hint found. It returns null when no hint available.
        /// </returns>
        public Hint getHint(bool usePickup, bool useBacktrack)
        {
            Hint hint;
            hint = this.getHint1();
            // Cheapest search first; later ones run only if earlier ones found nothing.
            if (hint == null)
            {
                if (usePickup) hint = this.getHint2();
            }
            if (hint == null)
            {
                if (useBacktrack) hint = this.getHint3();
            }
            return hint;
        }

        private int dig(int numHoles)
        {
            int blank = 0;
            // Eight positions: a cell's images under the symmetries of the square, so holes are
            // dug symmetrically.
            int[] rows = new int[8];
            int[] cols = new int[8];
            int[] n_alt = new int[8];
            int n = 8;

            // At most 15 attempts; the result may stay under numHoles.
            for (int nRetry = 0; nRetry < 15; nRetry++)
            {
                int startingPos = random.Next(this.count);
                int row, col;
                for (; ; )
                {
                    // Walks forward from a random cell, wrapping at the end, to the next filled
                    // one; this assumes a filled cell exists.
                    row = startingPos % this.maxNumber;
                    col = startingPos / this.maxNumber;
                    if (this.getNumber(row, col) > 0) break;
                    startingPos++;
                    if (startingPos >= this.count)
                        startingPos = 0;
                }

                int half;
                // Odd side: coordinates are centred on the middle cell, e.g. side 9, (1,6) becomes
                // (-3,2) before reflecting.
                if (BasicUnit % 2 == 1)
                {
                    half = (maxNumber - 1) / 2;
                    row -= half;
                    col -= half;
                    rows[0] = row + half;
                    cols[0] = col + half;
                    rows[1] = -row + half;
                    cols[1] = col + half;
                    rows[2] = row + half;
                    cols[2] = -col + half;
                    rows[3] = -row + half;
                    cols[3] = -col + half;
                    rows[4] = col + half;
                    cols[4] = row + half;
                    rows[5] = -col + half;
                    cols[5] = row + half;
                    rows[6] = col + half;
                    cols[6] = -row + half;
                    rows[7] = -col + half;
                    cols[7] = -row + half;
                }
                else {
                    // Even side has no middle cell, so coordinates are doubled to keep the centre
                    // on a whole number: side 4, row 0 becomes -3, its mirror (3+3)/2 = 3.
                    half = maxNumber - 1;
                    row = row * 2 - half;
                    col = col * 2 - half;
                    rows[0] = (row + half) / 2;
                    cols[0] = (col + half) / 2;
                    rows[1] = (-row + half) / 2;
                    cols[1] = (col + half) / 2;
                    rows[2] = (row + half) / 2;
                    cols[2] = (-col + half) / 2;
                    rows[3] = (-row + half) / 2;
                    cols[3] = (-col + half) / 2;
                    rows[4] = (col + half) / 2;
                    cols[4] = (row + half) / 2;
                    rows[5] = (-col + half) / 2;
                    cols[5] = (row + half) / 2;
                    rows[6] = (col + half) / 2;
                    cols[6] = (-row + half) / 2;
                    rows[7] = (-col + half) / 2;
                    cols[7] = (-row + half) / 2;
                }

                int i;
                // Images may coincide; the same cell is then saved twice, which is why the restore
                // below runs in reverse.
                for (i = 0; i < n; i++)
                {
                    n_alt[i] = this.getNumber(rows[i], cols[i]);
                    this.setNumber(rows[i], cols[i], 0);
                }

                int sol = doBackTrack(0, false);
                // Any removal that breaks uniqueness is undone completely.
                if (sol != 1)
                {
                    for (i = n - 1; i >= 0; i--)
                    {
                        setNumber(rows[i], cols[i], n_alt[i]);
                    }
                }
                else
                {
                    // The search leaves the flags and counts of its last step; rebuild them for solv.
                    checkError();
                    blank = countBlank();
                    if (blank > numHoles)
                        break;
                }
            }
            return blank;
        }

        public void  Intterupt()
        {
            interrupt = true;
        }

        /// <summary>
        ///  makeProblem() makes a problem which has only one solution.
        /// </summary>
        /// <param name="blanks">Number of blanks the problem has.</param>
        /// <param name="usePickup">Require the problem to be solvable only with Pickup search.</param>
        public void makeProblem(int blanks, bool usePickup)
        {
            interrupt = false;
            while (!interrupt)
            {
                // Refills a random full grid, then digs it, until at least blanks holes are
                // reached or interrupted.
                for (int n = 0; n < blanks && ! interrupt; n = dig(blanks)) 
                {
                    // Start digging
                    foreach (Cell c in cells) {
                        c.Number = 0;
                        c.Preset = false;
                    }

                    // All clear, build a board having single unique solution
                    doBackTrack(0, true);
                }

                // Hiding these values in the last.
                foreach (Cell c in cells)
                {
                    if (c.Number != 0) c.Preset = true;
                }

                if (usePickup)
                {
                    // With usePickup, only puzzles that fail without the box pickup search but
                    // succeed with it are kept.
                    if (!solv(false) && solv(true)) break;
                }
                else if (solv(false))
                {
                    break;
                }
            }

            // First, clear all cells again
            foreach (Cell c in cells)
            {
                // solv left its deductions on the board; everything that is not a given is
                // cleared.
                if (!c.Preset) c.Number = 0;
            }

            // Second, randomly swap the first and last bands of the board.
            int pattern = random.Next(3);
            switch (pattern)
            {
                case 0:
                    for (int i = 0; i < maxNumber; i++)
                    {
                        for (int j = 0; j < basicUnit; j++)
                        {
                            int tmp;
                            bool tmp2;
                            int row0 = i;
                            int col0 = j;
                            int row1 = i;
                            int col1 = maxNumber - basicUnit + j;

                            tmp = cells[row0, col0].Number;
                            tmp2 = cells[row0, col0].Preset;

                            cells[row0, col0].Number = cells[row1, col1].Number;
                            cells[row0, col0].Preset = cells[row1, col1].Preset;

                            cells[row1, col1].Number = tmp;
                            cells[row1, col1].Preset = tmp2;
                        }
                    }
                    break;
                case 1:
                    for (int i = 0; i < maxNumber; i++)
                    {
                        for (int j = 0; j < basicUnit; j++)
                        {
                            int tmp;
                            bool tmp2;
                            int row0 = j;
                            int col0 = i;
                            int row1 = maxNumber - basicUnit + j;
                            int col1 = i;

                            tmp = cells[row0, col0].Number;
                            tmp2 = cells[row0, col0].Preset;

                            cells[row0, col0].Number = cells[row1, col1].Number;
                            cells[row0, col0].Preset = cells[row1, col1].Preset;

                            cells[row1, col1].Number = tmp;
                            cells[row1, col1].Preset = tmp2;
                        }
                    }
                    break;
            }
            checkError();
        }

        private void listBoard()
        {
            Console.WriteLine("=");
            for (int i = 0; i < maxNumber; i++)
            {
                String line = "";
                for (int j = 0; j < maxNumber; j++)
                {
                    line += cells[i, j].Number.ToString();
                }
                Console.WriteLine(line);
            }
            Console.WriteLine("-");
        }

        private int countBlank()
        {
            int r = 0;
            foreach (Cell c in cells)
            {
                if (c.Number == 0) r++;
            }
            return r;
        }

        /// <summary>
        /// solv() solves an assignment problem using logical search method.
        /// The numbers found are left on the board.
        /// </summary>
        /// <param name="usePickup">Use Pickup detection to search easy solution</param>
        /// <returns>
        /// Result of solution, true for succeed and false for failed.
        /// </returns>
        private bool solv(bool usePickup)
        {
            // At most one hint per cell; each successful hint fills one blank.
            Hint hint;
            for (int i = 0; i < this.count; i++)
            {
                hint = getHint(usePickup, false);
                if (hint == null)
                {
                    // Stuck: success only when no blank remains.
                    return countBlank() == 0;
                }
                this.setNumber(hint.Row, hint.Col, hint.Number);
            }
            return false;
        }
    }
}
