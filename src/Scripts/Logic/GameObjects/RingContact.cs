using UnityEngine;

namespace Scripts.Logic.GameObjects
{
    /// <summary>
    /// Sits on a ring's hoop trigger and frame colliders and passes the ball's contacts on to the
    /// ring above it.
    /// </summary>
    public class RingContact : MonoBehaviour
    {
        RingBase Ring()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                RingBase ring = t.GetComponent<RingBase>();
                if (ring != null)
                {
                    return ring;
                }
            }
            return null;
        }

        void OnTriggerEnter2D(Collider2D mCollider2D)
        {
            RingBase ring = Ring();
            if (mCollider2D.gameObject.tag == "Ball" && ring != null)
            {
                ring.BallEntered(mCollider2D.gameObject);
            }
        }

        void OnCollisionEnter2D(Collision2D mCollision2D)
        {
            RingBase ring = Ring();
            if (mCollision2D.gameObject.tag == "Ball" && ring != null)
            {
                ring.FrameTouched();
            }
        }
    }
}
