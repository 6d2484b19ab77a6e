// Stand-in engine (not Unity): the one world and its player loop, written from Unity's documented
// order of events: Awake and OnEnable when an object is first active, every due Start before any
// Update, FixedUpdate at fixed steps, coroutines after Update, destruction and scene loads at the
// end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Holds the one world in static lists and runs it. Objects register as they are made,
    /// behaviours get messages found by reflection and cached per type, name and argument count,
    /// and Sync turns changes of activeInHierarchy into Awake, OnEnable and OnDisable. While
    /// sDeferCount is above zero, as during scene building and cloning, nothing wakes; the caller
    /// then syncs the new roots once they are whole. RunFrame advances time and runs Starts, fixed
    /// steps with physics, input, Update, coroutines and LateUpdate. EndFrame then destroys queued
    /// objects and loads a pending scene, and Reset clears everything between tests.
    /// </summary>
    internal static class World
    {
        internal static List<GameObject> sObjects = new List<GameObject>();
        internal static List<GameObject> sRoots = new List<GameObject>();
        internal static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> sCoroutines = new List<Coroutine>();
        internal static List<Object> sDestroyQueue = new List<Object>();
        internal static Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
        internal static string sPendingScene;
        internal static bool sIsBuildingAsset;
        internal static int sDeferCount;
        internal static int sFrame;

        static Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();

        internal static void Register(GameObject inGo)
        {
            if (inGo.mIsAsset)
            {
                return;
            }
            sObjects.Add(inGo);
            sRoots.Add(inGo);
            inGo.mIsLive = sDeferCount == 0;
        }

        internal static Component CreateComponent(GameObject inGo, Type inType)
        {
            Component c = (Component)Activator.CreateInstance(inType, true);
            c.mGameObject = inGo;
            inGo.mComponents.Add(c);
            if (inGo.mIsAsset)
            {
                return c;
            }
            if (c is MonoBehaviour)
            {
                sBehaviours.Add((MonoBehaviour)c);
            }
            else
            {
                Physics.Register(c);
            }
            return c;
        }

        // Messages -----------------------------------------------------------------------------

        /// <summary>Finds a message method by name at any access level, inherited ones too.</summary>
        static MethodInfo FindMethod(Type inType, string inName, int inArgCount)
        {
            string key = inType.FullName + "." + inName + "/" + inArgCount;
            MethodInfo found;
            if (sMethods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = inType; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == inName && m.GetParameters().Length == inArgCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            sMethods[key] = found;
            return found;
        }

        internal static bool HasMethod(MonoBehaviour inBehaviour, string inName)
        {
            return FindMethod(inBehaviour.GetType(), inName, 0) != null;
        }

        /// <summary>Calls the message if the behaviour has it; an exception is logged, as Unity does.</summary>
        internal static object Send(MonoBehaviour inBehaviour, string inName, params object[] inArgs)
        {
            MethodInfo m = FindMethod(inBehaviour.GetType(), inName, inArgs.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(inBehaviour, inArgs);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static void LogException(Exception inException)
        {
            Debug.LogError(inException.GetType().Name + ": " + inException.Message + "\n" + inException.StackTrace);
        }

        // Activity -----------------------------------------------------------------------------

        /// <summary>
        /// Brings the object and its children in step with activeInHierarchy: Awake and OnEnable on
        /// the way in, OnDisable (and the end of its coroutines) on the way out.
        /// </summary>
        internal static void Sync(GameObject inGo)
        {
            if (sDeferCount > 0 || inGo.mIsAsset || inGo.mIsDestroyed)
            {
                return;
            }
            bool isActive = inGo.activeInHierarchy;
            if (isActive == inGo.mIsLive)
            {
                return;
            }
            inGo.mIsLive = isActive;
            foreach (Component c in inGo.mComponents.ToArray())
            {
                if (isActive && !inGo.mIsLive)
                {
                    break;
                }
                if (isActive)
                {
                    Wake(c);
                }
                else if (c is MonoBehaviour)
                {
                    Disable((MonoBehaviour)c);
                    sCoroutines.RemoveAll(co => co.mOwner == c);
                }
            }
            foreach (Transform child in inGo.transform.mChildren.ToArray())
            {
                Sync(child.gameObject);
            }
        }

        internal static void Wake(Component inComponent)
        {
            MonoBehaviour mb = inComponent as MonoBehaviour;
            if (mb == null || !mb.gameObject.mIsLive || mb.mIsDestroyed || sDeferCount > 0)
            {
                return;
            }
            if (!mb.mIsAwake)
            {
                mb.mIsAwake = true;
                Serializer.Normalize(mb, 0);
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.mIsEnableCalled && mb.gameObject.mIsLive && !mb.mIsDestroyed)
            {
                mb.mIsEnableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour inBehaviour)
        {
            if (inBehaviour.mIsEnableCalled)
            {
                inBehaviour.mIsEnableCalled = false;
                Send(inBehaviour, "OnDisable");
            }
        }

        internal static void SyncEnabled(Behaviour inBehaviour)
        {
            MonoBehaviour mb = inBehaviour as MonoBehaviour;
            if (mb == null || !mb.mIsAwake || !mb.gameObject.mIsLive)
            {
                return;
            }
            if (mb.enabled)
            {
                Wake(mb);
            }
            else
            {
                Disable(mb);
            }
        }

        // Copies -------------------------------------------------------------------------------

        /// <summary>
        /// Copies a tree with its components' serialized fields; references inside the tree point
        /// to the copies. The copy wakes once it is whole.
        /// </summary>
        internal static GameObject CloneTree(GameObject inOriginal)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> originals = new List<Component>();
            sDeferCount++;
            GameObject copy;
            try
            {
                copy = CloneObjects(inOriginal, null, map, originals);
                copy.name = inOriginal.name + "(Clone)";
                foreach (Component c in originals)
                {
                    Serializer.Copy(c, map[c], map);
                }
            }
            finally
            {
                sDeferCount--;
            }
            Sync(copy);
            return copy;
        }

        static GameObject CloneObjects(GameObject inGo, Transform inParent, Dictionary<Object, Object> inMap,
            List<Component> inOriginals)
        {
            bool isRect = inGo.transform is RectTransform;
            GameObject copy = isRect ? new GameObject(inGo.name, typeof(RectTransform)) : new GameObject(inGo.name);
            copy.mActiveSelf = inGo.mActiveSelf;
            copy.layer = inGo.layer;
            copy.tag = inGo.tag;
            if (inParent != null)
            {
                copy.transform.SetParent(inParent, false);
            }
            inMap[inGo] = copy;
            foreach (Component c in inGo.mComponents)
            {
                if (c.mIsDestroyed)
                {
                    continue;
                }
                Component cc = c is Transform ? copy.transform : CreateComponent(copy, c.GetType());
                inMap[c] = cc;
                inOriginals.Add(c);
            }
            foreach (Transform child in inGo.transform.mChildren)
            {
                CloneObjects(child.gameObject, copy.transform, inMap, inOriginals);
            }
            return copy;
        }

        // Coroutines ---------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour inOwner, IEnumerator inRoutine)
        {
            if (!inOwner.gameObject.mIsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + inOwner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.mOwner = inOwner;
            co.mRoutine = inRoutine;
            sCoroutines.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs the routine to its next yield and records what it waits for: a frame or scaled seconds.</summary>
        static void Step(Coroutine inCo)
        {
            bool isMoved;
            try
            {
                isMoved = inCo.mRoutine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                isMoved = false;
            }
            if (!isMoved)
            {
                sCoroutines.Remove(inCo);
                return;
            }
            WaitForSeconds wait = inCo.mRoutine.Current as WaitForSeconds;
            inCo.mYieldFrame = sFrame;
            // Any yielded value other than WaitForSeconds waits just one frame here, including
            // WaitForEndOfFrame, WaitForFixedUpdate and another Coroutine. Unity would instead
            // wait for the end of the frame, the next fixed step or the end of that other
            // coroutine.
            inCo.mResumeTime = wait != null ? Time.time + wait.mSeconds : 0.0f;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (!sCoroutines.Contains(co))
                {
                    continue;
                }
                if (co.mOwner.mIsDestroyed || !co.mOwner.gameObject.mIsLive)
                {
                    sCoroutines.Remove(co);
                    continue;
                }
                if (co.mYieldFrame < sFrame && Time.time >= co.mResumeTime)
                {
                    Step(co);
                }
            }
        }

        // The frame ----------------------------------------------------------------------------

        static void RunStarts()
        {
            bool isStarted = true;
            while (isStarted)
            {
                isStarted = false;
                for (int i = 0; i < sBehaviours.Count; ++i)
                {
                    MonoBehaviour mb = sBehaviours[i];
                    if (!mb.mIsDestroyed && mb.mIsAwake && !mb.mIsStarted && mb.enabled && mb.gameObject.mIsLive)
                    {
                        mb.mIsStarted = true;
                        isStarted = true;
                        IEnumerator routine = Send(mb, "Start") as IEnumerator;
                        if (routine != null)
                        {
                            StartCoroutine(mb, routine);
                        }
                    }
                }
            }
        }

        static void RunUpdates(string inName)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (!mb.mIsDestroyed && mb.mIsStarted && mb.enabled && mb.gameObject.mIsLive && HasMethod(mb, inName))
                {
                    Send(mb, inName);
                }
            }
        }

        /// <summary>One frame of inDeltaTime seconds (unscaled).</summary>
        internal static void RunFrame(float inDeltaTime)
        {
            sFrame++;
            Time.sDeltaTime = inDeltaTime * Time.timeScale;
            Time.sTime += Time.sDeltaTime;
            RunStarts();
            // There is no cap on catching up: every whole fixedDeltaTime that fits into the
            // elapsed time runs its own fixed step and physics step, so one long Step runs many of
            // them, whereas Unity limits this catch-up by Time.maximumDeltaTime.
            while (Time.sFixedTime + Time.fixedDeltaTime <= Time.sTime)
            {
                Time.sFixedTime += Time.fixedDeltaTime;
                float frameDelta = Time.sDeltaTime;
                Time.sDeltaTime = Time.fixedDeltaTime;
                RunUpdates("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.sDeltaTime = frameDelta;
            }
            Input.Dispatch();
            RunStarts();
            RunUpdates("Update");
            RunCoroutines();
            RunUpdates("LateUpdate");
            Input.EndFrame();
            EndFrame();
        }

        // Destruction and scenes ---------------------------------------------------------------

        internal static void QueueDestroy(Object inObject)
        {
            if (!ReferenceEquals(inObject, null) && !sDestroyQueue.Contains(inObject))
            {
                sDestroyQueue.Add(inObject);
            }
        }

        static void EndFrame()
        {
            while (sDestroyQueue.Count > 0)
            {
                Object o = sDestroyQueue[0];
                sDestroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            if (sPendingScene != null)
            {
                string scene = sPendingScene;
                sPendingScene = null;
                LoadSceneNow(scene);
            }
        }

        internal static void DestroyNow(Object inObject)
        {
            if (inObject.mIsDestroyed)
            {
                return;
            }
            GameObject go = inObject as GameObject;
            if (go == null)
            {
                if (inObject is Component)
                {
                    DestroyComponent((Component)inObject);
                }
                inObject.mIsDestroyed = true;
                return;
            }
            if (go.transform.parent != null)
            {
                go.transform.parent.mChildren.Remove(go.transform);
            }
            DestroyTree(go);
        }

        static void DestroyTree(GameObject inGo)
        {
            foreach (Component c in inGo.mComponents.ToArray())
            {
                DestroyComponent(c);
            }
            inGo.mIsDestroyed = true;
            inGo.mIsLive = false;
            sRoots.Remove(inGo);
            sObjects.Remove(inGo);
            foreach (Transform child in inGo.transform.mChildren.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        static void DestroyComponent(Component inComponent)
        {
            MonoBehaviour mb = inComponent as MonoBehaviour;
            if (mb != null && !mb.mIsDestroyed)
            {
                Disable(mb);
                if (mb.mIsAwake)
                {
                    Send(mb, "OnDestroy");
                }
                sBehaviours.Remove(mb);
                sCoroutines.RemoveAll(co => co.mOwner == mb);
            }
            inComponent.mIsDestroyed = true;
        }

        /// <summary>
        /// Destroys every root not kept by DontDestroyOnLoad, builds the registered scene and wakes
        /// its objects in the order they were made.
        /// </summary>
        internal static void LoadSceneNow(string inName)
        {
            foreach (GameObject root in sRoots.ToArray())
            {
                if (!root.mIsPersistent)
                {
                    DestroyNow(root);
                }
            }
            int firstNew = sObjects.Count;
            sDeferCount++;
            try
            {
                sScenes[inName]();
            }
            finally
            {
                sDeferCount--;
            }
            foreach (GameObject go in sObjects.GetRange(firstNew, sObjects.Count - firstNew))
            {
                if (go.transform.parent == null)
                {
                    Sync(go);
                }
            }
        }

        internal static void Reset()
        {
            foreach (GameObject root in sRoots.ToArray())
            {
                DestroyNow(root);
            }
            sObjects.Clear();
            sRoots.Clear();
            sBehaviours.Clear();
            sCoroutines.Clear();
            sDestroyQueue.Clear();
            sPendingScene = null;
            sFrame = 0;
            Time.Reset();
            Input.EndFrame();
            Physics.Reset();
        }
    }
}
