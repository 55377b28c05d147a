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
        // lastSignInTime holds the day signed as "yyyy-MM-dd", "-" before the first sign-in.
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        if (DataCtrl.Instance.lastSignInTime == today)
        {
            signText.text = DataCtrl.Instance.localizationData.signedIn;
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

        DataCtrl.Instance.dailyReward += 1;
        DataCtrl.Instance.WriteUserLocalIntData(DataObject.DAILYREWARD, DataCtrl.Instance.dailyReward);
        DataCtrl.Instance.lastSignInTime = today;
        DataCtrl.Instance.WriteUserLocalStringData(DataObject.LASTSIGNINTIME, DataCtrl.Instance.lastSignInTime);

        for (int i = 0; i < DataCtrl.Instance.carLists.Count; i++)
        {
            if (DataCtrl.Instance.carLists[i].type == 1 && DataCtrl.Instance.GetCarState(i) == DataCtrl.CARSTATE.LOCK && DataCtrl.Instance.carLists[i].parm1 <= DataCtrl.Instance.dailyReward)
            {
                drop.dropType = DropType.CAR;
                drop.id = i;
                drop.num = 1;
                drops.Add(drop);
            }
        }
        for (int i = 0; i < DataCtrl.Instance.sceneLists.Count; i++)
        {
            if (DataCtrl.Instance.sceneLists[i].type == 1 && DataCtrl.Instance.GetSceneState(i) == 0 && DataCtrl.Instance.sceneLists[i].parm1 <= DataCtrl.Instance.dailyReward)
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
        dayText.text = UtilsCtrl.Instance.GetLocalizeData(DataCtrl.Instance.localizationData.day, DataCtrl.Instance.dailyReward + 1);
        awardText.text = "X " + UtilsCtrl.Instance.FormatNum(GetAwardCoins());
        if (DataCtrl.Instance.lastSignInTime == DateTime.Now.ToString("yyyy-MM-dd"))
        {
            signText.text = DataCtrl.Instance.localizationData.signedIn;
        }
        else
        {
            signText.text = DataCtrl.Instance.localizationData.signIn;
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
