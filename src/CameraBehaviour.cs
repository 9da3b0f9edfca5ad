/*
 * Makes the camera follow a target transform with an offset, smoothed in LateUpdate, and passes
 * the camera position to the background controller every frame. It also shakes the camera whenever
 * the "Attack" event fires. The component turns itself off in the scene named "Start_Scene" and is
 * turned back on by EnableCameraBehaviour once a player exists. OutOfControl pauses following
 * without disabling the component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using DG.Tweening;

public class CameraBehaviour : MonoSingleton<CameraBehaviour>
{

    public Transform m_target;
    public Vector3 m_offset;
    public float m_positionSmoothing = 5;
    public float m_cameraSize = 5;
    public int m_carmeraShakeRate = 5;

    bool m_isFocusPlayer;
    Vector3 targetCamPos;

    string m_attackEventName = "Attack";

    void Start()
    {
        if (SceneManager.GetActiveScene().name == "Start_Scene")
        {
            // Start still runs to the end after this, so the attack listener is registered even
            // while the component is off, and shakes still work.
            DisableCameraBehaviour();
        }
        EventManager.Instance.AddEvent(m_attackEventName);
        EventManager.Instance.AddEventListener(m_attackEventName, CarmeraShake);
    }

    void LateUpdate()
    {
        if (null != m_target && m_isFocusPlayer)
        {
            targetCamPos = m_target.position + m_offset;
            // The lerp factor is smoothing times frame time. With smoothing 5 and a 0.02 s frame,
            // the camera closes 10% of the remaining gap each frame.
            transform.position = Vector3.Lerp(transform.position, targetCamPos, m_positionSmoothing * Time.deltaTime);
        }
        // This runs even when following is paused, so the background also tracks MoveCamera tweens
        // and shakes.
        BackgounrdViewController.Instance.Move_Background_Ground(this.transform.position);
    }

    public void CarmeraShake(System.Collections.Hashtable _args = null)
    {
        Vector2 Direction;
        if (_args != null && _args["Direction"] != null)
        {
            Direction = (Vector2)_args["Direction"];
        }
        else
        {
            Direction = new Vector2(0.5f, 0.5f);
        }
        // The event's Direction.x shakes world x and Direction.y shakes world z. The shake lasts
        // 0.15 s with vibrato 80 and randomness 90.
        transform.DOShakePosition(0.15f, new Vector3(Direction.x, 0, Direction.y), 80, 90);
    }

    void DisableCameraBehaviour()
    {
        this.enabled = false;
    }

    public void EnableCameraBehaviour(Transform tr)
    {
        m_target = tr;
        // The camera snaps onto the target itself, without the offset, and LateUpdate then eases
        // it out to the offset position.
        transform.position = m_target.position;
        m_isFocusPlayer = true;
        this.enabled = true;
    }


    public void OutOfControl(bool isControl)
    {
        m_isFocusPlayer = isControl;
    }

    public void MoveCamera(Vector3 _position, float _duration)
    {
        transform.DOMove(_position, _duration);
    }
}
