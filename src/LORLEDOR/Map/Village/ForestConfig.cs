/*
 * Serializable settings for one forest in village map generation. The empty constructor leaves
 * every field at its C# default. The six-argument constructor builds a Random-type forest placed
 * by count, time limit, density and percentage distances to the centre and boundary. The
 * four-argument constructor builds a Surround-type forest, ordering its angular velocity range so
 * that Min never exceeds Max. Each constructor sets only its own fields, and the Range attributes
 * limit Inspector edits only.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Map.Village
{
    /// <summary>
    /// 存放森林初始設定
    /// </summary>
    [System.Serializable]
    public class ForestConfig
    {
        /// <summary>
        /// 森林的類型
        /// </summary>
        [Tooltip("Type of Forest")]
        public ForestType ForestType;
        /// <summary>
        /// 該森林的大小
        /// </summary>
        public Vector2 ForestSize;
        /// <summary>
        /// 森林以自身為圓心，環繞的角速度，最小值
        /// </summary>
        public float MinSurroundAngularVelocity;
        /// <summary>
        /// 森林以自身為圓心，環繞的角速度，最大值
        /// </summary>
        public float MaxSurroundAngularVelocity;

        /// <summary>
        /// 樹木的生成數量圖塊數，這四個數字决定樹木生成的範圍 
        /// </summary>
        [Tooltip("Number of this Forest")]
        [Range(0, 20)]
        public int GenerateNum;

        /// <summary>
        /// 允許生成的時間規定，若超過此時間，則不生成
        /// </summary>
        [Tooltip("Limit time of Generating Forest")]
        [Range(10, 100)]
        public int GenerateTimeLimit;

        /// <summary>
        /// 控制樹木稀疏程度
        /// </summary>
        [Tooltip("Density of Tree")]
        [Range(0, 100)]
        public int TreeDensity;

        /// <summary>
        /// 該森林距離地圖中心的距離佔距離地圖中心到邊界的距離百分比
        /// </summary>
        [Tooltip("Distance to boundary")]
        [Range(0, 30)]
        public int DistanceToCenterPercentage;

        /// <summary>
        /// 保持構成地圖森林與地圖邊界的最小距離
        /// </summary>
        [Tooltip("Distance to boundary")]
        [Range(10, 40)]
        public int DistanceToBoundaryPercentage;

        /// <summary>
        /// Used when the object is filled by serialization or the Inspector; all numbers start at
        /// 0, and ForestType starts at its enum's zero value.
        /// </summary>
        public ForestConfig(){}

        /// <summary>
        /// 固定森林位置的構造 (BY PERCENTAGE)
        /// </summary>
        /// <param name="_generateNum"></param>
        /// <param name="_generateTimeLimit"></param>
        /// <param name="_forestSize"></param>
        /// <param name="_treeDensity"></param>
        /// <param name="_distanceToCenterPercentage"></param>
        /// <param name="_distanceToBoundaryPercentage"></param>
        public ForestConfig(int _generateNum, int _generateTimeLimit, Vector2 _forestSize, int _treeDensity, int _distanceToCenterPercentage, int _distanceToBoundaryPercentage)
        {
            // The angular velocities are left at 0, since only Surround forests use the other
            // constructor's values.
            this.ForestType = ForestType.Random;
            GenerateNum = _generateNum;
            GenerateTimeLimit = _generateTimeLimit;
            ForestSize = _forestSize;
            TreeDensity = _treeDensity;
            DistanceToCenterPercentage = _distanceToCenterPercentage;
            DistanceToBoundaryPercentage = _distanceToBoundaryPercentage;
        }

        /// <summary>
        /// 環繞式森林的構造
        /// </summary>
        /// <param name="_minSurroundAngularVelocity"></param>
        /// <param name="_maxSurroundAngularVelocity"></param>
        /// <param name="_forestSize"></param>
        /// <param name="_treeDensity"></param>
        public ForestConfig(float _minSurroundAngularVelocity, float _maxSurroundAngularVelocity, Vector2 _forestSize, int _treeDensity)
        {
            // 森林類型為[環繞式]
            this.ForestType = ForestType.Surround;
            // 避免傳入非小>大的引數
            MinSurroundAngularVelocity = _minSurroundAngularVelocity < _maxSurroundAngularVelocity ? _minSurroundAngularVelocity : _maxSurroundAngularVelocity;
            // Arguments (5, 2) become Min 2 and Max 5; equal arguments set both to that value.
            MaxSurroundAngularVelocity = _minSurroundAngularVelocity < _maxSurroundAngularVelocity ? _maxSurroundAngularVelocity : _minSurroundAngularVelocity;
            // GenerateNum, GenerateTimeLimit and both distance percentages stay 0, which is below
            // the Range minimum of 10 for the time limit and the boundary distance.
            ForestSize = _forestSize;
            TreeDensity = _treeDensity;
        }
    }
}
