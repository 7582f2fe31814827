// Stand-in for the Unity engine: the transform (position, angles, scale and the parent link).
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public class Transform : Component {
        internal Vector3 localPos;
        internal Vector3 localEuler;
        internal Vector3 scale = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Parent rotation and scale are ignored and angles below just add, whereas Unity applies
        /// the parent's rotation and scale.
        /// </summary>
        public Vector3 position {
            get { return parentTransform is null ? localPos : parentTransform.position + localPos; }
            set { localPos = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Vector3 localPosition {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 eulerAngles {
            get { return parentTransform is null ? localEuler : parentTransform.eulerAngles + localEuler; }
            set { localEuler = parentTransform is null ? value : value - parentTransform.eulerAngles; }
        }

        public Vector3 localEulerAngles {
            get { return localEuler; }
            set { localEuler = value; }
        }

        public Vector3 localScale {
            get { return scale; }
            set { scale = value; }
        }

        public Transform parent {
            get { return parentTransform; }
            set {
                Transform newParent = value == null ? null : value;
                if (ReferenceEquals(newParent, parentTransform)) return;
                for (Transform t = newParent; !(t is null); t = t.parentTransform) {
                    if (ReferenceEquals(t, this)) return;
                }
                Vector3 worldPosition = position;
                Vector3 worldAngles = eulerAngles;
                parentTransform?.children.Remove(this);
                parentTransform = newParent;
                newParent?.children.Add(this);
                position = worldPosition;
                eulerAngles = worldAngles;
                Lifecycle.RefreshTree(gameObject);
            }
        }

        /// <summary>
        /// Only the yaw turns the offset, while Unity's self-space Translate uses the full
        /// rotation.
        /// </summary>
        public void Translate(float x, float y, float z) {
            double yaw = eulerAngles.y * Math.PI / 180.0;
            float sin = (float)Math.Sin(yaw), cos = (float)Math.Cos(yaw);
            position += new Vector3(x * cos + z * sin, y, z * cos - x * sin);
        }
    }
}
