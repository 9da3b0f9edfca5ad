/*
 * Links each column of the node grid to the next by adding entries to toConnectNodes on the left
 * node and fromConnectNodes on the right node. For each pair of columns it counts the nodes whose
 * type is not None, then picks a pattern: fan-out from a single left node, fan-in to a single
 * right node, one-to-one when the counts match, or split and merge when they differ. Existing
 * nodes are addressed by index 0..count-1, so they must sit at the front of each column list. It
 * returns false after logging an error if the first column holds more than one node.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    public class MapProcessConnectLines : IMapProcess
    {
        public bool Process(ref NodeDataMap nodeMap)
        {
            // Pairs column i with i+1, so the last column gets no outgoing links.
            for (int i = 0; i < nodeMap.mapWidth - 1; i++)
            {
                List<NodeData> leftLevelNodes  = nodeMap.levelNodes[i];
                List<NodeData> rightLevelNodes = nodeMap.levelNodes[i + 1];

                int left  = leftLevelNodes.Count(node => node.nodeType != SceneType.None);
                int right = rightLevelNodes.Count(node => node.nodeType != SceneType.None);

                // The first column may hold only one node, and that node links to every existing
                // node in column 1.
                if (i == 0)
                {
                    if (left > 1)
                    {
                        Debug.LogError("第一个节点只能为1");
                        return false;
                    }

                    foreach (NodeData rightNode in rightLevelNodes)
                    {
                        if (rightNode.nodeType != SceneType.None)
                        {
                            leftLevelNodes[0].toConnectNodes.Add(rightNode);
                            rightNode.fromConnectNodes.Add(leftLevelNodes[0]);
                        }
                    }
                }
                else if (left == 1)
                {
                    foreach (NodeData rightNode in rightLevelNodes)
                    {
                        if (rightNode.nodeType != SceneType.None)
                        {
                            leftLevelNodes[0].toConnectNodes.Add(rightNode);
                            rightNode.fromConnectNodes.Add(leftLevelNodes[0]);
                        }
                    }
                }
                else if (right == 1)
                {
                    NodeData rightNode = rightLevelNodes[0];
                    foreach (NodeData leftNode in leftLevelNodes)
                    {
                        if (leftNode.nodeType != SceneType.None)
                        {
                            leftNode.toConnectNodes.Add(rightNode);
                            rightNode.fromConnectNodes.Add(leftNode);
                        }
                    }
                }
                else if (left == right)
                {
                    for (int j = 0; j < left; j++)
                    {
                        leftLevelNodes[j].toConnectNodes.Add(rightLevelNodes[j]);
                        rightLevelNodes[j].fromConnectNodes.Add(leftLevelNodes[j]);
                    }
                }
                else if (left < right)
                {
                    // Starts with all left indices; random entries are removed until diff remain,
                    // and those are the left nodes that branch.
                    List<int> randomLine = new List<int>();
                    for (int j = 0; j < left; j++)
                    {
                        randomLine.Add(j);
                    }

                    int diff = right - left;
                    int lastCount = randomLine.Count;
                    // For example, with left 2 and right 3, the list [0,1] loses one random entry,
                    // leaving say [1]: left0 links to right0, and left1 links to right1 and
                    // right2.
                    do
                    {
                        randomLine.RemoveAt(Random.Range(0, randomLine.Count));
                        lastCount = randomLine.Count;
                    } while (diff != lastCount);

                    int rightLevelIndex = 0;
                    for (int currentLevelIndex = 0; currentLevelIndex < left; currentLevelIndex++)
                    {
                        NodeData currentNode = leftLevelNodes[currentLevelIndex];

                        currentNode.toConnectNodes.Add(rightLevelNodes[rightLevelIndex]);
                        rightLevelNodes[rightLevelIndex].fromConnectNodes.Add(currentNode);
                        rightLevelIndex++;

                        // A left index in randomLine takes a second right node and advances
                        // rightLevelIndex again.
                        if (randomLine.Any(index => index == currentLevelIndex))
                        {
                            currentNode.toConnectNodes.Add(rightLevelNodes[rightLevelIndex]);
                            rightLevelNodes[rightLevelIndex].fromConnectNodes.Add(currentNode);
                            rightLevelIndex++;
                        }
                    }
                }
                else if (left > right)
                {
                    List<int> randomLine = new List<int>();
                    for (int j = 0; j < right; j++)
                    {
                        randomLine.Add(j);
                    }

                    // For example, with left 3 and right 2, [0,1] might become [0]: right0 takes
                    // left0 and left1, and right1 takes left2.
                    int diff = left - right;
                    int lastCount = randomLine.Count;
                    do
                    {
                        randomLine.RemoveAt(Random.Range(0, randomLine.Count));
                        lastCount = randomLine.Count;
                    } while (diff != lastCount);

                    int leftLevelIndex = 0;
                    for (int nextLevelIndex = 0; nextLevelIndex < right; nextLevelIndex++)
                    {
                        leftLevelNodes[leftLevelIndex].toConnectNodes.Add(rightLevelNodes[nextLevelIndex]);
                        rightLevelNodes[nextLevelIndex].fromConnectNodes.Add(leftLevelNodes[leftLevelIndex]);
                        leftLevelIndex++;

                        if (randomLine.Any(index => index == nextLevelIndex))
                        {
                            leftLevelNodes[leftLevelIndex].toConnectNodes.Add(rightLevelNodes[nextLevelIndex]);
                            rightLevelNodes[nextLevelIndex].fromConnectNodes.Add(leftLevelNodes[leftLevelIndex]);
                            leftLevelIndex++;
                        }
                    }
                }
                else
                {
                    Debug.LogError("未定义??? " + left + " " + right);
                    return false;
                }
            }

            return true;
        }
    }
}
