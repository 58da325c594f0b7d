/*
 * Links three difficulty toggles to three level grids. When a toggle turns on, its grid is shown
 * and its paired RectTransform is moved back to its anchor. When it turns off, the grid is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SelectLevel : MonoBehaviour
{
    public Toggle simpleLevelToggle;
    public Toggle middleLevelToggle;
    public Toggle highLevelToggle;

    public GameObject simpleLevelGrid;
    public GameObject middleLevelGrid;
    public GameObject highLevelGrid;
  
    public RectTransform _simplepos;
    public RectTransform _middlepos;
    public RectTransform _highpos;

    // Start is called before the first frame update
    void Start()
    {
        // Each toggle calls its handler with true when turned on and false when turned off, so one
        // method both shows and hides its grid.
        simpleLevelToggle.onValueChanged.AddListener(SimpleLevelOnClick);
        middleLevelToggle.onValueChanged.AddListener(MiddleLevelOnClick);
        highLevelToggle.onValueChanged.AddListener(HighLevelOnClick);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SimpleLevelOnClick(bool isSelect)
    {
        if (isSelect)
        {
            simpleLevelGrid.gameObject.SetActive(true);
            // Zeroing anchoredPosition3D each time the grid is shown drops any offset left from an
            // earlier visit, so the grid reappears at its anchored start.
            _simplepos.anchoredPosition3D=new Vector3(0,0,0);
        }
        else
        {
            simpleLevelGrid.gameObject.SetActive(false);
        }
    }

    public void MiddleLevelOnClick(bool isSelect)
    {
        if (isSelect)
        {
            middleLevelGrid.gameObject.SetActive(true);
            _middlepos.anchoredPosition3D = new Vector3(0, 0, 0);
        }
        else
        {
            middleLevelGrid.gameObject.SetActive(false);
        }
    }
    public void HighLevelOnClick(bool isSelect)
    {
        if (isSelect)
        {
            highLevelGrid.gameObject.SetActive(true);
            _highpos.anchoredPosition3D = new Vector3(0, 0, 0);
        }
        else
        {
            highLevelGrid.gameObject.SetActive(false);
        }
    }

}
