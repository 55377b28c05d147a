/*
 * Runs the settings drawer with vibrate and sound toggles. settingState decides which taps are
 * acted on: BtnSettings drives the Animator's "AnimState" integer, 1 to open and 2 to close, and
 * AnimFunc later marks the state OPENED or CLOSED. The toggles change and save their value only
 * while the drawer is OPENED, but they always refresh their icon. Because Start sets OPENING, taps
 * on the drawer button do nothing until AnimFunc or SetSettingState moves the state out of
 * OPENING.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingAnimEvent : MonoBehaviour {

    /// <summary>
    /// -1 before any request, 1 after an open request, 2 after a close request; AnimOut closes only
    /// when the last request was 1.
    /// </summary>
    private int animState;
    private SettingState settingState;

    public GameObject vibrate;
    public GameObject sound;
    public Sprite vibrateSprite;
    public Sprite vibrateOffSprite;
    public Sprite soundSprite;
    public Sprite soundOffSprite;

    void Start() {
        animState = -1;
        // OPENING blocks BtnSettings until an animation event or SetSettingState settles the
        // state.
        settingState = SettingState.OPENING;
        SetButtonImage();
    }

    public void SetSettingState(SettingState state) {
        settingState = state;
    }

    private void AnimFunc(int state) {
        // 0 marks the drawer opened and 1 closed; any other value leaves the state unchanged.
        if (state == 0) {
            settingState = SettingState.OPENED;
        } else if (state == 1) {
            settingState = SettingState.CLOSED;
        }
    }
    public void AnimOut() {
        if(animState == 1) {
            animState = 2;
            gameObject.GetComponent<Animator>().SetInteger("AnimState", animState);
        }
    }
    /// <summary>
    /// The default "all" refreshes both icons; the sound branch also starts or stops background
    /// music to match the setting.
    /// </summary>
    private void SetButtonImage(string btnName = "all") {
        if (btnName == "vibrate" || btnName == "all") {
            // A vibrate value of 1 shows the on icon; any other value shows the off icon.
            if (DataCtrl.Instance.vibrate == 1) {
                vibrate.GetComponent<Image>().sprite = vibrateSprite;
            } else {
                vibrate.GetComponent<Image>().sprite = vibrateOffSprite;
            }
        }
        if (btnName == "sound" || btnName == "all") {
            // sountOff 0 means sound is on.
            if (DataCtrl.Instance.sountOff == 0) {
                sound.GetComponent<Image>().sprite = soundSprite;
                AudioCtrl.Instance.PlayBgm(AudioType.BGMNORMAL);
            } else {
                sound.GetComponent<Image>().sprite = soundOffSprite;
                AudioCtrl.Instance.StopSfx(AudioType.BGMNORMAL);
            }
        }


    }

    public void BtnSettings() {
        if(!GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI()){
            return;
        }
        // Taps during an opening or closing animation are ignored, so a second request cannot
        // interrupt it.
        if (settingState == SettingState.OPENING || settingState == SettingState.CLOSING) {
            return;
        }
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        if (settingState == SettingState.CLOSED) {
            settingState = SettingState.OPENING;
            animState = 1;
            gameObject.GetComponent<Animator>().SetInteger("AnimState", animState);
        } else if (settingState == SettingState.OPENED) {
            settingState = SettingState.CLOSING;
            animState = 2;
            gameObject.GetComponent<Animator>().SetInteger("AnimState", animState);
        }
    }

    public void BtnVibrate() {
        if(!GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI()){
            return;
        }
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        // The value flips and is saved only while the drawer is open; the icon refresh below runs
        // either way and shows the stored value.
        if (settingState == SettingState.OPENED) {
            if (DataCtrl.Instance.vibrate == 0) {
                DataCtrl.Instance.vibrate = 1;
            } else {
                DataCtrl.Instance.vibrate = 0;
            }
            DataCtrl.Instance.WriteUserLocalIntData(DataObject.VIBRATE, DataCtrl.Instance.vibrate);
        }
        SetButtonImage("vibrate");
    }
    public void BtnSound() {
        if(!GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI()){
            return;
        }
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        // Same rule as vibrate: sountOff flips between 0 and 1 and is saved only while the drawer
        // is OPENED.
        if (settingState == SettingState.OPENED) {
            if (DataCtrl.Instance.sountOff == 0) {
                DataCtrl.Instance.sountOff = 1;
            } else {
                DataCtrl.Instance.sountOff = 0;
            }
            DataCtrl.Instance.WriteUserLocalIntData(DataObject.SOUNDOFF, DataCtrl.Instance.sountOff);
        }
        SetButtonImage("sound");
    }

}
