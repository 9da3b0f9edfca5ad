/*
 * Four directions whose declaration order Down, Up, Right, Left gives values 0 to 3.
 */
using UnityEngine;
namespace Multiverse.LORLEDOR{
	public enum AIDiraction{
		Down,
		Up,
		Right,
		Left
	}
}
