/*
 * Distributor contract: an m_eventType string plus register and remove calls.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
//派发者接口
public interface IDistributor 
{
	string m_eventType{get; set;}

	//注册派发者
	void RegisterDistributor();
	//移除派发者
	void RemoveDistributor();
}
}
