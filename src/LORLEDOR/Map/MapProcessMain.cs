/*
 * Decides how many nodes each column holds and gives them their first types. Every column starts
 * at 1. The middle column gets the full map height, and each column moving outward from the middle
 * gets a random count between about half and just under its neighbour's count; the first and last
 * columns stay at 1. Row 0 of column 0 becomes StartLand, the last filled row of the last column
 * becomes EndLand, and every other filled cell becomes BattleLand. Cells beyond each column's
 * count are not touched.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public class MapProcessMain : IMapProcess
    {
        public bool Process(ref NodeDataMap nodeMap)
        {
            int width  = nodeMap.mapWidth;
            int height = nodeMap.mapHeight;

            // Holds the node count for each column, indexed by column.
            List<int> connectLinePoints = new List<int>();
            for (int i = 0; i < width; i++)
            {
                connectLinePoints.Add(1);
            }

            // Picks the middle column; width 7 gives ceil(4)-1 = 3, and width 6 gives ceil(3.5)-1
            // = 3.
            int middle = Mathf.CeilToInt((width + 1f) / 2f) - 1;

            connectLinePoints[middle] = height;

            if (middle == 1)
            {
                connectLinePoints[middle] = height;
            }
            else
            {
                // Walks left from the middle and stops before column 0, which keeps its single
                // node.
                for (int i = middle - 1; i > 0; i--)
                {
                    int preNumber = connectLinePoints[i + 1];
                    int min       = 0;

                    if (preNumber == 1)
                        min = 1;
                    else
                    {
                        // Sets the lower bound: 6 gives 4, 5 gives ceil(2.5) = 3, and 2 gives 2.
                        if (preNumber % 2 == 0)
                        {
                            min = preNumber / 2 + 1;
                        }
                        else
                        {
                            min = Mathf.CeilToInt(preNumber / 2f);
                        }

                        // The integer Random.Range excludes its maximum, so 6 becomes 4 or 5, and
                        // 2 stays 2 because the bounds are equal.
                        min = Random.Range(min, preNumber);
                    }

                    connectLinePoints[i] = min;
                }

                // Walks right from the middle and stops before the last column, which stays at 1.
                for (int i = middle + 1; i < width - 1; i++)
                {
                    int preNumber = connectLinePoints[i - 1];
                    int min       = 0;

                    if (preNumber == 1)
                        min = 1;
                    else
                    {
                        if (preNumber % 2 == 0)
                        {
                            min = (preNumber / 2) + 1;
                        }
                        else
                        {
                            min = Mathf.CeilToInt(preNumber / 2f);
                        }

                        min = Random.Range(min, preNumber);
                    }

                    connectLinePoints[i] = min;
                }
            }


            for (int x = 0; x < width; x++)
            {
                // Fills rows 0..len-1 of column x, so the nodes occupy the top rows of the grid,
                // indexed as map[row, column].
                int len = connectLinePoints[x];
                for (int i = 0; i < len; i++)
                {
                    if (x == 0 && i == 0)
                    {
                        nodeMap.map[i, x].nodeType = SceneType.StartLand;
                        continue;
                    }

                    // The last column holds one node, so EndLand lands at row 0 there.
                    if (x == width - 1 && i == len - 1)
                    {
                        nodeMap.map[i, x].nodeType = SceneType.EndLand;
                        continue;
                    }
                    nodeMap.map[i, x].nodeType = SceneType.BattleLand;
                }
            }

            return true;
        }
    }
}
