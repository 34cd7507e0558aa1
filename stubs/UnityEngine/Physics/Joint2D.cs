// Stand-in for Unity's 2D joint components (hinge, fixed, slider) and their limit/motor structs:
// they hold their settings; nothing is constrained or driven.
using System;

namespace UnityEngine
{
    public struct JointAngleLimits2D
    {
        public float min;
        public float max;
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class AnchoredJoint2D : Joint2D
    {
        // Anchor in this object's local space; connected anchor in the connected body's local
        // space (in world space when there is no connected body).
        public Vector2 anchor = Vector2.zero;
        public Vector2 connectedAnchor = Vector2.zero;

        private bool auto_configure_connected_anchor = true;

        // Turning auto-configuration on recomputes the connected anchor so it sits where this
        // joint's anchor currently is.
        public bool autoConfigureConnectedAnchor
        {
            get { return auto_configure_connected_anchor; }
            set
            {
                auto_configure_connected_anchor = value;
                if (value)
                {
                    connectedAnchor = anchorInConnectedSpace();
                }
            }
        }

        private Vector2 anchorInConnectedSpace()
        {
            Vector3 world_anchor = transform.TransformPoint(anchor);
            if (connectedBody == null)
            {
                return world_anchor;
            }
            return connectedBody.transform.InverseTransformPoint(world_anchor);
        }
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public JointAngleLimits2D limits;
        public bool useLimits = false;
    }

    public class FixedJoint2D : AnchoredJoint2D
    {
    }

    public class SliderJoint2D : AnchoredJoint2D
    {
        public JointMotor2D motor;
    }
}
