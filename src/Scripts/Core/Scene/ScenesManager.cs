/*
 * Keeps a stack of scenes whose top is the active one, and calls each scene's lifecycle methods as
 * scenes are changed, pushed and popped. Scene objects are created by reflection from
 * GameSceneRoot plus the scene name. Cached scenes are reused, while an uncached name gets a fresh
 * instance on every GetScene. Intialize must run before anything that touches the cache or stack,
 * since it creates both.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Scripts.Core.Scene
{
    public class ScenesManager
    {
        public enum SceneType
        {
            SceneLoading,
            SceneMain,
            SceneGame,
            SceneMission,
        }

        private static ScenesManager _instance;

        private ScenesManager()
        {
        }

        public static ScenesManager Instance
        {
            get
            {
                // The first access sets the root to "Scripts.Scenes", which the setter turns into
                // "Scripts.Scenes.".
                if (_instance == null)
                {
                    _instance = new ScenesManager();
                    _instance.GameSceneRoot = "Scripts.Scenes";
                }
                return _instance;
            }
        }

        private GameObject _uiCamera;

        private GameObject _worldCamera;
        private string _gameSceneRoot;
        private string _currentSceneName;

        /// <summary>
        /// Set it without a trailing dot. Example: "A.B" is stored and returned as "A.B.", so scene
        /// "Main" resolves to "A.B.Main".
        /// </summary>
        public string GameSceneRoot
        {
            get { return _gameSceneRoot; }
            set { _gameSceneRoot = value + "."; }
        }

        public Camera uiCamera
        {
            get { return _uiCamera.GetComponent<Camera>(); }
        }

        public Camera worldCamera
        {
            get { return _worldCamera.GetComponent<Camera>(); }
        }

        private Dictionary<string, SceneBase> _sceneCache;
        private Stack<SceneBase> _sceneStack;

        /// <summary>
        /// Calling it again replaces both collections without calling OnExit or Dispose on the
        /// scenes they held.
        /// </summary>
        public void Intialize()
        {
            _sceneCache = new Dictionary<string, SceneBase>();
            _sceneStack = new Stack<SceneBase>();
            _worldCamera = GameObject.Find("camera");
        }

        /// <summary>
        /// A duplicate name throws. Creating the scene here runs its Intialize and OnAwake at
        /// caching time.
        /// </summary>
        public void CacheScene(string name)
        {
            if (_sceneCache.ContainsKey(name))
            {
                throw new Exception("game scene:" + name + " is already exsit");
            }
            SceneBase scene = CreateScene(name);
            _sceneCache[name] = scene;
        }

        /// <summary>
        /// Only the executing assembly is searched, with case-insensitive type names. A missing
        /// type, or one that is not a SceneBase, throws. Intialize then OnAwake run before the
        /// scene is returned.
        /// </summary>
        private SceneBase CreateScene(string name)
        {
            string clsName = GameSceneRoot + name;
            Assembly assembly = Assembly.GetExecutingAssembly();
            SceneBase scene = assembly.CreateInstance(clsName, true) as SceneBase;
            if (scene == null)
            {
                throw new Exception("Unknown game Scene Type: " + clsName);
            }

            scene.Intialize();
            scene.OnAwake();
            return scene;
        }

        public void unCacheScene(string name)
        {
            _sceneCache.Remove(name);
        }

        public SceneBase CurrentScene()
        {
            return _sceneStack.Count == 0 ? null : _sceneStack.Peek();
        }

        public string CurrentSceneName
        {
            get
            {
                SceneBase scene = CurrentScene();
                return scene == null ? string.Empty : scene.Name();
            }
        }

        /// <summary>
        /// Scans the whole stack, not only the top scene.
        /// </summary>
        public bool ContainScene(string name)
        {
            foreach (SceneBase scene in _sceneStack)
            {
                if (scene.isScene(name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An uncached scene is created but not stored, so each call returns a new instance.
        /// </summary>
        public SceneBase GetScene(string name)
        {
            if (_sceneCache.ContainsKey(name))
            {
                return _sceneCache[name];
            }
            return CreateScene(name);
        }

        /// <summary>
        /// Changes the scene.
        /// </summary>
        public void ChangeScene(string name,
                                Dictionary<string, int> preloadResList = null,
                                int loadingType = 0,
                                bool isFreeRes = true)
        {

            // The next scene is resolved before the current one exits, so a creation failure
            // leaves the stack untouched. The outgoing scene has its dialogs removed and OnExit
            // called before it is replaced on top.
            SceneBase curScene = CurrentScene();
            SceneBase nextScene = GetScene(name);
            if (curScene != null)
            {
                curScene.RemoveDialogs();
                curScene.OnExit();
                _sceneStack.Pop();
            }
            _sceneStack.Push(nextScene);
            _currentSceneName = name;
            nextScene.OnEnter();
        }

        public void ChangeSceneWithEffect(string name, int effectType)
        {

        }

        /// <summary>
        /// objs[0] is the scene name, and at least two entries are required. OnEnter is called
        /// without touching the stack, and any exception from it is logged.
        /// </summary>
        public void WaitSceneResLoad(params System.Object[] objs)
        {
            if (objs.Length < 2)
            {
                return;
            }
            string name = (string)objs[0];
            SceneBase nextScene = GetScene(name);
            try
            {
                nextScene.OnEnter();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Change game scene error onEnter" + e.Message);
            }
        }

        /// <summary>
        /// The current scene is paused with OnStop instead of exited. Pushing the same instance
        /// throws. If OnEnter fails, the error is logged and the scene stays pushed.
        /// </summary>
        public void PushScene(string name)
        {
            SceneBase curScene = CurrentScene();
            SceneBase nextScene = GetScene(name);
            if (curScene != null)
            {
                if (curScene == nextScene)
                {
                    throw new Exception("push to a same game scene: " + name);
                }
                curScene.OnStop();
            }
            _sceneStack.Push(nextScene);
            _currentSceneName = name;
            try
            {
                nextScene.OnEnter();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Push game scene error." + e.Message);
            }
        }

        /// <summary>
        /// The top scene exits, and the scene below, if any, gets OnResume.
        /// </summary>
        public void PopScene()
        {
            SceneBase curScene = CurrentScene();
            if (curScene == null)
            {
                throw new Exception("pop a empty stack");
            }
            curScene.OnExit();
            _sceneStack.Pop();
            curScene = CurrentScene();
            if (curScene != null)
            {
                curScene.OnResume();
            }
        }

        public void PopToScene(string name)
        {
            PopToScene(name, true);
        }

        /// <summary>
        /// Exits and pops scenes until one matching the name is on top. That scene is resumed only
        /// if something was popped and resume is true. With no match, the whole stack is exited and
        /// emptied.
        /// </summary>
        private void PopToScene(string name, bool resume)
        {
            int count = _sceneStack.Count;
            while (_sceneStack.Count > 0)
            {
                SceneBase scene = _sceneStack.Peek();
                if (scene.isScene(name))
                {
                    if (count != _sceneStack.Count && resume)
                    {
                        scene.OnResume();
                    }
                    break;
                }
                scene.OnExit();
                _sceneStack.Pop();
            }
        }

        /// <summary>
        /// Frame number of the last run. Starting at -1 lets the first call proceed, and a second
        /// call in the same frame returns at once.
        /// </summary>
        private int _popAllSceneCount = -1;
        public void PopAllScenes()
        {
            if (_popAllSceneCount == UnityEngine.Time.frameCount)
            {
                return;
            }
            _popAllSceneCount = UnityEngine.Time.frameCount;
            while (_sceneStack != null && _sceneStack.Count > 0)
            {
                SceneBase scene = _sceneStack.Peek();
                scene.OnExit();
                _sceneStack.Pop();
            }
        }

        public void Update(float deltaTime)
        {
            SceneBase scene = CurrentScene();
            if (scene != null)
            {
                scene.Update(deltaTime);
            }
        }

        /// <summary>
        /// Only scenes on the stack get Dispose, with no OnExit calls; after that both collections
        /// are cleared.
        /// </summary>
        public void Dispose()
        {
            foreach (SceneBase scene in _sceneStack)
            {
                scene.Dispose();
            }
            _sceneCache.Clear();
            _sceneStack.Clear();
        }
    }
}
