/*
 * Gathers two Colorful camera effects on this object into a static list that other code uses to
 * switch them all off or enable one by index.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class CameraColorfulStyle : MonoBehaviour
{
    public static List<MonoBehaviour> ColorfulStyles;
    // Start is called before the first frame update
    void Start()
    {
        // Static calls need Start to have run first, and the Add order below puts Glitch at index
        // 0 and LoFiPalette at 1.
        ColorfulStyles = new List<MonoBehaviour>();
        ColorfulStyles.Add(transform.GetComponent<Colorful.Glitch>());
        ColorfulStyles.Add(transform.GetComponent<Colorful.LoFiPalette>());
    }

    public static void ShutDownColorful()
    {
        for (int i = 0; i < ColorfulStyles.Count; i++)
        {
            ColorfulStyles[i].enabled=false;
        }
    }

    public static void AwakeGlitch()
    {
        ColorfulStyles[0].enabled = true;
    }

    public static void AwakeLoFiPalette()
    {
        ColorfulStyles[1].enabled = true;
    }
}
