using System.Collections.Generic;
using UnityEngine;

namespace Scripts.Core.Scene
{
    /// <summary>
    /// Base of the game scenes that ScenesManager creates by name. A scene keeps the dialogs it
    /// opened under the UI root so that leaving it closes them.
    /// </summary>
    public abstract class SceneBase
    {
        private List<KeyValuePair<string, GameObject>> _dialogs = new List<KeyValuePair<string, GameObject>>();

        public virtual string Name()
        {
            return GetType().Name;
        }

        public virtual bool isScene(string name)
        {
            return Name() == name;
        }

        public virtual void Intialize()
        {
        }

        public virtual void OnAwake()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnResourceLoad(Dictionary<string, int> resList)
        {
        }

        public virtual void Update(float deltaTime)
        {
        }

        public virtual void Dispose()
        {
            RemoveDialogs();
        }

        /// <summary>
        /// Names may repeat; every dialog added is kept until RemoveDialogs.
        /// </summary>
        public void AddDialog(GameObject go, string name)
        {
            go.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
            _dialogs.Add(new KeyValuePair<string, GameObject>(name, go));
        }

        /// <summary>
        /// Destroys the recorded dialogs that were not already closed by themselves.
        /// </summary>
        public void RemoveDialogs()
        {
            for (int i = 0; i < _dialogs.Count; i++)
            {
                GameObject go = _dialogs[i].Value;
                if (go != null)
                {
                    DestroyImmediate(go);
                }
            }
            _dialogs.Clear();
        }

        protected static void DestroyImmediate(Object o)
        {
            Object.DestroyImmediate(o);
        }
    }
}
