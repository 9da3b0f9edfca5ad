/*
 * Implementers expose an integer m_exploreRange and a DoExplore call returning bool.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
public interface IExplosive
{
	int m_exploreRange{get; set;} // 爆炸范围
    bool DoExplore();
}
}
