/*
 * Captures the share image. One frame after Start it renders ShareCamera into a screen-sized
 * texture, saves it as a PNG in persistentDataPath under the name UIShare reads, then sends
 * SHARE_READY. The order matters: listeners post or remove their cards on that message and need
 * the file already written.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using System.IO;
using Scripts.Core.Message;

namespace Scripts.UI
{
    public class UIShareTemplate : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            StartCoroutine(UploadPNG());
        }

        IEnumerator UploadPNG()
        {
            yield return new WaitForEndOfFrame();

            // 创建一个与屏幕大小一样的图片
            int width = Screen.width;
            int height = Screen.height;

            Camera _camera = GameObject.Find("ShareCamera").GetComponent<Camera>();
            //renderer to texture 
            RenderTexture rt = new RenderTexture(width, height, 0);

            _camera.targetTexture = rt;
            _camera.Render();
            // ReadPixels copies from the active render texture, so rt must be active before the
            // read below.
            RenderTexture.active = rt;


            // 画布
            Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
            screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenShot.Apply();

            // The camera target and the active slot are cleared before rt is destroyed, so neither
            // still points at it.
            _camera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);

            byte[] bytes = screenShot.EncodeToPNG();
            File.WriteAllBytes(Application.persistentDataPath + "/onMobileSavedScreen.png", bytes);
            Destroy(screenShot);
            GameManager.Instance.MainCamera.depth = 999999;
            DestroyImmediate(gameObject);

            MessageHandler.Instance.notify(Messages.SHARE_READY);
        }

        IEnumerator CloseUI()
        {
            yield return new WaitForSeconds(2.0f);
            MessageHandler.Instance.notify(Messages.SHARE_READY);
            DestroyImmediate(gameObject);
        }
    }
}
