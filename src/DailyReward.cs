using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sign-in panel: once a calendar day it grants that day's SignAward and the vehicles and skins
/// that unlock by sign-in days.
/// </summary>
public class DailyReward : MonoBehaviour
{
    public Text dayText;
    public Text awardText;
    public Text signText;

    private int animState = -1;

    /// <summary>
    /// Opens and closes the panel as CarList.BtnCars does.
    /// </summary>
    public void OnBtnDailys()
    {
        if (animState == (int)ANIM_STATE.HIDE)
        {
            return;
        }
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        if (animState == -1)
        {
            animState = (int)ANIM_STATE.SHOW;
            ShowDaily();
            gameObject.SetActive(true);
        }
        else
        {
            animState = (int)ANIM_STATE.HIDE;
            gameObject.GetComponent<Animator>().SetInteger("AnimState", animState);
        }
    }

    public void OnBtnSignIn()
    {
        DataCtrl data = DataCtrl.Instance;
        // lastSignInTime holds the day signed as "yyyy-MM-dd", "-" before the first sign-in.
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        if (data.lastSignInTime == today)
        {
            signText.text = data.localizationData.signedIn;
            return;
        }
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);

        // ShowDrop grants every drop itself: the coins, the vehicles and the skins.
        List<DropData> drops = new List<DropData>();
        DropData drop;
        drop.dropType = DropType.COIN;
        drop.id = 0;
        drop.num = GetAwardCoins();
        drops.Add(drop);

        data.dailyReward += 1;
        data.WriteUserLocalIntData(DataObject.DAILYREWARD, data.dailyReward);
        data.lastSignInTime = today;
        data.WriteUserLocalStringData(DataObject.LASTSIGNINTIME, data.lastSignInTime);

        for (int i = 0; i < data.carLists.Count; i++)
        {
            if (data.carLists[i].type == 1 && data.GetCarState(i) == DataCtrl.CARSTATE.LOCK && data.carLists[i].parm1 <= data.dailyReward)
            {
                drop.dropType = DropType.CAR;
                drop.id = i;
                drop.num = 1;
                drops.Add(drop);
            }
        }
        for (int i = 0; i < data.sceneLists.Count; i++)
        {
            if (data.sceneLists[i].type == 1 && data.GetSceneState(i) == 0 && data.sceneLists[i].parm1 <= data.dailyReward)
            {
                drop.dropType = DropType.SKIN;
                drop.id = i;
                drop.num = 1;
                drops.Add(drop);
            }
        }
        UtilsCtrl.Instance.ShowDrop(drops, false);
        ShowDaily();
    }

    /// <summary>
    /// Coins of the next sign-in: the SignAward rows repeat, type 1 pays GetSignInCoins, any other
    /// type its award column.
    /// </summary>
    private int GetAwardCoins()
    {
        SignAward award = DataCtrl.Instance.signAwards[DataCtrl.Instance.dailyReward % DataCtrl.Instance.signAwards.Count];
        if (award.type == 1)
        {
            return DataCtrl.Instance.GetSignInCoins();
        }
        return award.award;
    }

    /// <summary>
    /// Shows the next sign-in's day and coins, and whether today is signed already.
    /// </summary>
    private void ShowDaily()
    {
        Localization text = DataCtrl.Instance.localizationData;
        dayText.text = UtilsCtrl.Instance.GetLocalizeData(text.day, DataCtrl.Instance.dailyReward + 1);
        awardText.text = "X " + UtilsCtrl.Instance.FormatNum(GetAwardCoins());
        if (DataCtrl.Instance.lastSignInTime == DateTime.Now.ToString("yyyy-MM-dd"))
        {
            signText.text = text.signedIn;
        }
        else
        {
            signText.text = text.signIn;
        }
    }

    /// <summary>
    /// SHOW ends the opening. Any other state finishes hiding, so the panel can be opened again.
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
