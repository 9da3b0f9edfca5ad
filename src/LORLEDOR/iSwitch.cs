using UnityEngine;

namespace Multiverse.LORLEDOR
{
public interface ISwitch
{
	/// <summary>
	/// Both properties have public setters, so the state can change without DoOpen or DoClose.
	/// </summary>
	string m_switchName {get; set;}
	bool m_currState {get; set;} // 当前开状态

	void DoOpen(); // 开
	void DoClose(); // 关
}
}
