/*
 * Picks a random look for plain grass, plain earth and the first tree sprite. GetRandomCellType
 * chooses one of three weighted tables by sprite type and returns SpriteType.ERROR for any other
 * type. GetRandomSpriteType draws once from UnityEngine.Random and walks the table's running total
 * of weights.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
    /// <summary>
    /// 随机表
    /// </summary>
    public struct RandomSpriteSet
    {
        public SpriteType spriteType;
        /// <summary>
        /// A weight as a fraction of 1; a table's weights are added up in order and are not
        /// normalized.
        /// </summary>
        public float randomValue;
        public RandomSpriteSet(SpriteType _spriteType, float _randomValue)
        {
            spriteType = _spriteType;
            randomValue = _randomValue;
        }
    }
    public class RandomSearchTable
    {
        public static SpriteType GetRandomCellType(SpriteType _cellType, int _seed)
        {
            switch (_cellType)
            {
                case SpriteType.Ground_Grass_Grass:
                    return GetRandomSpriteType(Ground_Grass_STable);
                case SpriteType.Ground_Ground_Ground_Earth:
                    return GetRandomSpriteType(Ground_Earth_STable);
                case SpriteType.Decorator7_Decorator_Tree_1:
                    return GetRandomSpriteType(Tree_STable);
                default:
                    return SpriteType.ERROR;
            }
        }
        /// <summary>
        /// Draws r in [0, 1] and returns the first entry whose running total is greater than r. For
        /// grass, r = 0.78 passes 0.77 and stops at 0.80, giving Grass_1. Any r that reaches the
        /// table's total falls through to the first entry; the grass weights add up to 0.98, so r
        /// from 0.98 to 1 gives plain grass.
        /// </summary>
        static SpriteType GetRandomSpriteType(RandomSpriteSet[] _randomSpriteTable)
        {
            float _rvalue = UnityEngine.Random.Range(0, 1.0f);
            float _dvalue = 0;
            foreach (RandomSpriteSet item in _randomSpriteTable)
            {
                _dvalue += item.randomValue;
                if (_rvalue < _dvalue)
                {
                    return item.spriteType;
                }
            }

            return _randomSpriteTable[0].spriteType;
        }

        #region 草地随机

        /// <summary>
        /// Plain grass has weight 0.77, and its nine variants share 0.21.
        /// </summary>
        static RandomSpriteSet[] Ground_Grass_STable  //cell和系数
        = new RandomSpriteSet[]{
                 new RandomSpriteSet(SpriteType.Ground_Grass_Grass,0.77f)
                ,new RandomSpriteSet(SpriteType.Ground_Grass_Grass_1,0.03f)
                ,new RandomSpriteSet(SpriteType.Ground_Grass_Grass_2,0.03f)
                ,new RandomSpriteSet(SpriteType.Ground_Grass_Grass_3,0.01f)
                ,new RandomSpriteSet(SpriteType.Ground_Grass_Grass_4,0.01f)
                ,new RandomSpriteSet(SpriteType.Ground_Grass_Grass_5,0.01f)
                ,new RandomSpriteSet(SpriteType.Ground_Grass_Grass_6,0.03f)
                ,new RandomSpriteSet(SpriteType.Ground_Grass_Grass_7,0.03f)
                ,new RandomSpriteSet(SpriteType.Ground_Grass_Grass_8,0.03f)
                ,new RandomSpriteSet(SpriteType.Ground_Grass_Grass_9,0.03f)
        };

        #endregion

        #region 泥土地随机

        /// <summary>
        /// Plain earth has weight 0.82, and its eleven variants add up to 0.18.
        /// </summary>
        static RandomSpriteSet[] Ground_Earth_STable  //cell和系数
        = new RandomSpriteSet[]{
                 new RandomSpriteSet(SpriteType.Ground_Ground_Ground_Earth,0.82f)
                ,new RandomSpriteSet(SpriteType.Ground_Ground_Ground_Earth_1,0.03f)
                ,new RandomSpriteSet(SpriteType.Ground_Ground_Ground_Earth_2,0.01f)
                ,new RandomSpriteSet(SpriteType.Ground_Ground_Ground_Earth_3,0.01f)
                ,new RandomSpriteSet(SpriteType.Ground_Ground_Ground_Earth_4,0.03f)
                ,new RandomSpriteSet(SpriteType.Ground_Ground_Ground_Earth_5,0.01f)
                ,new RandomSpriteSet(SpriteType.Ground_Ground_Ground_Earth_6,0.04f)
                ,new RandomSpriteSet(SpriteType.Ground_Ground_Ground_Earth_7,0.01f)
                ,new RandomSpriteSet(SpriteType.Ground_Ground_Ground_Earth_8,0.01f)
                ,new RandomSpriteSet(SpriteType.Ground_Ground_Ground_Earth_9,0.01f)
                ,new RandomSpriteSet(SpriteType.Ground_Ground_Ground_Earth_10,0.01f)
                ,new RandomSpriteSet(SpriteType.Ground_Ground_Ground_Earth_11,0.01f)
        };

        #endregion

        #region 树木随机

        /// <summary>
        /// The three tree sprites get 0.4, 0.3 and 0.3, and the third is from the Decorator1 group.
        /// </summary>
        static RandomSpriteSet[] Tree_STable  //cell和系数
        = new RandomSpriteSet[]{
                 new RandomSpriteSet(SpriteType.Decorator7_Decorator_Tree_1,0.4f)
                ,new RandomSpriteSet(SpriteType.Decorator7_Decorator_Tree_2,0.3f)
                ,new RandomSpriteSet(SpriteType.Decorator1_Decorator_Tree_3,0.3f)
        };

        #endregion
    }
}
