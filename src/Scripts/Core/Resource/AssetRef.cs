using UnityEngine;
using UnityEngine.UI;

namespace Scripts.Core.Resource
{
    /// <summary>
    /// Sets a sprite on an image or sprite renderer from its Resources path.
    /// </summary>
    public static class AssetRef
    {
        public static void SetImage(this Image img, string path)
        {
            img.sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
        }

        public static void SetSpriteRender(this SpriteRenderer sr, string path)
        {
            sr.sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
        }
    }
}
