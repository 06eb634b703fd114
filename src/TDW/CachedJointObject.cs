/*
 * Defines the wrappers for parts of a composite object: a base sub-object that records its
 * parent's id, and subclasses that hold the joint or light component found on that part.
 * CachedMotor and CachedSpring extend the hinge wrapper with setters that rewrite the hinge's
 * motor or spring settings.
 */
using UnityEngine;

namespace TDW
{
    public class CachedConfigureableJoint : CachedSubObject
    {
        public readonly ConfigurableJoint joint;

        public CachedConfigureableJoint(int parentID, GameObject go, int id, string category, ConfigurableJoint joint) : base(parentID, go, id, category)
        {
            this.joint = joint;
        }
    }

    public class CachedHinge : CachedSubObject
    {
        public readonly HingeJoint hinge;

        public CachedHinge(int parentID, GameObject go, int id, string category, HingeJoint hinge) : base(parentID, go, id, category)
        {
            this.hinge = hinge;
        }
    }

    public class CachedMotor : CachedHinge
    {
        public CachedMotor(int parentID, GameObject go, int id, string category, HingeJoint hinge) : base(parentID, go, id, category, hinge)
        {
        }

        public void SetMotor(float targetVelocity, float force)
        {
            // JointMotor is a struct, so the whole motor is replaced; freeSpin is copied from the
            // current motor so it keeps its value.
            hinge.motor = new JointMotor {targetVelocity = targetVelocity, force = force, freeSpin = hinge.motor.freeSpin};
        }
        
    }

    public class CachedSpring : CachedHinge
    {
        public CachedSpring(int parentID, GameObject go, int id, string category, HingeJoint hinge) : base(parentID, go, id, category, hinge)
        {
        }

        public void SetSpring(float targetPosition, float damper, float springForce)
        {
            // The spring is a struct copy, so the edits take effect only when it is written back
            // below.
            var s = hinge.spring;
            s.targetPosition = targetPosition;
            s.damper = damper;
            s.spring = springForce;
            hinge.spring = s;
        }
        
    }

    public class CachedLight : CachedSubObject
    {
        public readonly Light light;

        public CachedLight(int parentID, GameObject go, int id, string category, Light light) : base(parentID, go, id, category)
        {
            this.light = light;
        }
    }

    public class CachedSubObject : CachedRigidbodyObject
    {
        /// <summary>
        /// Id of the composite object that created this part.
        /// </summary>
        public int parentID;

        public CachedSubObject(int parentID, GameObject go, int id, string category) : base(go, id, category)
        {
            this.parentID = parentID;
        }
    }
}
