/*
 * Spawns pooled HUD prefabs (floating text, dialogs and head effects) over a world object and
 * hands each to its display component. Each spawned instance is moved to the target's screen point
 * and then parented under the serialized canvas. A null target spawns nothing, and the dialog and
 * effect methods then return null. Dialogs and effects are returned to the caller so that
 * DespawnDailog can later give a dialog back to the pool.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.UI
{
    public class HUDManager : MonoSingleton<HUDManager>
    {
        [SerializeField]
        Transform m_canvasTransform;
        public void GenerateHUDText(Transform _tr,string _content, float _duration, Color _textColor)
        {
            if(_tr != null)
            {
                // The pool places the instance at the world position, and the next line replaces
                // that with the screen point. SetParent keeps that world position, so the
                // screen-space coordinates survive parenting under the canvas.
                Transform _text = Ez.Pooly.Pooly.Spawn("HUDText",_tr.position,Quaternion.identity);
                _text.transform.position = Camera.main.WorldToScreenPoint(_tr.position);
                _text.GetComponent<ShowHUD>().ShowHUDText(_content, _duration, _textColor);

                _text.transform.SetParent(m_canvasTransform);
            }
        }

        /// <summary>
        /// 用于一直显示的提示对话框
        /// </summary>
        public Transform GenerateDialog(Transform _tr, string _content, float _duration = -1)
        {
            if (_tr != null)
            {
                // Unlike the text, the dialog is parented before ShowHUDDialog runs, and it
                // receives the target transform as well as the content.
                Transform _dialog = Ez.Pooly.Pooly.Spawn("HUDDialog", _tr.position, Quaternion.identity);
                _dialog.transform.position = Camera.main.WorldToScreenPoint(_tr.position);
                _dialog.transform.SetParent(m_canvasTransform);
                _dialog.GetComponent<ShowHUD>().ShowHUDDialog(_tr, _content, _duration);
                return _dialog;
            }
            return null;
        }

        /// <summary>
        /// 隐藏对话框（仅当对话框一直显示时才需要调用此方法）
        /// </summary>
        public void DespawnDailog(Transform _dialog)
        {
            if (_dialog != null)
            {
                // Hands the instance back to the Pooly pool rather than destroying it. A null
                // argument is ignored.
                Ez.Pooly.Pooly.Despawn(_dialog);
            }
        }
        
        public Transform GenerateHUDEffect(Transform _tr, HeadEffectType _headEffectType, float _duration = -1)
        {
            if (_tr != null)
            {
                // The prefab name comes from the enum value's name, so effect type Stun would load
                // "HUDHeadEffect_Stun"; each enum member needs a pooled prefab with that name.
                Transform _effect = Ez.Pooly.Pooly.Spawn("HUDHeadEffect_" + _headEffectType.ToString(), _tr.position, Quaternion.identity);
                _effect.transform.position = Camera.main.WorldToScreenPoint(_tr.position);
                _effect.transform.SetParent(m_canvasTransform);
                _effect.GetComponent<ShowHeadEffect>().ShowHUDHeadEffect(_tr, _duration);
                return _effect;
            }
            return null;
        }
    }
}
