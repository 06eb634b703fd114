using UnityEngine;

namespace TDW
{
    /// <summary>
    /// Listens for one kind of collision event of the object with this id; collisionTypes is the bit mask
    /// of the collision types to report. CollisionListener adds and toggles these.
    /// </summary>
    public abstract class CollisionSubListener : MonoBehaviour
    {
        protected int id;
        protected int collisionTypes;

        public void SetID(int id)
        {
            this.id = id;
        }

        public void SetCollisionTypes(int collisionTypes)
        {
            this.collisionTypes = collisionTypes;
        }
    }

    /// <summary>
    /// Collisions as they begin.
    /// </summary>
    public class CollisionEnterListener : CollisionSubListener
    {
    }

    /// <summary>
    /// Collisions while they last.
    /// </summary>
    public class CollisionStayListener : CollisionSubListener
    {
    }

    /// <summary>
    /// Collisions as they end.
    /// </summary>
    public class CollisionExitListener : CollisionSubListener
    {
    }
}
