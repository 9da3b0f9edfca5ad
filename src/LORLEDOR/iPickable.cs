/*
 * Pickable items: a picked flag, plus pick, buy and abandon-at-position calls.
 */
using UnityEngine;
namespace Multiverse.LORLEDOR{
	public interface IPickable
	{
		bool hasPicked {get; set;}
		void DoPick();
		bool DoAbandon(Vector3 _position);
		void DoBuy();
	}
}
