/*
 * Weapon stats: a damage range from MinDamage to MaxDamage, timing values, and WeaponType,
 * SoundType and AttackEffect selections.
 */
namespace Multiverse.LORLEDOR
{
    // 武器通用功能接口
    public interface IWeapon
    {
        int MinDamage { get; set; }

        int MaxDamage { get; set; }  // 伤害

        string Name { get; set; }

        float AttackSpeed { get; set; }// 攻速

        float DelaySpeed { get; set; }// 停滞时间（控制连击速度）

        float ChargeTime { get; set; }// 蓄力时间

        WeaponType WeaponType { get; set; }

        SoundType WeaponSoundType { get; set; }// 声音配置

        AttackEffect WeaponAttackEffect { get; set; }
    }
}
