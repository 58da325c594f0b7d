// Stand-in for the Colorful FX camera effects (Glitch, LoFiPalette): behaviours the camera
// carries and the game switches on and off; the stand-in renders nothing, so an enabled effect
// has nothing to draw.
using UnityEngine;

namespace Colorful
{
    public class Glitch : MonoBehaviour
    {
    }

    public class LoFiPalette : MonoBehaviour
    {
    }
}
