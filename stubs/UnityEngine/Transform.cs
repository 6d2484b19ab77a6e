// Stand-in engine (not Unity): transforms, written from Unity's documented behaviour (local values,
// world values through the parents; left-handed, Y up, Z forward).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's local position, rotation and scale and gets world values by walking up
    /// the parents, so position, rotation and lossyScale are worked out again on every read.
    /// SetParent takes the transform out of its old parent's child list, or out of the world's root
    /// list, and puts it under the new parent, or back among the roots unless the object is an
    /// asset. It then calls World.Sync, so that the object's active state and its messages follow
    /// the new parent.
    /// </summary>
    public class Transform : Component
    {
        [SerializeField] Vector3 mLocalPosition;
        [SerializeField] Quaternion mLocalRotation = Quaternion.identity;
        [SerializeField] Vector3 mLocalScale = Vector3.one;
        Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = Quaternion.Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = Quaternion.Normalize(mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value); }
        }

        public Vector3 lossyScale
        {
            get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        public Vector3 localEulerAngles
        {
            get { return mLocalRotation.eulerAngles; }
            set { mLocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Transform parent
        {
            get { return mParent; }
        }

        public Transform root
        {
            get { return mParent == null ? this : mParent.root; }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public Transform GetChild(int inIndex)
        {
            // An index out of range throws ArgumentOutOfRangeException from the list here, where
            // Unity throws a UnityException.
            return mChildren[inIndex];
        }

        public void SetParent(Transform inParent, bool inIsWorldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            else
            {
                World.sRoots.Remove(gameObject);
            }
            mParent = inParent;
            if (mParent != null)
            {
                mParent.mChildren.Add(this);
            }
            else if (!gameObject.mIsAsset)
            {
                World.sRoots.Add(gameObject);
            }
            if (inIsWorldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 parentScale = mParent == null ? Vector3.one : mParent.lossyScale;
                mLocalScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
            World.Sync(gameObject);
        }

        /// <summary>
        /// A path of child names separated by '/'; inactive children count. A leading '/' starts at
        /// the scene's root objects.
        /// </summary>
        public Transform Find(string inPath)
        {
            string[] names = inPath.Split('/');
            Transform current = this;
            int start = 0;
            if (inPath.StartsWith("/"))
            {
                current = null;
                foreach (GameObject go in World.sRoots)
                {
                    if (!go.mIsDestroyed && go.name == names[1])
                    {
                        current = go.transform;
                        break;
                    }
                }
                start = 2;
            }
            for (int i = start; i < names.Length && current != null; ++i)
            {
                Transform next = null;
                foreach (Transform child in current.mChildren)
                {
                    if (child.name == names[i])
                    {
                        next = child;
                        break;
                    }
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string inPath)
        {
            return Find(inPath);
        }

        public Vector3 TransformPoint(Vector3 inPoint)
        {
            Vector3 p = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, inPoint);
            return mParent == null ? p : mParent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 inPoint)
        {
            if (mParent != null)
            {
                inPoint = mParent.InverseTransformPoint(inPoint);
            }
            Vector3 p = Quaternion.Inverse(mLocalRotation) * (inPoint - mLocalPosition);
            return new Vector3(p.x / mLocalScale.x, p.y / mLocalScale.y, p.z / mLocalScale.z);
        }

        public Vector3 TransformDirection(Vector3 inDirection)
        {
            return rotation * inDirection;
        }

        public void Translate(Vector3 inTranslation, Space inRelativeTo = Space.Self)
        {
            position += inRelativeTo == Space.Self ? TransformDirection(inTranslation) : inTranslation;
        }

        public void Translate(float inX, float inY, float inZ, Space inRelativeTo = Space.Self)
        {
            Translate(new Vector3(inX, inY, inZ), inRelativeTo);
        }

        public void Rotate(Vector3 inEulers, Space inRelativeTo = Space.Self)
        {
            if (inRelativeTo == Space.Self)
            {
                mLocalRotation = mLocalRotation * Quaternion.Euler(inEulers);
            }
            else
            {
                rotation = Quaternion.Euler(inEulers) * rotation;
            }
        }

        public void Rotate(float inX, float inY, float inZ, Space inRelativeTo = Space.Self)
        {
            Rotate(new Vector3(inX, inY, inZ), inRelativeTo);
        }

    }

    /// <summary>The transform of UI objects; its size is kept along each axis.</summary>
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        [SerializeField] Vector2 mSize;

        /// <summary>
        /// The size is only stored here: there is no sizeDelta, rect, anchor or pivot to read it
        /// back from, whereas Unity updates sizeDelta against the current anchors.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis inAxis, float inSize)
        {
            if (inAxis == Axis.Horizontal)
            {
                mSize.x = inSize;
            }
            else
            {
                mSize.y = inSize;
            }
        }
    }
}
