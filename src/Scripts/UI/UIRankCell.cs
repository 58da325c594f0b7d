using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    /// <summary>
    /// One row in a leaderboard. _uId is compared with the player's UserId to find and rename the
    /// player's own rows.
    /// </summary>
    public class UIRankCell : MonoBehaviour
    {
        public Text _name;
        public Text _location;
        public Text _score;
        public Text _rank;
        public Image _rankTitle;
        /// <summary>
        /// This stays empty until the row is filled, so an unfilled row never matches a real uid.
        /// </summary>
        public string _uId = string.Empty;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
