/*
 * Computes the UI anchored position of every node, one column at a time. x is the column times
 * nodeWidth. y is spread evenly around 0 in steps of nodeHeight, and each position gets a random
 * offset. The positions in each column are sorted from top to bottom and assigned to rows 0..n-1
 * of that column.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    [System.Serializable]
    public class MapProcessNodePosition : IMapProcess
    {
        public float nodeWidth;
        public float nodeHeight;
        public float randomMaxi;
        public float randomMini;

        public bool Process(ref NodeDataMap nodeMap)
        {
            Dictionary<int, List<Vector2>> levelNodesPositions = new Dictionary<int, List<Vector2>>();

            for (int levelIndex = 0; levelIndex < nodeMap.mapWidth; levelIndex++)
            {
                List<Vector2> levelNodesPosition = new List<Vector2>();
                int existLevelCount = nodeMap.levelNodes[levelIndex].Count(node => node.nodeType != SceneType.None);
                if (existLevelCount == 1)
                {
                    // The single node in the first or last column sits exactly on the axis, with
                    // no offset.
                    if (levelIndex == 0 || levelIndex == nodeMap.mapWidth - 1)
                    {
                        levelNodesPosition.Add(new Vector2(levelIndex * nodeWidth, 0f));
                    }
                    else
                    {
                        levelNodesPosition.Add(new Vector2(levelIndex * nodeWidth, 0f) + GetRandom());
                    }
                }
                else
                {
                    // Odd counts place one node at y=0 plus pairs at ±j*nodeHeight; even counts
                    // place pairs at ±(j+0.5)*nodeHeight.
                    bool        isJiShu        = existLevelCount % 2 != 0;
                    int        jiShuCount     = isJiShu ? existLevelCount + 1 : existLevelCount;

                    int halfCount = jiShuCount / 2;

                    // For example, 3 nodes give halfCount 2 with y values 0, +h and -h, and 4
                    // nodes give ±0.5h and ±1.5h.
                    for (int j = 0; j < halfCount; j++)
                    {
                        Vector2 up = new Vector2(levelIndex * nodeWidth, (isJiShu ? 0f : 0.5f * nodeHeight) + j * nodeHeight) + GetRandom();
                        levelNodesPosition.Add(up);

                        if (j == 0 && isJiShu) continue;

                        Vector2 down = new Vector2(levelIndex * nodeWidth, -((isJiShu ? 0f : 0.5f * nodeHeight) + j * nodeHeight)) + GetRandom();
                        levelNodesPosition.Add(down);
                    }
                }

                // Sorts in descending order of y, so row 0 gets the highest position.
                levelNodesPosition.Sort((x, y) =>
                {
                    if (x.y > y.y)
                    {
                        return -1;
                    }
                    return 1;
                });

                levelNodesPositions.Add(levelIndex, levelNodesPosition);

                for (int i = 0; i < levelNodesPosition.Count; i++)
                {
                    nodeMap.map[i, levelIndex].anchoredPosition = levelNodesPosition[i];
                }
            }

            return true;
        }

        private Vector2 GetRandom()
        {
            // The offset length is Random.Range(randomMini, randomMaxi) times a random point
            // inside the unit circle, so it never exceeds randomMaxi.
            return Random.Range(randomMini, randomMaxi) * Random.insideUnitCircle;
        }
    }
}
