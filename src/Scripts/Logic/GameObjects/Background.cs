/*
 * Keeps a row of three background tiles built from the first sprite and scrolls them with the
 * level. Whenever the camera strays more than one tile width from the row's mean x, the whole row
 * jumps by two tile widths, so the backdrop never runs out. Pause freezes everything, while
 * Restart and Dead stop the scrolling but still allow the jump.
 */
using Scripts.Core.Message;
using UnityEngine;
using System.Collections.Generic;

namespace Scripts.Logic.GameObjects
{
    public class Background : MonoBehaviour
    {
        public Sprite[] _bgs;
        private List<GameObject> _bgObjs;
        private int _bgCounts = 3;

        private void Start()
        {
            _bgObjs = new List<GameObject>();
            for (int i = 0; i < _bgCounts; i++)
            {
                GameObject instance = Instantiate(Resources.Load("prefab/background")) as GameObject;
                instance.GetComponent<SpriteRenderer>().sprite = _bgs[0];
                instance.transform.SetParent(gameObject.transform);
                // Pixel width divided by 100 gives world units; with a 1024-pixel sprite, tiles i
                // = 0, 1, 2 start at x = -10.24, 0 and 10.24, each plus one ScrollSpeed.
                instance.transform.position = new Vector3(_bgs[0].rect.width*(i-1)/100 + GameManager.Instance.ScrollSpeed, 2.5f, 0);
                _bgObjs.Add(instance);
            }
        }

        void Update()
        {      
            if (GameManager.Instance.CurrentState != GameManager.GameState.Pause)
            {
                float cameraX = GameManager.Instance.GetCameraPos().x;
                float bgX = 0;
                for (int i = 0; i < _bgObjs.Count; i++)
                {
                    if (GameManager.Instance.CurrentState != GameManager.GameState.Restart && GameManager.Instance.CurrentState != GameManager.GameState.Dead)
                    {
                        _bgObjs[i].transform.position = new Vector3(_bgObjs[i].transform.position.x + GameManager.Instance.ScrollSpeed, _bgObjs[i].transform.position.y);
                    }
                    bgX = bgX + _bgObjs[i].transform.position.x;
                }
                // Dividing by _bgCounts matches the list length, since Start adds exactly that
                // many tiles.
                float average = bgX/_bgCounts;
                for (int i = 0; i < _bgObjs.Count; i++)
                {
                    // The mean is fixed before this loop, so every tile takes the same branch and
                    // the row moves as one; with three 10.24-unit tiles, each shifts by 20.48 +
                    // 0.02 = 20.5.
                    if (cameraX - average < -_bgs[0].textureRect.width/100)
                    {
                        _bgObjs[i].transform.position = new Vector3(_bgObjs[i].transform.position.x - _bgs[0].textureRect.width*(_bgCounts-1)/100 - 0.02f, _bgObjs[i].transform.position.y, _bgObjs[i].transform.position.z);
                    }
                    else if (cameraX - average > _bgs[0].textureRect.width/100)
                    {
                        _bgObjs[i].transform.position = new Vector3(_bgObjs[i].transform.position.x + _bgs[0].textureRect.width*(_bgCounts-1)/100 + 0.02f, _bgObjs[i].transform.position.y, _bgObjs[i].transform.position.z);
                    }
                }
            }

        }
    }
}
