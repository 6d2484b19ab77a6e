// Stand-in engine (not Unity): objects, game objects and components, written from Unity's documented
// behaviour. The life cycle itself runs in World.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool mIsDestroyed;
        string mName = string.Empty;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        static bool IsNull(Object inObject)
        {
            return ReferenceEquals(inObject, null) || inObject.mIsDestroyed;
        }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object inA, Object inB)
        {
            if (IsNull(inA) || IsNull(inB))
            {
                return IsNull(inA) && IsNull(inB);
            }
            return ReferenceEquals(inA, inB);
        }

        public static bool operator !=(Object inA, Object inB)
        {
            return !(inA == inB);
        }

        public static implicit operator bool(Object inObject)
        {
            return !IsNull(inObject);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object inObject)
        {
            World.QueueDestroy(inObject);
        }

        public static void DontDestroyOnLoad(Object inObject)
        {
            GameObject go = inObject as GameObject;
            if (go == null && inObject is Component)
            {
                go = ((Component)inObject).gameObject;
            }
            if (go != null)
            {
                // A child marks its root persistent here, while Unity only accepts root objects
                // and logs a warning for any other.
                go.transform.root.gameObject.mIsPersistent = true;
            }
        }

        public static T Instantiate<T>(T inOriginal) where T : Object
        {
            return (T)Instantiate((Object)inOriginal);
        }

        /// <summary>A game object is copied with its whole tree; any other object is copied on its own.</summary>
        public static Object Instantiate(Object inOriginal)
        {
            if (inOriginal is GameObject)
            {
                return World.CloneTree((GameObject)inOriginal);
            }
            // Unity clones the whole game object of a component and returns the copied component.
            // A null original throws NullReferenceException at this call, not Unity's
            // ArgumentException.
            Object clone = inOriginal.CloneObject();
            clone.name = inOriginal.name + "(Clone)";
            return clone;
        }

        internal virtual Object CloneObject()
        {
            Object clone = (Object)MemberwiseClone();
            clone.mIsDestroyed = false;
            return clone;
        }

        /// <summary>Active scene objects only, in the order they were made.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type inType)
        {
            foreach (GameObject go in World.sObjects)
            {
                if (go.mIsDestroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                Component c = go.GetComponent(inType);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true;
        internal bool mIsLive;
        internal bool mIsAsset;
        internal bool mIsPersistent;

        /// <summary>
        /// Any value is kept here, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is kept here, while Unity throws when a tag that is not defined is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string inName, params Type[] inComponents)
        {
            name = inName;
            mIsAsset = World.sIsBuildingAsset;
            bool isRect = Array.IndexOf(inComponents, typeof(RectTransform)) >= 0;
            mTransform = isRect ? new RectTransform() : new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            World.Register(this);
            foreach (Type type in inComponents)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return !mIsAsset && mActiveSelf
                    && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool inValue)
        {
            if (mActiveSelf == inValue)
            {
                return;
            }
            mActiveSelf = inValue;
            World.Sync(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type inType)
        {
            Component c = World.CreateComponent(this, inType);
            World.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type inType)
        {
            foreach (Component c in mComponents)
            {
                if (!c.mIsDestroyed && inType.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in mComponents)
            {
                if (!c.mIsDestroyed && c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        /// <summary>This object and every descendant, depth first; inactive ones only if asked.</summary>
        public T[] GetComponentsInChildren<T>(bool inIsIncludeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, inIsIncludeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject inGo, bool inIsIncludeInactive, List<T> inFound)
        {
            if (!inIsIncludeInactive && !inGo.mActiveSelf)
            {
                return;
            }
            inFound.AddRange(inGo.GetComponents<T>());
            for (int i = 0; i < inGo.mTransform.childCount; ++i)
            {
                CollectInChildren(inGo.mTransform.GetChild(i).gameObject, inIsIncludeInactive, inFound);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        internal bool mIsAwake;

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject.mTransform; }
        }

        public override string name
        {
            get { return mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return mGameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool inIsIncludeInactive = false)
        {
            return mGameObject.GetComponentsInChildren<T>(inIsIncludeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool mEnabled = true;
        internal bool mIsEnableCalled;

        /// <summary>Turning a woken behaviour on or off sends OnEnable / OnDisable.</summary>
        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                World.SyncEnabled(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return mEnabled && gameObject.mIsLive; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mIsStarted;

        public Coroutine StartCoroutine(IEnumerator inRoutine)
        {
            return World.StartCoroutine(this, inRoutine);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mRoutine;
        internal int mYieldFrame;
        internal float mResumeTime;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;

        public WaitForSeconds(float inSeconds)
        {
            mSeconds = inSeconds;
        }
    }

    public enum Space
    {
        World,
        Self
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The limits are dropped here, while Unity's RangeAttribute keeps them as min and max.
        /// </summary>
        public RangeAttribute(float inMin, float inMax)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is not kept here, while Unity's RequireComponent stores it.
        /// </summary>
        public RequireComponent(Type inType)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        /// <summary>
        /// The item name is not kept here, while Unity's ContextMenu stores it as menuItem.
        /// </summary>
        public ContextMenu(string inItemName)
        {
        }
    }
}
