/*
 * Holds a Text reference for a code value; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UICodeCell : MonoBehaviour
    {
        public Text _code;
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
