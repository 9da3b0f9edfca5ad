/*
 * Implementers hold an integer bullet count and fire through DoLuncher, which returns bool.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
public interface ILuncher
{
	int m_bulletAmount {get; set;} // 子弹数量

	bool DoLuncher(); // 发射
}
}
