/*
 * Animation states and flags, 27 members with implicit values from Idle at 0 to Steal at 26.
 */
using UnityEngine;
using CubesTeam.Boomlagoon.JSON;

namespace Multiverse.LORLEDOR
{
    public enum AnimationType
    {
        /// <summary>
        /// Values follow declaration order, so inserting a member renumbers every later one, which
        /// matters wherever these values are stored as integers.
        /// </summary>
        Idle,

        Move,

        Charge,

        Hurt,

        Dodge,

        Die,

        Dash,

        FanBrust,

        Spinning,         //"npc-EnemyBoss-Spinning",

        Attack,            //"npc-BossDolle-Attack"

        Fire,             // "npc-Fire"

        IsAttacking,       //Boss is attacking

        IsShooting,        // Boss is Shooting

        Interrupt,         //"npc-Boss-Interrupt",

        AttackDelay,        //Attack Delay

        Appear,             //"pirhana-Appear",

        VineWave,  // "MagicVine-Wave",

        VineStab,    // "MagicVine-Stab",

        ContinuesStab, // "pirhana-ContinuesStab"

        BeforeSkill,

        AfterSkill,

        Active,

        Jump,

        Dizzy,

        AttackFinish,

        Hide,

        Steal,
    }
}
