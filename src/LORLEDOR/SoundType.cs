/*
 * Sound kinds from Punch at 0 to NailGun at 4; IWeapon.WeaponSoundType holds one.
 */
namespace Multiverse.LORLEDOR
{
public enum SoundType {

	Punch,
	Sword,
    Hammer ,
    Dagger,
    NailGun,
}
}
