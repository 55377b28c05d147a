using UnityEngine;

/// <summary>
/// The menu layer (Canvas/StartObject): it leaves when a round starts and comes back for the over
/// screen, which is its child.
/// </summary>
public class StartAminEvent : MonoBehaviour
{
    public GameObject menu;
    public GameObject upgrade;

    /// <summary>
    /// The menu leaves, then the round starts; SetLevelInfo sends a boss stage to its warning.
    /// </summary>
    public void AnimOut()
    {
        menu.SetActive(false);
        upgrade.SetActive(false);
        GameObject.Find("ScriptsMgr").GetComponent<MyGame>().setStatus(GameStatus.GAMING);
        GameObject.Find("Canvas").GetComponent<UICtrl>().SetLevelInfo();
    }

    public void GameOver()
    {
        gameObject.SetActive(true);
    }
}
