/*
 * Describes rectangular rooms and buildings on the block grid and supplies static helpers that
 * space buildings apart or pull them together. Positions are bottom-left corners with sizes, and
 * every spacing test compares the gap between two rectangles with a required distance.
 * CheckIfConflictWithOtherBuilding is the shared test: GatherBuildings calls it after each step as
 * it pulls each building toward the first one in the list.
 * MoveDirectionIfConflictWithOtherBuilding applies the same gap test to derive a whole-block push
 * away from crowding neighbours. GetSparseDirectionOfBuildings counts buildings around a point in
 * eight 45-degree sectors and returns a direction into a sparse one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    /// <summary>
    /// Model of apartment or flat or sybling room
    /// Building type constraints should not exist in Room Model,eg.Restaurant kitchen can only be pedband as a whole,
    ///    while Bus kitchen can be 1X
    /// </summary>
    public class RoomModel
    {
        /// <summary>
        /// m_minPos is the bottom-left block, and the Get methods cast to int, so any fractional
        /// part is truncated.
        /// </summary>
        public Vector2 m_minPos;//block position of bottom-lift
        public Vector2 m_size;//Width,Height

        /// <summary>
        /// Iteratable_Rect
        /// </summary>
        /// <returns></returns>
        public int GetMinX()
        {
            return (int)m_minPos.x;
        }
        /// <summary>
        /// Max values are exclusive. Min (2, 3) with size (4, 5) covers x 2 to 5 and y 3 to 7, with
        /// GetMaxX 6 and GetMaxY 8.
        /// </summary>
        public int GetMaxX()
        {
            return (int)(m_minPos.x + m_size.x);
        }
        public int GetMinY()
        {
            return (int)m_minPos.y;
        }
        public int GetMaxY()
        {
            return (int)(m_minPos.y + m_size.y);
        }

    }

    /// <summary>
    /// Model of a building
    /// </summary>
    public class BuildingModel
    {
        public int m_buildingID;
        public BuildingType m_buildingType;//building type level,eg.houseA,houseB
        public int m_buildingIndexInSibling;//building index
        /// <summary>
        /// m_minPos is the field the gathering helpers move; they compute centers from it and do
        /// not update m_centerPos.
        /// </summary>
        public Vector2 m_minPos;//position bottom-left
        public Vector2 m_centerPos;
        public Vector2 m_size;
        public string m_taskID;
        public TaskTargetType m_taskTargetType;
        public bool m_isTaskTargetBuilding;//Is building where task target exist
        public int m_targetsCount;//count of task targets in this building(cumulative incremental)
        public string m_targetName;//random name
        public LocateDirection m_faceDirection;
        /// <summary>
        /// src for building positioning
        /// </summary>
        public static HashSet<string> m_existBuildingRecordHashSet;

        public BuildingModel()
        {

        }
        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="_buildingModel"></param>
        public BuildingModel(BuildingModel _buildingModel)
        {
            // Copies only the type, sibling index, positions, size and task-target flag. The ID,
            // task ID, task target type, target count, name and facing keep their defaults in the
            // copy.
            m_buildingType = _buildingModel.m_buildingType;
            m_buildingIndexInSibling = _buildingModel.m_buildingIndexInSibling;
            m_minPos = _buildingModel.m_minPos;
            m_centerPos = _buildingModel.m_centerPos;
            m_size = _buildingModel.m_size;
            m_isTaskTargetBuilding = _buildingModel.m_isTaskTargetBuilding;
        }

        /// <summary>
        /// Used for GatherBuilding
        /// If move the building 1 block in the direction,the building will not conflict with other building
        /// </summary>
        /// <param name="_buildingModelList"></param>
        /// <param name="_selfBuildingModel"></param>
        /// <param name="_spaceBetweenBuildings"></param>
        /// <param name="_originPos">should not be returned</param>
        /// <returns></returns>
        public static Vector2 MoveDirectionIfConflictWithOtherBuilding(List<BuildingModel> _buildingModelList, BuildingModel _selfBuildingModel, int _spaceBetweenBuildings, Vector2 _originPos)
        {
            Vector2 selfCenter, otherCenter;//Center pos of self building and other building
            //Direction where this building should move to(at least 1 block)!!!
            List<Vector2> selfMoveDirectionList = new List<Vector2>();
            Vector2 tempMinDistance = new Vector2();

            // The quadrant tests below compare the centers of the two buildings (min corner plus
            // half the size).
            selfCenter = _selfBuildingModel.m_minPos + _selfBuildingModel.m_size / 2;

            // Every other building in the list is compared; _selfBuildingModel may itself be in
            // the list and is skipped by reference.
            foreach (var buildingModel in _buildingModelList)
            {
                if (_selfBuildingModel != buildingModel)
                {
                    otherCenter = buildingModel.m_minPos + buildingModel.m_size / 2;

                    // Each branch measures the empty gap on each axis from the facing edges for
                    // that relative position. A negative gap means the two ranges overlap on that
                    // axis, and it is clamped to 0.
                    if (selfCenter.x > otherCenter.x && selfCenter.y > otherCenter.y)
                    {
                        tempMinDistance.x = _selfBuildingModel.m_minPos.x - (buildingModel.m_minPos.x + buildingModel.m_size.x);
                        tempMinDistance.y = _selfBuildingModel.m_minPos.y - (buildingModel.m_minPos.y + buildingModel.m_size.y);
                        tempMinDistance.x = tempMinDistance.x > 0 ? tempMinDistance.x : 0; tempMinDistance.y = tempMinDistance.y > 0 ? tempMinDistance.y : 0;

                        // The clamped gaps form the shortest distance between the rectangles,
                        // compared squared with the spacing. A neighbour that is too close adds
                        // the vector from its center to this building's center, pushing away from
                        // it; larger center offsets weigh more in the sum.
                        if (tempMinDistance.x * tempMinDistance.x + tempMinDistance.y * tempMinDistance.y < _spaceBetweenBuildings * _spaceBetweenBuildings)
                        {
                            selfMoveDirectionList.Add(new Vector2(selfCenter.x - otherCenter.x, selfCenter.y - otherCenter.y));
                        }


                    }
                    else if (selfCenter.x <= otherCenter.x && selfCenter.y > otherCenter.y)
                    {
                        tempMinDistance.x = buildingModel.m_minPos.x - (_selfBuildingModel.m_minPos.x + _selfBuildingModel.m_size.x);
                        tempMinDistance.y = _selfBuildingModel.m_minPos.y - (buildingModel.m_minPos.y + buildingModel.m_size.y);
                        tempMinDistance.x = tempMinDistance.x > 0 ? tempMinDistance.x : 0; tempMinDistance.y = tempMinDistance.y > 0 ? tempMinDistance.y : 0;

                        if (tempMinDistance.x * tempMinDistance.x + tempMinDistance.y * tempMinDistance.y < _spaceBetweenBuildings * _spaceBetweenBuildings)
                        {
                            selfMoveDirectionList.Add(new Vector2(selfCenter.x - otherCenter.x, selfCenter.y - otherCenter.y));
                        }
                    }
                    else if (selfCenter.x <= otherCenter.x && selfCenter.y <= otherCenter.y)
                    {
                        tempMinDistance.x = buildingModel.m_minPos.x - (_selfBuildingModel.m_minPos.x + _selfBuildingModel.m_size.x);
                        tempMinDistance.y = buildingModel.m_minPos.y - (_selfBuildingModel.m_minPos.y + _selfBuildingModel.m_size.y);
                        tempMinDistance.x = tempMinDistance.x > 0 ? tempMinDistance.x : 0; tempMinDistance.y = tempMinDistance.y > 0 ? tempMinDistance.y : 0;

                        if (tempMinDistance.x * tempMinDistance.x + tempMinDistance.y * tempMinDistance.y < _spaceBetweenBuildings * _spaceBetweenBuildings)
                        {
                            selfMoveDirectionList.Add(new Vector2(selfCenter.x - otherCenter.x, selfCenter.y - otherCenter.y));
                        }
                    }
                    else
                    {
                        tempMinDistance.x = _selfBuildingModel.m_minPos.x - (buildingModel.m_minPos.x + buildingModel.m_size.x);
                        tempMinDistance.y = buildingModel.m_minPos.y - (_selfBuildingModel.m_minPos.y + _selfBuildingModel.m_size.y);
                        tempMinDistance.x = tempMinDistance.x > 0 ? tempMinDistance.x : 0; tempMinDistance.y = tempMinDistance.y > 0 ? tempMinDistance.y : 0;
                        if (tempMinDistance.x * tempMinDistance.x + tempMinDistance.y * tempMinDistance.y < _spaceBetweenBuildings * _spaceBetweenBuildings)
                        {
                            selfMoveDirectionList.Add(new Vector2(selfCenter.x - otherCenter.x, selfCenter.y - otherCenter.y));
                        }
                    }
                }
            }

            Vector2 vectorSum = Vector2.zero;//unstandard vector of all conflict buildings
            if (selfMoveDirectionList.Count > 0)
            {
                foreach (var item in selfMoveDirectionList)
                {
                    vectorSum += item;
                }

                // Opposite pushes can cancel exactly. A random vector then picks a direction so
                // that the building still moves.
                if (vectorSum == Vector2.zero)
                {
                    Debug.Log("@@@@@@@@");
                    vectorSum.x = UnityEngine.Random.Range(-1f, 1.1f);
                    vectorSum.y = UnityEngine.Random.Range(-1f, 1.1f);
                }

                // _originPos - selfCenter points from the building toward _originPos. A push
                // within 45 degrees of that direction is reversed, so the move does not head back
                // toward the origin position.
                if (Vector2.Angle(vectorSum, _originPos - selfCenter) < 45)
                {
                    vectorSum = -vectorSum;
                }
                vectorSum = vectorSum.normalized;


                float gradient = 0;//for correction
                // The unit vector is turned into block steps that follow its ratio. The minor axis
                // becomes ±1 and the major axis the rounded ratio, or the step is an axis-aligned
                // ±1 when the minor component is under 0.3. Example: (0.8, 0.6) gives x =
                // round(1.33) = 1 and y = 1.
                if (Mathf.Abs(vectorSum.x) > Mathf.Abs(vectorSum.y))
                {
                    if (Mathf.Abs(vectorSum.y) < 0.3)//too small
                    {
                        vectorSum.x = vectorSum.x > 0 ? 1 : -1;//ensure move
                        vectorSum.y = 0;
                    }
                    else
                    {
                        vectorSum.x = Mathf.RoundToInt(vectorSum.x / Mathf.Abs(vectorSum.y));
                        vectorSum.y /= Mathf.Abs(vectorSum.y);
                        gradient = Mathf.Abs(vectorSum.x / vectorSum.y);
                    }
                }
                else
                {
                    if (Mathf.Abs(vectorSum.x) < 0.3)//too small
                    {
                        vectorSum.x = 0;
                        vectorSum.y = vectorSum.y > 0 ? 1 : -1;//ensure move
                    }
                    else
                    {
                        vectorSum.y = Mathf.RoundToInt(vectorSum.y / Mathf.Abs(vectorSum.x));
                        vectorSum.x /= Mathf.Abs(vectorSum.x);
                        gradient = Mathf.Abs(vectorSum.x / vectorSum.y);
                    }
                }
                //add a little bit more to ensure more space between them
                if (Mathf.Abs(vectorSum.x) < 0.3f)
                {
                    vectorSum.y += vectorSum.y > 0 ? 1 : -1;
                }
                else if (Mathf.Abs(vectorSum.y) < 0.3f)
                {
                    vectorSum.x += vectorSum.x > 0 ? 1 : -1;
                }
                else
                {
                    vectorSum.x += vectorSum.x > 0 ? 1 : -1;
                    vectorSum.y += vectorSum.y > 0 ? 1 : -1;
                }
            }
            // After the rounding steps every component is a whole number of blocks, and the vector
            // is zero only when no neighbour was too close.
            return vectorSum;
        }
        /// <summary>
        /// Used by 'GatherBuilding',spaceBetweenBuildings,ensure >= 1
        /// </summary>
        /// <param name="_buildingModelList"></param>
        /// <param name="_selfBuildingModel"></param>
        /// <param name="_spaceBetweenBuildings"></param>
        /// <returns></returns>
        public static bool CheckIfConflictWithOtherBuilding(List<BuildingModel> _buildingModelList, BuildingModel _selfBuildingModel, int _spaceBetweenBuildings)
        {
            // Returns true for the first other building whose gap is shorter than
            // _spaceBetweenBuildings. A spacing of 0 never reports a conflict, even for
            // overlapping buildings, because no squared distance is below 0.
            Vector2 selfCenter, otherCenter;//Center pos of self building and other building
            Vector2 tempMinDistance = new Vector2();

            selfCenter = _selfBuildingModel.m_minPos + _selfBuildingModel.m_size / 2;

            foreach (var buildingModel in _buildingModelList)
            {
                if (_selfBuildingModel != buildingModel)
                {
                    otherCenter = buildingModel.m_minPos + buildingModel.m_size / 2;

                    if (selfCenter.x > otherCenter.x && selfCenter.y > otherCenter.y)
                    {
                        tempMinDistance.x = _selfBuildingModel.m_minPos.x - (buildingModel.m_minPos.x + buildingModel.m_size.x);
                        tempMinDistance.y = _selfBuildingModel.m_minPos.y - (buildingModel.m_minPos.y + buildingModel.m_size.y);
                    }
                    else if (selfCenter.x <= otherCenter.x && selfCenter.y > otherCenter.y)
                    {
                        tempMinDistance.x = buildingModel.m_minPos.x - (_selfBuildingModel.m_minPos.x + _selfBuildingModel.m_size.x);
                        tempMinDistance.y = _selfBuildingModel.m_minPos.y - (buildingModel.m_minPos.y + buildingModel.m_size.y);

                    }
                    else if (selfCenter.x <= otherCenter.x && selfCenter.y <= otherCenter.y)
                    {
                        tempMinDistance.x = buildingModel.m_minPos.x - (_selfBuildingModel.m_minPos.x + _selfBuildingModel.m_size.x);
                        tempMinDistance.y = buildingModel.m_minPos.y - (_selfBuildingModel.m_minPos.y + _selfBuildingModel.m_size.y);

                    }
                    else
                    {
                        tempMinDistance.x = _selfBuildingModel.m_minPos.x - (buildingModel.m_minPos.x + buildingModel.m_size.x);
                        tempMinDistance.y = buildingModel.m_minPos.y - (_selfBuildingModel.m_minPos.y + _selfBuildingModel.m_size.y);
                    }
                    // Clamping before taking the distance makes side-by-side buildings measure
                    // only the gap on the axis where they are apart.
                    tempMinDistance.x = tempMinDistance.x > 0 ? tempMinDistance.x : 0; tempMinDistance.y = tempMinDistance.y > 0 ? tempMinDistance.y : 0;
                    // Example: self at (0, 0) size (4, 4) and other at (6, 1) size (3, 3) have
                    // centers (2, 2) and (7.5, 2.5), which selects the third branch. The gaps are
                    // x = 6 − 4 = 2 and y = 1 − 4, clamped to 0; since 4 < 9 for a spacing of 3, a
                    // conflict is reported.
                    if (tempMinDistance.x * tempMinDistance.x + tempMinDistance.y * tempMinDistance.y < _spaceBetweenBuildings * _spaceBetweenBuildings)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Mark the quadrant that contains least building in a clockwise fashion,return the direction that forward to it(8 direction)
        ///    |.|.|.
        ///    |.|.|.
        /// ---|-X-|-X--
        ///    |.|.|.
        ///    |.|.|.
        /// </summary>
        /// <param name="_buildingModelList"></param>
        /// <param name="_center"></param>
        /// <returns></returns>
        public static Vector2 GetSparseDirectionOfBuildings(List<BuildingModel> _buildingModelList, Vector2 _center)
        {
            Vector3 toClockwise;
            Vector2 direction = Vector2.zero;
            Vector2 measurePosition;
            float angle;
            int[] quadrantArray = new int[8];
            bool skipFirstModel = true;

            // The first entry in the list is skipped, so it is not counted in any sector.
            foreach (var buildingModel in _buildingModelList)
            {
                if (skipFirstModel)
                {
                    skipFirstModel = false;
                    continue;
                }
                measurePosition = new Vector2(buildingModel.m_minPos.x + buildingModel.m_size.x / 2, buildingModel.m_minPos.y + buildingModel.m_size.y / 2);

                direction = measurePosition - _center;

                // The cross product's z equals direction.y, so angles above the x axis stay
                // between 0 and 180, and the rest become 359 minus the unsigned angle. This gives
                // a counterclockwise angle from +x, and dividing by 45 picks sector 0 to 7. A
                // center directly to the right of _center has y 0 and lands in sector 7.
                toClockwise = Vector3.Cross(Vector3.right, new Vector3(direction.x, direction.y, 0));
                angle = Vector2.Angle(Vector2.right, direction);
                angle = toClockwise.z > 0 ? angle : -angle + 359;

                try
                {
                    quadrantArray[(int)angle / 45]++;
                }
                catch
                {
                    Debug.LogError("out of range " + angle);
                }

            }
            int quadrantIndex = 0;
            /**print"**/
            string str = string.Empty;
            str += quadrantArray[0] + " ";
            for (int i = 1; i < 8; i++)
            {
                str += quadrantArray[i] + " ";
            }
            /**print content**/

            int eachDirectionTotal;
            int buildingTotal = 0;
            int minTotal = 10000;
            int len = 3;
            int minIndex = 0;

            // Slides a window of len (3) consecutive sectors, wrapping from 7 back to 0, and keeps
            // the first start index with the smallest total.
            for (int i = 0; i < 8; i++)
            {
                buildingTotal += quadrantArray[i];


                eachDirectionTotal = 0;
                for (int j = 0; j < len; j++)
                {
                    eachDirectionTotal += quadrantArray[(i + j) % 8];
                }
                if (eachDirectionTotal < minTotal)
                {
                    minTotal = eachDirectionTotal;
                    minIndex = i;
                }
            }

            // With no buildings counted, every window totals 0, so a random sector 0 to 7 is
            // chosen instead of always sector 0.
            if (buildingTotal == 0)
            {
                quadrantIndex = UnityEngine.Random.Range(0, 8);
            }
            else
            {
                quadrantIndex = minIndex;
                // Inside the chosen window, the sector with the fewest buildings wins, and ties go
                // to the later sector. Example: counts 0 1 3 0 0 2 1 0 give the first minimum
                // window total of 1 at start 6; sectors 6, 7 and 0 hold 1, 0 and 0, so sector 0 is
                // chosen.
                for (int i = 1; i < len; i++)
                {
                    if (quadrantArray[quadrantIndex] >= quadrantArray[(minIndex + i) % 8])
                    {
                        quadrantIndex = (minIndex + i) % 8;
                    }
                }
            }

            // Each sector maps to a fixed integer step that lies inside it; for example, sector 0
            // (0 to 45 degrees) maps to (2, 1), at about 27 degrees. The vector is not normalized.
            switch (quadrantIndex)
            {
                case 0: direction = new Vector2(2, 1); break;
                case 1: direction = new Vector2(1, 2); break;
                case 2: direction = new Vector2(-1, 2); break;
                case 3: direction = new Vector2(-2, 1); break;

                case 4: direction = new Vector2(-2, -1); break;
                case 5: direction = new Vector2(-1, -2); break;
                case 6: direction = new Vector2(1, -2); break;
                case 7: direction = new Vector2(2, -1); break;
            }


            return direction;
        }
        /// <summary>
        /// Gather buildings together,make the zone looks like a word,instead of as dispersed as possible
        /// </summary>
        /// <param name="_buildingModelList"></param>
        public static void GatherBuildings(List<BuildingModel> _buildingModelList, int _spaceBetweenBuildings)
        {
            // Moves every building after the first, in list order, toward the first building's
            // center, x first and then y, changing m_minPos in place. Buildings that have already
            // moved count as obstacles for the later ones.
            bool skipFirstModel = true;
            Vector2 firstPos = Vector2.zero;
            Vector2 otherPos;
            // Each move is a full _spaceBetweenBuildings blocks. Example: with an anchor center x
            // of 10, a building center x of 20 and spacing 3, the center moves to 17, 14 and 11,
            // stopping at a gap of 1. With a spacing of 0 the step is 0, so nothing moves and each
            // loop ends only through its try counter.
            int step = _spaceBetweenBuildings;
            foreach (var item in _buildingModelList)
            {
                if (skipFirstModel)
                {
                    firstPos = new Vector2(item.m_minPos.x + item.m_size.x / 2, item.m_minPos.y + item.m_size.y / 2);
                    skipFirstModel = false;
                    continue;
                }
                otherPos = new Vector2(item.m_minPos.x + item.m_size.x / 2, item.m_minPos.y + item.m_size.y / 2);

                int tryTime = 100;
                // The loop ends when the centres are within the spacing on this axis, on a conflict,
                // or after about 100 moves.
                while (Mathf.Abs(firstPos.x - otherPos.x) > _spaceBetweenBuildings)
                {
                    item.m_minPos.x += otherPos.x > firstPos.x ? -step : step;
                    // A step that would break the spacing is undone and ends movement on this
                    // axis; the y pass still runs afterwards.
                    if (CheckIfConflictWithOtherBuilding(_buildingModelList, item, _spaceBetweenBuildings))
                    {
                        item.m_minPos.x -= otherPos.x > firstPos.x ? -step : step;
                        break;
                    }
                    if (tryTime-- < 1)
                    {
                        break;
                    }
                    otherPos.x = item.m_minPos.x + item.m_size.x / 2;
                }
                // The counter is reset so that the y axis gets its own budget of moves. otherPos.y
                // still holds the starting center y, because the x pass updated only otherPos.x.
                tryTime = 100;
                while (Mathf.Abs(firstPos.y - otherPos.y) > _spaceBetweenBuildings)
                {
                    item.m_minPos.y += otherPos.y > firstPos.y ? -step : step;
                    if (CheckIfConflictWithOtherBuilding(_buildingModelList, item, _spaceBetweenBuildings))
                    {
                        item.m_minPos.y -= otherPos.y > firstPos.y ? -step : step;
                        break;
                    }
                    if (tryTime-- < 1)
                    {
                        break;
                    }
                    otherPos.y = item.m_minPos.y + item.m_size.y / 2;
                }
            }
        }
    }
}
