/*
 * Manages up to three collision sub-listeners (enter, stay and exit) on one GameObject. Init
 * creates a sub-listener only the first time its flag is true and afterward just enables or
 * disables it. Later calls therefore toggle existing listeners without changing their id or
 * collision types.
 */
using UnityEngine;

namespace TDW
{
    public class CollisionListener : MonoBehaviour
    {
        private CollisionEnterListener listenerEnter;
        private CollisionStayListener listenerStay;
        private CollisionExitListener listenerExit;

        public void Init(int id, bool enter, bool stay, bool exit, int collisionTypes)
        {
            SetSubListener(ref listenerEnter, id, enter, collisionTypes);
            SetSubListener(ref listenerStay, id, stay, collisionTypes);
            SetSubListener(ref listenerExit, id, exit, collisionTypes);
        }

        private void SetSubListener<T>(ref T listener, int id, bool listen, int collisionTypes) where T : CollisionSubListener
        {
            if (listener == null)
            {
                // A listener that is off and was never created is not added at all.
                if (!listen) return;
                listener = gameObject.AddComponent<T>();
                listener.SetID(id);
                listener.SetCollisionTypes(collisionTypes);
            }
            // Id and collision types are set only at creation; later calls change only the enabled
            // state.
            listener.enabled = listen;
        }
    }
}
