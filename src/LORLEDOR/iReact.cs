/*
 * Each reactant carries an m_reactName, and DoReact returns a LORLEDOR_Object.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
//反应的直接依靠对象配合物品反应
public interface IReact {

	string m_reactName {get; set;}

	// 执行与other反应
	LORLEDOR_Object DoReact(IReact _other);
}
}
