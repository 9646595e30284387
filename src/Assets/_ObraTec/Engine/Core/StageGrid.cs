/*
 * Stores the bubbles of a hex-offset stage grid and answers shape queries on it. Each bubble is
 * held three ways: in a row-major jagged grid where null marks an empty cell, in a flat list in
 * placement order, and in per-type counters kept both in total and per row. setBubble and
 * unsetBubble update all three together. Rows are added when a bubble is placed past the last row,
 * and trailing empty rows are trimmed on removal. Every neighbour-based query (group flood fill,
 * floating detection, range and ring searches, closest empty slot) walks cells through
 * iterateThroughNeighboursOfRow, whose offsets depend on whether the row is indented.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class StageGrid {

    private int numberOfRows;
    private int numberOfColumns;
    /// <summary>
    /// Flat list in placement order; gridBubbles hands out this same list object.
    /// </summary>
    private List<Bubble> bubbles;

    /// <summary>
    /// Each row is padded with nulls up to the column count.
    /// </summary>
    private List<List<Bubble>> bubbleGrid; //[row][column]        
    private int bubbleGridRowCount;
    private int bubbleGridColumnCount;
    /// <summary>
    /// Combined with row parity in bubbleGridRowIsIndented to decide which rows are shifted by half
    /// a cell.
    /// </summary>
    private bool bubbleGridFirstRowIndented;

    //lazy vars
    private int[] bubbleGridBubblesTypesStats;
    /// <summary>
    /// Per-row counters indexed [row][type]; null until the first row is created, then resized one
    /// row at a time together with bubbleGrid.
    /// </summary>
    private int[][] bubbleGridBubblesTypesPerRowStats;

    public StageGrid(int numOfColumns, bool firstRowIndented)
    {
        bubbles = new List<Bubble>();
        bubbleGrid = new List<List<Bubble>>();
        bubbleGridRowCount = 0;
        bubbleGridColumnCount = numOfColumns;
        this.bubbleGridFirstRowIndented = firstRowIndented;
        // One slot for every type below BubbleTypeMAX, indexed by the type's int value.
        bubbleGridBubblesTypesStats = new int[(int)GameDefs.BubbleType.BubbleTypeMAX];
    }
        
    public int NumberOfRows {
		get {
			return bubbleGridRowCount;
		}
        private set
        {
            bubbleGridRowCount = value;
        }
    }

    public int NumberOfColumns {
        get {
            return bubbleGridColumnCount;
        }
        private set
        {
            bubbleGridColumnCount = value;
        }
    }

    public List<Bubble> gridBubbles {
		get {
			return bubbles;
		}
        private set
        {
            bubbles = value;
        }
    }

    /// <summary>
    /// ensureBubbleGridHasRow must run before the per-row counter is incremented, because that
    /// counter row does not exist until the grid row is created.
    /// </summary>
    public void setBubble(Bubble bubble, int rowIdx, int columnIdx)
    {
        ensureBubbleGridHasRow(rowIdx, columnIdx);
        List<Bubble> row = bubbleGrid[rowIdx];
        row[columnIdx] = bubble;
        bubbles.Add(bubble);
		bubble.rowIdx = rowIdx;
		bubble.columnIdx = columnIdx;
        bubbleGridBubblesTypesStats[(int)bubble.Type]++;
        bubbleGridBubblesTypesPerRowStats[rowIdx][(int)bubble.Type]++;
    }

    private void ensureBubbleGridHasRow(int rowIdx, int columnIdx)
    {
        // Adds rows one at a time until rowIdx exists; placing into row 4 of a 2-row grid adds
        // rows 2, 3 and 4, each all nulls, and grows the per-row counters by one row on each pass.
        while(rowIdx >= bubbleGrid.Count)
        {
            List<Bubble> row = new List<Bubble>();
            while(row.Count < bubbleGridColumnCount)
            {
                row.Add(null);
            }
            bubbleGrid.Add(row);
            bubbleGridBubblesTypesPerRowStats = GameUtils.resizeArray(bubbleGridBubblesTypesPerRowStats, bubbleGridRowCount + 1, (int)GameDefs.BubbleType.BubbleTypeMAX);
            bubbleGridRowCount++;
        }
    }

    /// <summary>
    /// Undoes setBubble's bookkeeping and returns the bubble with its indices reset to -1. The
    /// counters are decremented before the trim because the trim can drop the counter row for
    /// rowIdx.
    /// </summary>
    public Bubble unsetBubble(int rowIdx, int columnIdx)
    {
        List<Bubble> row = bubbleGrid[rowIdx];
        object bubbleObj = row[columnIdx];
        row[columnIdx] = null;
        Bubble bubble = (Bubble)bubbleObj;
        bubbleGridBubblesTypesStats[(int)bubble.Type]--;
        bubbleGridBubblesTypesPerRowStats[rowIdx][(int)bubble.Type]--;
        bubbleGridRemoveEmptyRows();
        bubbles.Remove(bubble);
		bubble.rowIdx = -1;
		bubble.columnIdx = -1;
        return bubble;
    }

    private void bubbleGridRemoveEmptyRows()
    {
        // Walks up from the last row and stops at the first occupied one, so only trailing empty
        // rows go; an empty row above an occupied row stays.
        for(int rowIdx = bubbleGridRowCount - 1; rowIdx >= 0; rowIdx--)
        {
            if(bubbleGridRowIsEmpty(rowIdx) == false)
            {
                break;
            }
            bubbleGrid.RemoveAt(rowIdx);
            bubbleGridBubblesTypesPerRowStats[rowIdx] = null;
            bubbleGridBubblesTypesPerRowStats = GameUtils.resizeArray(bubbleGridBubblesTypesPerRowStats, bubbleGridRowCount - 1, (int)GameDefs.BubbleType.BubbleTypeMAX);
            bubbleGridRowCount--;
        }
    }

    private bool bubbleGridRowIsEmpty(int rowIdx)
    {
        List<Bubble> row = bubbleGrid[rowIdx];
        bool isEmpty = true;
        foreach(object bubbleObj in row)
        {
            if(bubbleObj != null)
            {
                isEmpty = false;
                break;
            }
        }
        return isEmpty;
    }

    /// <summary>
    /// Uses the indices that setBubble stored, so the bubble must currently be placed in the grid.
    /// </summary>
    public void unsetBubble(Bubble bubble)
    {
        unsetBubble(bubble.rowIdx, bubble.columnIdx);
    }
    	
	/// <summary>
	/// No bounds check here; an index outside the grid makes the List indexer throw, while
	/// bubbleExist is the guarded test.
	/// </summary>
	public Bubble bubbleAt(int rowIdx, int columnIdx)
	{
        List<Bubble> row = bubbleGrid[rowIdx];
        return row[columnIdx];
	}

    public bool bubbleExist(int rowIdx, int columnIdx)
    {
        // The bounds check short-circuits first, so out-of-range cells just report false.
        return bubbleGridHasRow(rowIdx, columnIdx) && bubbleAt(rowIdx, columnIdx) is Bubble;
    }

    /// <summary>
    /// Returns the connected group matching the start bubble's type. With no wobble bubble the
    /// start cell must hold a bubble, and that bubble is included. With a wobble bubble, it is
    /// treated as sitting in the start cell whatever the grid holds there: its type drives matching
    /// and the fill spreads from that cell, but the wobble bubble itself is not added.
    /// </summary>
    public List<Bubble> bubbleGroupStartingAt(Bubble wobbleBubble, int rowIdx, int columnIdx)
	{
        Bubble bubble = (wobbleBubble == null) ? bubbleAt(rowIdx, columnIdx) : wobbleBubble;
        List<Bubble> group = new List<Bubble>();
        bubbleGroupInternalWithType(bubble.Type, rowIdx, columnIdx, group, (wobbleBubble == null) ? null : wobbleBubble, rowIdx, columnIdx);
        return group;
	}

	public List<Bubble> bubbleGroupStartingAtRow(int rowIdx, int columnIdx, GameDefs.BubbleType type)
	{
		List<Bubble> group = new List<Bubble>();
        // With no wobble bubble the start cell itself must hold a matching bubble, otherwise the
        // group comes back empty.
        bubbleGroupInternalWithType(type, rowIdx, columnIdx, group, null, 0, 0);
		return group;
	}

    /// <summary>
    /// Recursive depth-first flood fill: a cell joins when it is in bounds, occupied and matches by
    /// bubbleTypeMatch, and group.Contains stops a bubble being visited twice. Recursion can go as
    /// deep as the group is large.
    /// </summary>
    private void bubbleGroupInternalWithType(GameDefs.BubbleType type, int rowIdx, int columnIdx , List<Bubble> group, Bubble wobbleBubble, int wRowIdx, int wColumnIdx)
    {
        if (wobbleBubble == null)
        {
            if (bubbleGridValidRow(rowIdx, columnIdx) && bubbleExist(rowIdx, columnIdx))
            {
                Bubble bubble = bubbleAt(rowIdx, columnIdx);
                if (bubbleTypeMatch(bubble.Type, type) && !group.Contains(bubble))
                {
                    group.Add(bubble);
                    iterateThroughNeighboursOfRow(rowIdx, columnIdx, delegate (int neighbourRowIdx, int neighbourColumnIdx, float neighbourAngleInDegrees)
                    {
                        bubbleGroupInternalWithType(type, neighbourRowIdx, neighbourColumnIdx, group, wobbleBubble, wRowIdx, wColumnIdx);
                    });
                }
            }
        }
        else
        {
            if (bubbleGridValidRow(rowIdx, columnIdx))
            {
                Bubble bubble = wobbleBubble;
                // Every cell but the wobble cell is read from the grid; the wobble cell always
                // yields the wobble bubble.
                if (wRowIdx != rowIdx || wColumnIdx != columnIdx)
                {
                    if (!bubbleExist(rowIdx, columnIdx)) { return; }
                    bubble = bubbleAt(rowIdx, columnIdx);
                }
                if (bubbleTypeMatch(bubble.Type, type) && !group.Contains(bubble))
                {
                    // The wobble cell is left out of the group, but its neighbours are still
                    // explored below.
                    if (wRowIdx != rowIdx || wColumnIdx != columnIdx)
                    {
                        group.Add(bubble);
                    }
                    iterateThroughNeighboursOfRow(rowIdx, columnIdx, delegate (int neighbourRowIdx, int neighbourColumnIdx, float neighbourAngleInDegrees)
                    {
                        bubbleGroupInternalWithType(type, neighbourRowIdx, neighbourColumnIdx, group, wobbleBubble, wRowIdx, wColumnIdx);
                    });
                }
            }
        }
    }

    /// <summary>
    /// Among the six neighbour cells, picks the one that is in bounds, empty, and closest in angle
    /// to angleInDegrees, returned as (row, column) or (-1, -1) if none qualify. Rows past the last
    /// one count as empty, so a new row can be chosen. Example: at 70 degrees with the 60 and 120
    /// slots both empty, distances are 10 and 50, so the 60-degree slot wins.
    /// </summary>
    public Vector2 closestEmptyRow(int rowIdx, int columnIdx, float angleInDegrees)
    {
        float minAngleDistance = float.MaxValue;
        int rIdx = -1;
        int cIdx = -1;
        iterateThroughNeighboursOfRow(rowIdx, columnIdx, delegate (int neighbourRowIdx, int neighbourColumnIdx, float neighbourAngleInDegrees)
        {
            float angleDistance = UtilsGameMath.shortestAngularDistanceInDegreesBetweenAnglesInDegreesF(angleInDegrees, neighbourAngleInDegrees);
            // The strict less-than means a tie keeps the neighbour visited earlier in the
            // iteration order.
            bool isValidAndEmpty = angleDistance < minAngleDistance && bubbleGridValidRow(neighbourRowIdx, neighbourColumnIdx) && !bubbleExist(neighbourRowIdx, neighbourColumnIdx);
            if (isValidAndEmpty)
            {
                minAngleDistance = angleDistance;
                rIdx = neighbourRowIdx;
                cIdx = neighbourColumnIdx;
            }
        });
        return new Vector2(rIdx, cIdx);
    }

    /// <summary>
    /// Bubbles linked to row 0 or to any pin through chains of neighbouring bubbles stay; every
    /// other bubble in the flat list is returned as floating. An empty grid gives an empty list.
    /// </summary>
    public List<Bubble> floatingBubbles()
    {
        List<Bubble> floatingBubblesList;
        if(bubbleGrid.Count > 0)
        {
            List<Bubble> initialBuubblesGroup = new List<Bubble>();
            foreach (object bubbleObj in bubbleGrid[0])
            {
                if (bubbleObj is Bubble)
                {
                    initialBuubblesGroup.Add((Bubble)bubbleObj);
                }
            }
            //Add pins too
            foreach(Bubble bubble in bubbles)
            {
                if(bubble.Type == GameDefs.BubbleType.BubbleTypePin)
                {
                    initialBuubblesGroup.Add(bubble);
                }
            }
            // An int.MaxValue depth lets the ring search run until no new bubbles turn up.
            List<Bubble> nonfloatingBubbles = collectBubblesSurroundingBubbles(initialBuubblesGroup, 0, int.MaxValue);
            floatingBubblesList = new List<Bubble>(bubbles);
            foreach (Bubble nonFloatingBubble in nonfloatingBubbles)
            {
                floatingBubblesList.Remove(nonFloatingBubble);
            }
        }
        else
        {
            floatingBubblesList = new List<Bubble>();
        }
        return floatingBubblesList;
    }

    /// <summary>
    /// For an occupied cell, returns that bubble plus every bubble within maxDistance steps through
    /// occupied cells. For an empty cell, its occupied neighbours seed the search as if already at
    /// depth 1, and the cell itself is left out; with maxDistance 1 only those neighbours come
    /// back.
    /// </summary>
    public List<Bubble> neighboursOfBubbleAt(int rowIdx, int columnIdx, int maxDistance)
    {
        List<Bubble> surrondingBubbles;
        if (bubbleExist(rowIdx, columnIdx))
        {
            Bubble referenceBubble = bubbleAt(rowIdx, columnIdx);
            List<Bubble> bubbles = new List<Bubble>();
            bubbles.Add(referenceBubble);
            surrondingBubbles = collectBubblesSurroundingBubbles(bubbles, 0, maxDistance);
        }
        else
        {
            List<Bubble> bubbles = new List<Bubble>();
            iterateThroughNeighboursOfRow(rowIdx, columnIdx , delegate(int neighbourRowIdx, int neighbourColumnIdx, float neighbourAngleInDegrees){
                if (bubbleGridValidRow(neighbourRowIdx, neighbourColumnIdx) && bubbleExist(neighbourRowIdx, neighbourColumnIdx))
                {
                    bubbles.Add(bubbleAt(neighbourRowIdx, neighbourColumnIdx));
                }
            });
            surrondingBubbles = collectBubblesSurroundingBubbles(bubbles, 1, maxDistance);
        }
        return surrondingBubbles;
    }

    /// <summary>
    /// Collects bubbles whose cells lie within distance grid steps of the given cell, that cell
    /// included; distance 0 gives at most the cell's own bubble.
    /// </summary>
    public List<Bubble> bubblesInRange(int distance, int rowIdx, int columnIdx)
    {
        List<Bubble> bubbles = new List<Bubble>();
        bubblesInRangeInternal(0, distance, rowIdx, columnIdx, bubbles);
        return bubbles;
    }

    /// <summary>
    /// Walks every path with no visited set, so work grows about as six to the power of the
    /// distance. Empty and out-of-grid cells are still stepped through, so distance counts grid
    /// steps, not chains of bubbles.
    /// </summary>
    private void bubblesInRangeInternal(int distance, int maxDistamce, int rowIdx, int columnIdx, List<Bubble> bubbles)
    {
        if(distance <= maxDistamce)
        {
            if (bubbleGridValidRow(rowIdx, columnIdx) && bubbleExist(rowIdx, columnIdx))
            {
                bubbles.Add(bubbleAt(rowIdx, columnIdx));
            }
            if (distance + 1 <= maxDistamce)
            {
                iterateThroughNeighboursOfRow(rowIdx, columnIdx, delegate (int neighbourRowIdx, int neighbourColumnIdx, float neighbourAngleInDegrees) {
                    bubblesInRangeInternal(distance + 1, maxDistamce, neighbourRowIdx, neighbourColumnIdx, bubbles);
                });
            }
        }
    }

    /// <summary>
    /// Rows outside the grid give an empty list, because bubbleExist checks each cell's bounds.
    /// </summary>
    public List<Bubble> allBubblesAtRow(int rowIdx)
    {
        List<Bubble> bubbles = new List<Bubble>();
        for(int columnIdx = 0; columnIdx < bubbleGridColumnCount; columnIdx++)
        {
            if (bubbleExist(rowIdx, columnIdx))
            {
                bubbles.Add(bubbleAt(rowIdx, columnIdx));
            }
        }
        return bubbles;
    }

    /// <summary>
    /// Returns the lowest-column bubble of the highest-index row, or null when the grid or that row
    /// is empty.
    /// </summary>
    public Bubble anyBubbleInLastRow()
    {
        if (bubbleGrid.Count == 0)
        {
            return null;
        }
        List<Bubble> lastRow = bubbleGrid[bubbleGrid.Count - 1];
        foreach(object bubbleObj in lastRow)
        {
            if(bubbleObj is Bubble)
            {
                return (Bubble)bubbleObj;
            }
        }
        return null;
    }

    /// <summary>
    /// XOR with row parity: with firstRowIndented true, rows 0, 2 and 4 are indented and rows 1 and
    /// 3 are not; false flips that.
    /// </summary>
    public bool bubbleGridRowIsIndented(int rowIdx)
    {
        return this.bubbleGridFirstRowIndented ^ (rowIdx % 2 == 1);
    }

    public int numberOfBubblesWithType(GameDefs.BubbleType type)
    {
        return bubbleGridBubblesTypesStats[(int)type];
    }

    /// <summary>
    /// Front rows are the highest-index ones; with 5 rows and frontRowsCount 2 this sums rows 3 and
    /// 4. The count is clamped to the row count, and zero or a negative count sums nothing.
    /// </summary>
    public int numberOfBubblesWithType(GameDefs.BubbleType type, int frontRowsCount)
    {
        int bubblesCount = 0;
        frontRowsCount = Math.Min(bubbleGridRowCount, frontRowsCount);
        for(int rowIdx = bubbleGridRowCount - frontRowsCount; rowIdx < bubbleGridRowCount; rowIdx++)
        {
            bubblesCount += bubbleGridBubblesTypesPerRowStats[rowIdx][(int)type];
        }
        return bubblesCount;
    }

    /// <summary>
    /// Sums the total counters of each type flagged mustBeDestroyedToCompleteLevel.
    /// </summary>
    public int numberOfBubblesToDestroy()
    {
        int bubblesCount = 0;
        for(int t = 0; t < (int)GameDefs.BubbleType.BubbleTypeMAX; t++)
        {
            if (GameDefs.BubbleTypeInfos[t].mustBeDestroyedToCompleteLevel)
            {
                bubblesCount += bubbleGridBubblesTypesStats[t];
            }
        }
        return bubblesCount;
    }

    /// <summary>
    /// Sums the total counters of each type flagged canBeDrawnForShootingInPuzzle.
    /// </summary>
    public int numberOfDrawableBubblesOnStage()
    {
        int bubblesCount = 0;
        for (int t = 0; t < (int)GameDefs.BubbleType.BubbleTypeMAX; t++)
        {            
            if (GameDefs.BubbleTypeInfos[t].canBeDrawnForShootingInPuzzle)
            {
                GameDefs.BubbleType type = (GameDefs.BubbleType)t;
                bubblesCount += numberOfBubblesWithType(type);
            }
        }
        return bubblesCount;
    }

    /// <summary>
    /// Sums the total counters of each type flagged canReplaceRandomBubble.
    /// </summary>
    public int numberOfBubblesOnStageThatCanReplaceRandomBubble()
    {
        int bubblesCount = 0;
        for (int t = 0; t < (int)GameDefs.BubbleType.BubbleTypeMAX; t++)
        {
            if (GameDefs.BubbleTypeInfos[t].canReplaceRandomBubble)
            {
                GameDefs.BubbleType type = (GameDefs.BubbleType)t;
                bubblesCount += numberOfBubblesWithType(type);
            }
        }
        return bubblesCount;
    }

    /// <summary>
    /// Same front-row window as numberOfBubblesWithType, counting only types flagged
    /// canBeDrawnForShootingInPuzzle.
    /// </summary>
    public int numberOfDrawableBubblesInFrontRows(int frontRowsCount)
    {
        int bubblesCount = 0;
        frontRowsCount = Math.Min(bubbleGridRowCount, frontRowsCount);
        for (int rowIdx = bubbleGridRowCount - frontRowsCount; rowIdx < bubbleGridRowCount; rowIdx++)
        {
            for (int t = 0; t < (int)GameDefs.BubbleType.BubbleTypeMAX; t++)
            {
                if (GameDefs.BubbleTypeInfos[t].canBeDrawnForShootingInPuzzle)
                {                    
                    bubblesCount += bubbleGridBubblesTypesPerRowStats[rowIdx][t];
                }
            }
        }
        return bubblesCount;
    }

    public bool boring()
    {
        //puzzle is boring if all the bubbles left (pins aside) are in the first row and none of them touch each other
        bool isBoring = false;
        bool possibleBoring;
        // First stage: an empty grid is never boring, and with two or more rows any non-pin type
        // whose total exceeds its row-0 count means some bubble sits below row 0.
        if(bubbleGridRowCount == 0)
        {
            possibleBoring = false;
        }
        else if(bubbleGridRowCount == 1)
        {
            possibleBoring = true;
        }
        else 
        {
            possibleBoring = true;
            for(int t = 0; t < (int)GameDefs.BubbleType.BubbleTypeMAX; t++)
            {
                if (t != (int)GameDefs.BubbleType.BubbleTypePin &&
                    (bubbleGridBubblesTypesStats[t] - bubbleGridBubblesTypesPerRowStats[0][t]) > 0)
                {                    
                    possibleBoring = false;
                    break;
                }
            }
        }
        //test bubbles in the first row are separated
        if (possibleBoring)
        {
            //get first bubble head at first row
            int firstBubbleColumIdx = -1;
            for(int colIdx = 0; colIdx < bubbleGridColumnCount; colIdx++)
            {
                if (bubbleExist(0, colIdx))
                {
                    firstBubbleColumIdx = colIdx;
                    break;
                }
            }
            //compute longest streak of bubbles at first row            
            if (firstBubbleColumIdx != -1)
            {
                // Runs are counted across row 0 by column with exact type equality, not rainbow
                // matching; a gap sets the count to 0, so the next bubble starts at 1 whatever its
                // type. Example: A, empty, A, B gives runs 1, 0, 1, 1 and is boring; A, A, empty
                // reaches 2 and is not. Pins in row 0 take part in the runs.
                int maxStreakCount = 1;
                GameDefs.BubbleType streakBubbleType = bubbleAt(0, firstBubbleColumIdx).Type;
                int streakCount = 1;
                for(int colIdx = firstBubbleColumIdx + 1; colIdx < bubbleGridColumnCount; colIdx++)
                {
                    if (bubbleExist(0, colIdx))
                    {
                        Bubble bubbleInIdx = bubbleAt(0, colIdx);
                        if(bubbleInIdx.Type == streakBubbleType)
                        {
                            streakCount++;
                            if (streakCount > maxStreakCount)
                            {
                                maxStreakCount = streakCount;
                            }
                        }
                        else
                        {
                            streakBubbleType = bubbleInIdx.Type;
                            streakCount = 1;
                        }
                    }
                    else
                    {
                        streakCount = 0;
                    }
                }
                //if max streak is lower than 2 it means that all bubbles are separated
                isBoring = (maxStreakCount < 2);
            }
        }
        return isBoring;
    }

    //HELPERS
    private List<Bubble> collectBubblesSurroundingBubbles(List<Bubble> bubbles, int depth, int maxDepth)
    {
        List<Bubble> surroundingBubbles = new List<Bubble>(bubbles);
        List<Bubble> bubblesToAnalyze = new List<Bubble>(bubbles);
        List<Bubble> bubblesFound = new List<Bubble>();

        for(; depth < maxDepth && bubblesToAnalyze.Count > 0; depth++)
        {
            // New finds go into bubblesFound, not bubblesToAnalyze, because bubblesToAnalyze is
            // being enumerated.
            foreach(Bubble bubble in bubblesToAnalyze)
            {
                iterateThroughNeighboursOfRow(bubble.rowIdx, bubble.columnIdx, delegate (int neighbourRowIdx, int neighbourColumnIdx, float neighbourAngleInDegrees) {
                    if (bubbleGridValidRow(neighbourRowIdx, neighbourColumnIdx) && bubbleExist(neighbourRowIdx, neighbourColumnIdx))
                    {
                        Bubble neighbourBubble = bubbleAt(neighbourRowIdx, neighbourColumnIdx);
                        if (!surroundingBubbles.Contains(neighbourBubble))
                        {
                            surroundingBubbles.Add(neighbourBubble);
                            bubblesFound.Add(neighbourBubble);
                        }
                    }
                });
            }
            bubblesToAnalyze.Clear();
            foreach(Bubble newBubble in bubblesFound)
            {
                bubblesToAnalyze.Add(newBubble);
            }
            bubblesFound.Clear();
        }

        return surroundingBubbles;
    }

    /// <summary>
    /// Receives a neighbour cell and its direction in degrees: 0 is the same row to the right, 60
    /// and 120 are in row rowIdx - 1, and 240 and 300 are in row rowIdx + 1.
    /// </summary>
    private delegate void neighbourAt(int neighbourRowIdx, int neighbourColumnIdx, float neighbourAngleInDegrees);

    /// <summary>
    /// Calls back for all six hex neighbours in a fixed order. Indented rows are shifted half a
    /// cell to the right, so their neighbours in the adjacent rows are columns c and c + 1; other
    /// rows use c - 1 and c. Neighbours may lie outside the grid, and callers check bounds
    /// themselves.
    /// </summary>
    private void iterateThroughNeighboursOfRow(int rowIdx, int columnIdx, neighbourAt neigbourAt)
    {
        bool isIndented = bubbleGridRowIsIndented(rowIdx);
        if (isIndented)
        {
            neigbourAt(rowIdx - 1, columnIdx, 120f);
            neigbourAt(rowIdx - 1, columnIdx + 1, 60f);
            neigbourAt(rowIdx, columnIdx + 1, 0f);
            neigbourAt(rowIdx + 1, columnIdx + 1, 300f);
            neigbourAt(rowIdx + 1, columnIdx, 240);
            neigbourAt(rowIdx, columnIdx - 1, 180f);
        }
        else
        {
            neigbourAt(rowIdx - 1, columnIdx - 1, 120f);
            neigbourAt(rowIdx - 1, columnIdx, 60f);
            neigbourAt(rowIdx, columnIdx + 1, 0f);
            neigbourAt(rowIdx + 1, columnIdx, 300);
            neigbourAt(rowIdx + 1, columnIdx - 1, 240f);
            neigbourAt(rowIdx, columnIdx - 1, 180f);
        }
    }

    /// <summary>
    /// A rainbow matches any type whose info sets imitatedByRainbowBubble, on either side;
    /// otherwise the types must be equal, so two rainbows match each other.
    /// </summary>
    private bool bubbleTypeMatch(GameDefs.BubbleType bubbleType1, GameDefs.BubbleType bubbleType2)
    {
        bool typesMatch = false;
        if ((bubbleType1 == GameDefs.BubbleType.BubbleTypeBaloonRainbow) && GameDefs.BubbleTypeInfos[(int)bubbleType2].imitatedByRainbowBubble ||
           (bubbleType2 == GameDefs.BubbleType.BubbleTypeBaloonRainbow && GameDefs.BubbleTypeInfos[(int)bubbleType1].imitatedByRainbowBubble))
        {
            typesMatch = true;
        }
        else
        {
            typesMatch = bubbleType1 == bubbleType2;
        }
        return typesMatch;
    }

    /// <summary>
    /// There is no upper bound on rowIdx, so rows past the last one are valid; this lets placement
    /// and closestEmptyRow target rows not yet created.
    /// </summary>
    private bool bubbleGridValidRow(int rowIdx, int columnIdx)
    {
        return rowIdx >= 0 && columnIdx >= 0 && columnIdx < bubbleGridColumnCount;
    }

    /// <summary>
    /// Full bounds check against the rows and columns that currently exist.
    /// </summary>
    private bool bubbleGridHasRow(int rowIdx, int columnIdx)
    {
        return rowIdx < bubbleGridRowCount && columnIdx < bubbleGridColumnCount && rowIdx >= 0 && columnIdx >= 0;
    }
}
