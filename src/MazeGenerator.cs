/*
 * Builds a square maze on an R by R integer grid and picks its start, end and holes. GenMaze
 * carves corridors through the interior with a randomized walk that backtracks when stuck, then
 * chooses a start on the ring just inside the border. FindB then searches outward over carved
 * cells to pick the ring cell that is costliest to reach, collecting candidate hole cells along
 * the way. Both ends are then pushed onto the border, some border cells are opened at random,
 * leftovers become WALL, and holes are placed. Sample, SetV and the flag cache are shared by all
 * phases.
 */
using System.Collections.Generic;
using UnityEngine;

public class MazeGenerator {

    /// <summary>
    /// Node of the breadth-first search in FindB: p is the cell, parent the node it was reached
    /// from, dir the index into nl of that step (-1 for the root), and diff the cost accumulated to
    /// reach p.
    /// </summary>
    public class PathStep {
        public PathStep parent;
        public int dir;
        public Vector2Int p;
        public float diff;

        public PathStep() { }
        public PathStep(Vector2Int p, PathStep parent = null, int dir = -1, float difficulty = 0) {
            this.diff = difficulty;
            this.parent = parent;
            this.dir = dir;
            this.p = p;
        }
    }
    class MazeStep {
        public Vector2Int[] neigh;
        public Vector2Int s;
    }

    /// <summary>
    /// S is the world-space width of the whole grid and R the number of cells per side; GetGridPos
    /// divides S by R to get the cell size.
    /// </summary>
    public float S = 5;
    public int R = 6;
    /// <summary>
    /// Chance that an eligible border cell is opened as an extra PATHED cell in GenMaze.
    /// </summary>
    public float whiteHoleProbability = 0.1f;

    /// <summary>
    /// Holds one of the negative markers below, WALL, or, for cells reserved by the carving walk,
    /// the index x + y*R of the cell that reserved them.
    /// </summary>
    public int[,] grid;
    /// <summary>
    /// Visited marks for FindB: a cell counts as visited when its entry equals flagCounter, which
    /// keeps its initial 0 here. GenMaze refills the array with -1, so each new maze starts with no
    /// marks.
    /// </summary>
    private int[,] flagCache;
    private int flagCounter;

    /// <summary>
    /// Neighbour offsets in the order -x, +x, -y, +y; a direction number dir is an index into this
    /// array.
    /// </summary>
    private Vector2Int[] nl = new Vector2Int[] {
        new Vector2Int(-1, 0),new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(0, 1),
    };

    public Vector2Int a_pos;
    public Vector2Int b_pos;

    /// <summary>
    /// Carving stores indices from 0 to R*R-1 in the grid, so the markers are negative and WALL is
    /// far above any index; a check such as &gt;= 0 therefore matches both reserved cells and
    /// walls.
    /// </summary>
    public const int WALL = 1000000;
    public const int UNVISITED = -1;
    public const int PATHED = -2;
    public const int HOLE = -3;
    public const int START = -4;
    public const int END = -5;

    /// <summary>
    /// Counts generated mazes; only read by the log line in GenMaze.
    /// </summary>
    private int maz_counter;
    /// <summary>
    /// Number of HOLE cells GenMaze tries to place; fewer are placed when candidates run out.
    /// </summary>
    public int numHoles = 0;

    private void SetFlag(Vector2Int p) {
        flagCache[p.x, p.y] = flagCounter;
    }

    private bool GetFlag(Vector2Int p) {
        return flagCache[p.x, p.y] == flagCounter;
    }

    private bool PathTo(Vector2Int p, Vector2Int d, List<int> o){
        this.SetFlag(p);
        if(p == d) {
            return true;
        }
        for (int i = 0; i < 4; i++) {
            Vector2Int n = nl[i];
            if (Valid(p + n) && !this.GetFlag(p + n)) {
                if (this.PathTo(p + n, d, o)) {
                    o.Add(i);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True for cells on the ring just inside the border, where one coordinate is 1 or R-2 and the
    /// other lies between them.
    /// </summary>
    private bool IsEdge(Vector2Int p) {
        return ((p.x == 1 || p.x == R - 2) && (p.y >= 1 && p.y <= R - 2)) || ((p.y == 1 || p.y == R - 2) && (p.x >= 1 && p.x <= R - 2));
    }


    /// <summary>
    /// Breadth-first search from source over PATHED interior cells, returning the ring cell with
    /// the largest diff. A step costs 0.5 when it keeps the previous direction or is the first
    /// step, and 1 when it turns, so long winding routes score highest; ties keep the cell found
    /// first. Also fills goodHoles from the chosen route.
    /// </summary>
    private Vector2Int FindB(Vector2Int source , List<Vector2Int> goodHoles) {
        List<List<PathStep>> paths = new List<List<PathStep>>();
        paths.Add(new List<PathStep> { new PathStep(source) });
        SetFlag(source);
        while (true) {
            List<PathStep> curLayer = paths[paths.Count - 1];
            List<PathStep> newLayer = new List<PathStep>();
            foreach(PathStep ps in curLayer) {
                Vector2Int p = ps.p;
                int dir = 0;
                foreach (Vector2Int n in nl) {
                    // The flag is set when a cell is queued, not when it is expanded, so each cell
                    // enters the search once, through its first-found parent.
                    if(Valid(p + n) && !GetFlag(p+n) && Sample(p+n) == PATHED) {
                        newLayer.Add(new PathStep(
                            p + n,
                            ps, 
                            dir, 
                            ps.diff + (dir == ps.dir || ps.dir == -1 ? 0.5f : 1)
                        ));
                        SetFlag(p + n);
                    }
                    dir++;
                }
            }
            // An empty layer means every carved cell reachable from source has been reached.
            if(newLayer.Count == 0) {
                break;
            }
            paths.Add(newLayer);
        }
        PathStep goal = null;
        foreach (var path in paths) {
            foreach (var v in path) {
                if (IsEdge(v.p)) {
                    if (goal == null || v.diff > goal.diff) {
                        goal = v;
                    }
                }
            }
        }
        // Walks back from goal to source. Where a node's dir differs from the direction of the
        // step after it (l), the route turns there, and w, one more cell along dir, is where a
        // ball rolling straight on would stop. w is kept if it is not carved (value -1 or above),
        // is not source, is not one of the border cells next to source and goal, and wc allows it.
        var pp = goal;
        // Starts at END, which no dir equals, so the step into goal counts as a turn.
        int l = END;
        // Spacing counter: it drops by one at each turn and is reset to 3 after a pick, so picks
        // are at least three turns apart; for example, a pick at turn 1 blocks turns 2 and 3 and
        // allows turn 4.
        int wc = 0;
        while (pp != null) {
            if(pp.dir != -1 && pp.dir != l) {
                wc--;
                Vector2Int w = pp.p + nl[pp.dir];
                if (Sample(w) >= UNVISITED && w != source && w != Dsp(source, 1) && w != Dsp(goal.p, 1) && wc <= 0) { 
                    goodHoles.Add(w);
                    wc = 3;
                }
                l = pp.dir;
            }
            pp = pp.parent;
        }
        return goal.p;
    }

    /// <summary>
    /// Returns a random cell on one border side: 0 is x = 0, 1 is x = R-1, 2 is y = 0, and any
    /// other value is y = R-1.
    /// </summary>
    public Vector2Int randomEdgePos(int edge) {
        if(edge == 0) {
            return new Vector2Int(0, Random.Range(0, R));
        }else if(edge == 1) {
            return new Vector2Int(R-1, Random.Range(0, R));
        }
        else if (edge == 2) {
            return new Vector2Int(Random.Range(0, R), 0);
        }
        else {
            return new Vector2Int(Random.Range(0, R), R - 1);
        }
    }

    /// <summary>
    /// Maps a cell centre into a space centred on the origin with width S: x becomes (x + 0.5) * S
    /// / R - S / 2. With R = 6 and S = 5, cell 0 lands at -2.083 and cell 5 at 2.083; yoffset
    /// counts in cell heights of S / R.
    /// </summary>
    public Vector3 GetGridPos(Vector2Int pos, int yoffset = 0) {
        return new Vector3(
            ((float)pos.x+0.5f) / R * 2 * S * 0.5f - S * 0.5f,
            yoffset * S / R,
            (float)( (pos.y) + 0.5f) / R * 2 * S * 0.5f - S*0.5f
        );
    }
    /// <summary>
    /// Cells outside the grid read as UNVISITED, so callers can probe the neighbours of border
    /// cells without bounds checks.
    /// </summary>
    public int Sample(Vector2Int p) {
        if(!Valid2(p)) {
            return UNVISITED;
        }
        return grid[p.x, p.y];
    }

    /// <summary>
    /// Valid covers only the interior, where corridors are carved; Valid2 covers the whole grid,
    /// including the border.
    /// </summary>
    bool Valid(Vector2Int p) {
        return p.x >= 1 && p.x < R - 1 && p.y >= 1 && p.y < R - 1;
    }
    bool Valid2(Vector2Int p) {
        return p.x >= 0 && p.x < R && p.y >= 0 && p.y < R;
    }
    void SetV(Vector2Int p, int v) {
        grid[p.x, p.y] = v;
    }

    /// <summary>
    /// The phases must run in this order: carving, start choice and FindB on the carved interior,
    /// moving the ends to the border, opening border cells, turning leftovers into WALL, and
    /// finally holes.
    /// </summary>
    public void GenMaze(){
        grid = new int[R, R];
        flagCache = new int[R, R];
        for (int x = 0; x < R; x++) {
            for (int y = 0; y < R; y++) {
                grid[x, y] = UNVISITED;
                flagCache[x, y] = UNVISITED;
            }
        }
        int edge = Random.Range(0, 4);
        Vector2Int startpos = randomEdgePos(edge);
        // Moves the chosen border cell inward so the walk starts inside the carved area.
        startpos = Dsp(startpos, -1);
        // A corner cell's first move lands on another border cell, so a second move is needed;
        // with R = 6, (0, 0) goes to (0, 1) and then to (1, 1).
        if (!Valid(startpos)) {
            startpos = Dsp(startpos, -1);
        }

        Vector2Int visiting = startpos;
        List<Vector2Int> path = new List<Vector2Int>();
        bool noWay = false;
        while (!noWay) {
            // Index of the current cell, written into the neighbours it reserves so that
            // backtracking can find them.
            int index = visiting.x + visiting.y * R;

            List<Vector2Int> neigh = new List<Vector2Int>();
            foreach(var nls in nl){
                // Reserved cells hold an index rather than UNVISITED, so they are never entered
                // here; they act as walls between corridors unless backtracking reopens them.
                if (this.Valid(visiting + nls) && this.Sample(visiting + nls) == UNVISITED) {
                    neigh.Add(visiting + nls);
                }
            }
            path.Add(visiting);
            this.SetV(visiting, PATHED);

            // Dead end: pop back along path, and at each earlier cell look for a cell it reserved
            // that still borders an unvisited interior cell, then continue from that cell. When
            // every cell but the first has been popped without a match, carving stops.
            if (neigh.Count == 0) {
                bool noWay2 = false;
                while(path.Count > 1) {
                    path.RemoveAt(path.Count - 1);
                    var nV = path[path.Count - 1];
                    int nIndex = nV.x + nV.y * R;
                    bool nStepGood = false;
                    var nGood = new Vector2Int(0, 0);
                    foreach (var nls in nl) {
                        if (this.Valid(nls + nV) && this.Sample(nls + nV) == nIndex) {
                            foreach (var nnls in nl) {
                                if (this.Valid(nV + nls + nnls) && this.Sample(nV + nls + nnls) == UNVISITED) {
                                    nStepGood = true;
                                    nGood = nls + nV;
                                }
                            }
                        }
                    }
                    if (nStepGood) {
                        noWay2 = true;
                        visiting = nGood;
                        break;
                    }
                }
                if (!noWay2) {
                    noWay = true;
                }
            } else {
                // Random pair swaps, one per neighbour; neigh[0] becomes the next cell and the
                // rest are reserved by this cell.
                for (var i = 0; i < neigh.Count; i++) {
                    var s1 = Random.Range(0, neigh.Count);
                    var s2 = Random.Range(0, neigh.Count);
                    var temp = neigh[s1];
                    neigh[s1] = neigh[s2];
                    neigh[s2] = temp;
                }
                for (var i = 1; i < neigh.Count; i++) {
                    this.SetV(neigh[i], index);
                }
                visiting = neigh[0];
            }
        }

        // Carved cells on the inner ring become start candidates. Each side walks R-2 cells from a
        // ring corner, so every corner is visited by two sides and a carved corner is listed
        // twice.
        List<Vector2Int> posibleStarts = new List<Vector2Int>();
        for (int i = 0; i < 4; i++) { 
            Vector2Int start = new Vector2Int(), stepDir = new Vector2Int();
            switch (i) {
                case 0: start = new Vector2Int(1, 1); stepDir = new Vector2Int(1, 0); break;
                case 1: start = new Vector2Int(R-2, 1); stepDir = new Vector2Int(0, 1); break;
                case 2: start = new Vector2Int(R-2, R-2); stepDir = new Vector2Int(-1, 0);break;
                case 3: start = new Vector2Int(1, R-2); stepDir = new Vector2Int(0, -1);break;
            }
            for(int j = 0; j < (R-2); j++) {
                if(Sample(start) == PATHED) {
                    posibleStarts.Add(start);
                }
                start += stepDir;
            }
        }

        a_pos = posibleStarts[Random.Range(0, posibleStarts.Count)];

        List<Vector2Int> goodHoles = new List<Vector2Int>();

        b_pos = FindB(a_pos, goodHoles);
        Debug.Log(this.maz_counter + " " + b_pos);
        this.maz_counter++;
        // Dsp moves each end one cell outward onto the border, which puts them on the cells that
        // FindB kept free of holes.
        a_pos = Dsp(a_pos);
        b_pos = Dsp(b_pos);
        SetV(a_pos, START);
        SetV(b_pos, END);

        // Border pass: each side walks R-1 cells from a corner, so each border cell is seen once.
        // A still-unvisited cell opens as PATHED only if it touches a carved cell and is not
        // beside START, END or a non-UNVISITED neighbour along the walk; all other cells stay
        // UNVISITED and become WALL below.
        for (int i = 0; i < 4; i++) {
            Vector2Int start = new Vector2Int(), stepDir = new Vector2Int();
            switch (i) {
                case 0: start = new Vector2Int(0, 0); stepDir = new Vector2Int(1, 0); break;
                case 1: start = new Vector2Int(R-1, 0); stepDir = new Vector2Int(0, 1); break;
                case 2: start = new Vector2Int(R-1, R-1); stepDir = new Vector2Int(-1, 0); break;
                case 3: start = new Vector2Int(0, R-1); stepDir = new Vector2Int(0, -1); break;
            }
            for (int j = 0; j < (R-1); j++) {
                bool adjToGoodStart = false;
                bool hasAnyAdjPath = false;

                if (Sample(start - stepDir) != UNVISITED || Sample(start + stepDir) != UNVISITED) {
                    adjToGoodStart = true;
                }
                foreach (var v in nl) {
                    if(start+v == a_pos || start+v == b_pos) {
                        adjToGoodStart = true;
                    }
                    if (Sample(start + v) == PATHED) {
                        hasAnyAdjPath = true;
                    }
                }

                if (Sample(start) == UNVISITED) {
                    // The cell stays closed when Random.value is above the probability, so with
                    // 0.1 about one eligible cell in ten opens.
                    this.SetV(start,(Random.value > whiteHoleProbability || adjToGoodStart || !hasAnyAdjPath) ? UNVISITED : PATHED);
                }
                start += stepDir;
            }
        }
        //remaining vals are walls
        for (int i = 0; i < R; i++) {
            for (int j = 0; j < R; j++) {
                if (grid[i,j] == UNVISITED) {
                    grid[i,j] = WALL;

                }
            }
        }

        // Holes are taken first from goodHoles, in the order MathUtils.Shuffle leaves it, up to
        // numHoles; si counts the holes placed.
        var si = 0;
        MathUtils.Shuffle(goodHoles);
        while(si < goodHoles.Count && si < numHoles) {
            SetV(goodHoles[si], HOLE);
            si++;
        }

        // Any remaining holes go on random interior cells with a value of 0 or more, that is,
        // reserved cells and walls. HOLE is negative, so cells already holed are not picked again.
        List<Vector2Int> restMaze = new List<Vector2Int>();
        for (int x= 1; x < R-1; x++) {
            for (int y = 1; y < R-1; y++) {
                if(Sample(new Vector2Int(x,y)) >= 0) {
                    restMaze.Add(new Vector2Int(x,y));
                }
            }
        }
        while(si < numHoles && restMaze.Count>0) {
            int ind = Random.Range(0, restMaze.Count);
            SetV(restMaze[ind], HOLE);
            restMaze.RemoveAt(ind);
            si++;
        }
    }

    /// <summary>
    /// Moves o by D cells along the axis on which it is farther from the grid centre (R-1)/2: away
    /// from the centre for positive D, toward it for negative D, and along y on ties. With R = 6,
    /// (0, 3) is 2.5 from the centre in x and 0.5 in y, so D = -1 gives (1, 3).
    /// </summary>
    public Vector2Int Dsp(Vector2Int o, int D = 1) {
        if(Mathf.Abs(o.x - ((R-1)/2f)) > Mathf.Abs(o.y - ((R - 1) / 2f))) {
            o.x += D * (int)Mathf.Sign(o.x - ((R-1) / 2f));
        } else {
            o.y += D * (int)Mathf.Sign(o.y - ((R-1) / 2f));
        }
        return o;
    }


    void Start() {
    }


}
