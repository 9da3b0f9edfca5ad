/*
 * Throwables fly between two positions, keep their DOTween Tween, and finish through DoEndThrow
 * with a Hashtable argument.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    // 投掷物品实现接口
    public interface IThrowable
    {
        bool isFlying { get; set; }

        float m_throwMaxDistance { get; set; }

        Tween m_tween { get; set; }

        void DoThrow(Vector3 _startPosition, Vector3 _endPosition);
        void DoEndThrow(Hashtable args);
    }
}
