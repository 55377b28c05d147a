/*
 * Switches the end-of-round overlay between hidden, pause, chest offer and game over, and reports
 * the matching GameStatus to MyGame.
 */
using UnityEngine;

public class OverPanel : MonoBehaviour {
    public GameObject pauseObj;
    public GameObject overObj;
    public GameObject chestObj;

    public void Show(OverType overType) {
        // IDEL is kept only if overType matches none of the three branches.
        GameStatus gameStatus = GameStatus.IDEL;
        // NONE hides the overlay and resumes play, setting the status from MyGame's boss mode:
        // READY, BOSSGAMGING or neither.
        if (overType == OverType.NONE) {
            gameObject.SetActive(false);
            if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() == BossModeStatue.READY) {
                gameStatus = GameStatus.BOSSREADY;
            } else if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() == BossModeStatue.BOSSGAMGING) {
                gameStatus = GameStatus.BOSSING;
            } else {
                gameStatus = GameStatus.GAMING;
            }
        } else if (overType == OverType.PAUSE) {
            gameObject.SetActive(true);
            if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() == BossModeStatue.BOSSGAMGING) {
                AudioCtrl.Instance.PauseBgm(AudioType.BGMBOSS);
            } else {
                AudioCtrl.Instance.PauseBgm(AudioType.BGMNORMAL);
            }
            gameStatus = GameStatus.GAMEPAUSE;
            // Without a ready reward ad the pause becomes a game over; the return skips the final
            // setStatus, because the recursive call has already set GAMEOVER.
            if (!SdkCtrl.Instance.IsRewardAdsReady()) {
                Show(OverType.OVER);
                return;
            }
            pauseObj.SetActive(true);
            overObj.SetActive(false);
        } else if (overType == OverType.OVER) {
            AudioCtrl.Instance.StopBgm();
            gameStatus = GameStatus.GAMEOVER;
            int chest = UtilsCtrl.Instance.GetChest();
            // A chest is offered only when GetChest returns 0 or more and a reward ad is ready;
            // otherwise the game-over panel is shown directly.
            if (chest >= 0 && SdkCtrl.Instance.IsRewardAdsReady()) {
                gameObject.SetActive(true);
                pauseObj.SetActive(false);
                overObj.SetActive(false);
                chestObj.GetComponent<Chest>().Init(chest);
            } else {
                ShowGameOver();
            }
        }
        GameObject.Find("ScriptsMgr").GetComponent<MyGame>().setStatus(gameStatus);
    }

    public void ShowGameOver() {
        // Shows only the over sub-panel and notifies StartAminEvent; it does not set a GameStatus
        // itself.
        gameObject.SetActive(true);
        GameObject.Find("Canvas/StartObject").GetComponent<StartAminEvent>().GameOver();
        pauseObj.SetActive(false);
        overObj.SetActive(true);
        chestObj.SetActive(false);
    }
}
