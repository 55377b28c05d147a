/*
 * Switches the game between mode 0 (endless label) and mode 1 (level label), saves the choice
 * locally, then updates the button's label and sprite before notifying the canvas UICtrl.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mode : MonoBehaviour
{
    public GameObject btnMode;
    public Text modeText;
    public Sprite[] modeSprite;

    // Start is called before the first frame update
    void Start()
    {
        ShowMode();
    }

    public void OnBtnMode()
    {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);

        // Any value other than 0 or 1 is left unchanged, yet still saved and shown.
        if (DataCtrl.Instance.currentMode == 0)
        {
            DataCtrl.Instance.currentMode = 1;
        }
        else if (DataCtrl.Instance.currentMode == 1)
        {
            DataCtrl.Instance.currentMode = 0;
        }
        DataCtrl.Instance.WriteUserLocalIntData(DataObject.CURRENTMODE, DataCtrl.Instance.currentMode);
        ShowMode();

        GameObject.Find("Canvas").GetComponent<UICtrl>().ChangeMode(false);
    }

    void ShowMode()
    {
        if (DataCtrl.Instance.currentMode == 0)
        {
            modeText.text = DataCtrl.Instance.localizationData.modeEndless;
        }
        else if (DataCtrl.Instance.currentMode == 1)
        {
            modeText.text = DataCtrl.Instance.localizationData.modeLevel;
        }
        // The mode value indexes modeSprite directly, so the array needs a sprite for each mode.
        btnMode.GetComponent<Image>().sprite = modeSprite[DataCtrl.Instance.currentMode];
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
