/*
 * Stagger contract: toughness, stiffness resistance and super-armor timing plus an NpcType;
 * ReduceToughness takes both an amount and a stiffness value.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public interface IStiffness
    {
        float Toughness { get; set; }

        float StiffnessResistance { get; set; }

        float SuperArmorTime { get; set; }

        bool IsSuperArmor { get; set; }

        NpcType CurrNpcType { get; set; }

        void ReduceToughness(float _amount, float _stiffness);

        void DoSuperArmor();

        void DoStiffness(float _time);
    }
}
