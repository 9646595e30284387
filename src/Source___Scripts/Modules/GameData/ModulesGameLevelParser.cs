/*
 * Reads a TMX level, reports the shooting bubble count to target, then reports each non-empty tile
 * as a bubble with its row and column. Row r reads GameDefs.StageColumns tiles along a diagonal.
 * Each step adds 1 to the column index i1 and subtracts 1 from the row index i2 of the layer data.
 * Parsing stops after the first row that has no bubbles.
 */
using UnityEngine;

public class ModulesGameLevelParser {
    public ModulesGameLevelParserDelegate target;

    public static ModulesGameLevelParser levelParser()
    {
        return new ModulesGameLevelParser();
    }

    public void parseLevelFromTMXFile(string fileName)
    {
        TMXMapInfo tmxFile = new TMXMapInfo(fileName);

        // The ShootingBubblesCount property must exist and be an integer, or the lookup or
        // int.Parse throws.
        target.levelParserDidReadBubblesCount(this, int.Parse(tmxFile.properties["ShootingBubblesCount"]));
        
        int mapWidth = tmxFile.layerWidth;
        
        int base1 = 0;
        int base2 = 10;
        int i1 = base1;
        int i2 = base2;

        int row = 0;
        int col = 0;
        bool flag = false;

        bool isEmpty;

        do
        {
            isEmpty = true;
            col = 0;

            for (; col < GameDefs.StageColumns; col++)
            {
                // Tile 0 means no bubble; other values become bubble types by subtracting 1.
                uint rawType = tmxFile.data[i1 + i2 * mapWidth];
                if (rawType != 0)
                {                   
                    target.levelParserDidReadBubbleWithType(this, (GameDefs.BubbleType)(rawType - 1), row, col);
                    isEmpty = false;
                }

                i1 += 1;
                i2 -= 1;
            }

            row += 1;

            // The row start alternates: row 0 starts at (0, 10), row 1 at (1, 10), row 2 at (1,
            // 11), row 3 at (2, 11), and so on.
            if (flag)
                base2 += 1;
            else
                base1 += 1;

            flag = !flag;

            i1 = base1;
            i2 = base2;

        } while (!isEmpty);
    }
}
