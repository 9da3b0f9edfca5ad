/*
 * Shows and fires a throw preview from a params array. An empty array hides both sprites. A call
 * with true at index 1 shows a range circle scaled from index 2 and places the aim point along the
 * Vector2 at index 0. A call with false hides the sprites and throws the item of the ItemButton at
 * index 3 toward the last aim point.
 */
using Multiverse.LORLEDOR.UI;
using UnityEngine;


namespace Multiverse.LORLEDOR.Player
{
    public class DrawThrowAreaEffect : MonoBehaviour
    {
        public SpriteRenderer m_throwAreaSprite;
        public SpriteRenderer m_throwPointSprite;

        Transform m_throwPoint;
        Transform m_throwArea;



        // Use this for initialization
        void Start()
        {
            // The child names "ThrowArea" and "ThrowPoint" must exist. These lookups replace any
            // sprite renderers assigned in the inspector.
            m_throwArea = transform.Find("ThrowArea");
            m_throwAreaSprite = m_throwArea.GetComponent<SpriteRenderer>();
            m_throwPoint = transform.Find("ThrowPoint");
            m_throwPointSprite = m_throwPoint.GetComponent<SpriteRenderer>();

            // Alpha 0 hides both sprites until aiming begins.
            m_throwAreaSprite.color = new Color(1, 1, 1, 0);
            m_throwPointSprite.color = new Color(1, 1, 1, 0);
        }

        public void DrawHitArea(params object[] _value)
        {
            if (_value.Length < 1)
            {
                m_throwAreaSprite.color = new Color(1, 1, 1, 0);
                m_throwPointSprite.color = new Color(1, 1, 1, 0);
                return;
            }

            Vector2 mouse = (Vector2)_value[0];
            float m_tarDemention = (float)_value[2];

            if ((bool)_value[1])
            {
                m_throwAreaSprite.color = new Color(1, 1, 1, 1);
                m_throwPointSprite.color = new Color(1, 1, 1, 1);
                // The circle scale is the distance times 3.5/2.5. A range of 2.5 gives scale 3.5,
                // and a range of 5 gives 7.
                m_throwArea.localScale = new Vector3(m_tarDemention / 2.5f * 3.5f, m_tarDemention / 2.5f * 3.5f, 1);
                m_throwArea.transform.position = transform.position;
                // Stick x maps to world x and stick y to world z, so a (1, 0) input with range 4
                // puts the point 4 units along x.
                m_throwPoint.position = transform.position + new Vector3(mouse.x, 0, mouse.y) * m_tarDemention;
            }
            else
            {
                m_throwAreaSprite.color = new Color(1, 1, 1, 0);
                m_throwPointSprite.color = new Color(1, 1, 1, 0);
                // The target is wherever the point was last drawn, so at least one aiming call
                // must come before the release call.
                Vector3 targetPos = m_throwPoint.position;
                // The throw starts 5 units above this object.
                Vector3 currentPos = transform.position + new Vector3(0, 5, 0);
                (((ItemButton)_value[3]).m_object as IThrowable).DoThrow(currentPos, targetPos);
            }
        }
    }
}
