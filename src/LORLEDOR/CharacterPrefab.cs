/*
 * A lobby preview of one character. While focused, it eases the main camera horizontally onto
 * itself and eases the orthographic size toward m_targetSize. Once both are within 0.1 of their
 * goals, it snaps them exactly and clears the focus flag. CharacterManager calls FocuseToCharacter
 * after a touch hit, and LobbyController toggles the box collider to control when hits can happen.
 */
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class CharacterPrefab : MonoBehaviour
    {

        Camera m_camera;

        public bool m_isFocuse;
        public float m_targetSize;

        public float m_positionSmoothing = 10;

        [SerializeField]
        Transform Canvas;
        [SerializeField]
        string m_characterName;
        BoxCollider m_boxCollider;
        void Awake()
        {
            m_boxCollider = GetComponent<BoxCollider>();
        }

        void Start()
        {
            m_camera = Camera.main;
            // The serialized Canvas value is replaced at Start by the UIManager canvas.
            Canvas = UIManager.Instance.canvas.transform;
        }

        void LateUpdate()
        {
            if (m_isFocuse)
            {
                // The camera keeps its own height and moves only in x and z.
                Vector3 targetPos = new Vector3(transform.position.x, m_camera.transform.position.y, transform.position.z);
                m_camera.transform.position = Vector3.Lerp(m_camera.transform.position, targetPos, m_positionSmoothing * Time.deltaTime);
                m_camera.orthographicSize = Mathf.Lerp(m_camera.orthographicSize, m_targetSize, m_positionSmoothing * Time.deltaTime);

                // For example, with a target size of 3 and a current size of 3.05, the size counts
                // as reached, and the position check must also pass before the snap.
                if (Vector3.Distance(m_camera.transform.position, targetPos) < 0.1f &&
                   Mathf.Abs(m_camera.orthographicSize - m_targetSize) < 0.1f)
                {
                    m_camera.transform.position = targetPos;
                    m_camera.orthographicSize = m_targetSize;
                    m_isFocuse = false;

                }
            }
        }

        public string Name
        {
            get { return m_characterName; }
        }

        public void FocuseToCharacter()
        {
            // The introduction panel is pushed only if it is not already in the UI stack, so
            // repeated touches do not stack duplicates.
            if (!MonoSingleton<UIController>.Instance.CompareUIStack("IntroductionUI"))
            {
                MonoSingleton<UIController>.Instance.PushUIPanel("IntroductionUI",null);
            }
            m_isFocuse = true;
        }

        public void DisableCollider()
        {
            m_boxCollider.enabled = false;
        }

        public void EnableCollider()
        {
            m_boxCollider.enabled = true;
        }

       
    }

}
