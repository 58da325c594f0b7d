using UnityEngine;

namespace Scripts.Core.Resource
{
    /// <summary>
    /// How long a loaded asset is meant to stay: None for a one-off load, InGame for the length of
    /// the game. Resources.Load keeps its own cache, so both load the same way here.
    /// </summary>
    public enum ResideType
    {
        None = 0,
        InGame = 1,
    }

    /// <summary>
    /// A loaded view; each GetGameObject makes a new copy of it.
    /// </summary>
    public class ResLoadHandle
    {
        private string _path;
        private GameObject _prefab;

        public ResLoadHandle(string path, GameObject prefab)
        {
            _path = path;
            _prefab = prefab;
        }

        public GameObject GetGameObject()
        {
            if (_prefab == null)
            {
                Debug.LogError("ResLoad: no view at " + _path);
                return null;
            }
            return Object.Instantiate(_prefab) as GameObject;
        }
    }

    public static class ResLoad
    {
        public static ResLoadHandle Get(string path)
        {
            return Get(path, ResideType.None, 0);
        }

        public static ResLoadHandle Get(string path, ResideType type)
        {
            return Get(path, type, 0);
        }

        /// <summary>
        /// The priority only orders loads in an asynchronous loader; loads here are immediate.
        /// </summary>
        public static ResLoadHandle Get(string path, ResideType type, int priority)
        {
            return new ResLoadHandle(path, Resources.Load(path, typeof(GameObject)) as GameObject);
        }
    }
}
