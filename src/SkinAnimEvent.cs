using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene skin list: shows the chosen skin as the background and the level's scene, and tells a
/// locked skin's condition and progress.
/// </summary>
public class SkinAnimEvent : MonoBehaviour
{
    public Image background;
    public Sprite[] skins;
    public Text unlockDesc;

    private int animState = -1;

    /// <summary>
    /// EnemyObject picks the ball look by currLevelSceneId, so the balls follow the skin.
    /// </summary>
    public void ShowSkin(int sceneId, bool isInitGame)
    {
        background.sprite = skins[sceneId];
        DataCtrl.Instance.currLevelSceneId = sceneId;
    }

    /// <summary>
    /// Toggles the list as CarList.BtnCars does: -1 means closed, so a tap opens it, and the next
    /// tap plays the hide animation.
    /// </summary>
    public void BtnSkins()
    {
        if (animState == (int)ANIM_STATE.HIDE)
        {
            return;
        }
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        unlockDesc.text = string.Empty;
        if (animState == -1)
        {
            animState = (int)ANIM_STATE.SHOW;
            gameObject.SetActive(true);
        }
        else
        {
            animState = (int)ANIM_STATE.HIDE;
            gameObject.GetComponent<Animator>().SetInteger("AnimState", animState);
        }
    }

    public void OnBtnSkin(int sceneId)
    {
        if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI() == false)
        {
            return;
        }
        // Skin 0 can always be chosen, whatever state GetSceneState reports for it.
        if (sceneId == 0 || DataCtrl.Instance.GetSceneState(sceneId) != 0)
        {
            AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
            unlockDesc.text = string.Empty;
            ShowSkin(sceneId, false);
            DataCtrl.Instance.currentScene = sceneId;
            DataCtrl.Instance.WriteUserLocalIntData(DataObject.CURRENTSCENE, sceneId);
        }
        else
        {
            string condition = string.Empty;
            if (DataCtrl.Instance.sceneLists[sceneId].type == 1)
            {
                condition = DataCtrl.Instance.localizationData.sceneSignIn;
            }
            else if (DataCtrl.Instance.sceneLists[sceneId].type == 2)
            {
                condition = DataCtrl.Instance.localizationData.sceneScore;
            }
            else if (DataCtrl.Instance.sceneLists[sceneId].type == 3)
            {
                condition = DataCtrl.Instance.localizationData.sceneBrokenBalls;
            }
            ProgressData data = DataCtrl.Instance.GetSceneUnLockProgress(sceneId);
            unlockDesc.text = UtilsCtrl.Instance.GetLocalizeData(condition, DataCtrl.Instance.sceneLists[sceneId].parm1) + "\n" + data.current + "/" + data.total;
        }
    }

    /// <summary>
    /// SHOW ends the opening. Any other state finishes hiding, so the list can be opened again.
    /// </summary>
    public void AnimFunc(int state)
    {
        if (state != (int)ANIM_STATE.SHOW)
        {
            animState = -1;
            gameObject.SetActive(false);
        }
    }
}
