/*
 * Declares the enums for map editing: whether a map or a building is edited, which dynamic object
 * is spawned, and building kinds grouped by area prefix.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Map
{
	#region Enum

	public  enum EditType { Map, Building }
	public  enum DynamicObjectName
	{
		/// <summary>
		/// NULL is member zero, so it is the default value of this enum.
		/// </summary>
		NULL,
		Enemy,
	}
	public  enum BuildingType
	{
		//common
		Default,
		Common_Store,
		Common_O2HeresyPoint,
		Common_SpearManRoom,
		//村子
		Village_Residence,
		Village_Tavern,
		Village_Hospital,
		Village_PoliceStation,
		Village_Granary,
		Village_BossRoom,
		//工业区
		IndustrialArea_Residence,
		Random
	}
	#endregion
}
