/*
 * Runs the chest reward screen: Init readies the prop and shows the screen, the open button starts
 * the prop's opening animation, and the skip button hands control to the game-over panel and hides
 * the chest.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chest : MonoBehaviour
{
    public GameObject btnSkip;
    public GameObject btnOpen;
    public GameObject effectOpen;
    public GameObject chestProp;
    public Text openText;
    public Text skipText;

    /// <summary>
    /// Button labels are read from the loaded localization data, so DataCtrl must already hold it
    /// when this Start runs.
    /// </summary>
    void Start()
    {
        openText.text = DataCtrl.Instance.localizationData.open;
        skipText.text = DataCtrl.Instance.localizationData.skip;
    }

    public void Init(int chestId)
    {
        // Prevent obstruction when the prop pops out when the box is opened
        EnemysPool.Instance.hideNum();

        chestProp.GetComponent<ChestOpen>().Init(chestId);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Both buttons are hidden first, so the opening animation cannot be started a second time.
    /// </summary>
    public void BtnOpen()
    {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        effectOpen.SetActive(true);
        btnSkip.SetActive(false);
        btnOpen.SetActive(false);
        chestProp.GetComponent<Animator>().SetInteger("AnimState", 1);
    }

    public void BtnSkip()
    {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        // The panel is looked up by its scene path on every press, so renaming or moving it in the
        // hierarchy breaks skipping.
        GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().ShowGameOver();
        gameObject.SetActive(false);
    }
}
