/*
 * Drives a car-selection panel. BtnCars opens and closes it. OnBtnCar either selects an unlocked
 * car or shows what is needed to unlock a locked one. showCarModel activates the matching model
 * and fills the survivability and coin-ability bars. The panel's animation calls back into
 * AnimFunc, which either reveals the selection marker or deactivates the panel and resets
 * animState so the next BtnCars opens it again. Buy starts a purchase whose callback shows the car
 * as a drop and refreshes the lock overlays.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class CarList : MonoBehaviour
{
    public GameObject[] cars;
    public GameObject[] carsModel;
    public GameObject selected;
    public Text unlockDesc;
    public Text shapeText;
    public Text goldText;
    public Image shapeProgress;
    public Image goldProgress;

    public Text tips;

    /// <summary>
    /// Index shared by cars, carsModel and DataCtrl carLists. It marks the chosen car and only
    /// changes when an unlocked car (or car 0) is picked.
    /// </summary>
    private int currCar = 0;
    /// <summary>
    /// -1 means the panel is closed and idle, SHOW means it is open, and HIDE means the closing
    /// animation is still running.
    /// </summary>
    private int animState = -1;

    void Start()
    {
        tips.text = DataCtrl.Instance.localizationData.tapContinue;
        selected.SetActive(false);
        // currCar is still 0 here, so the marker starts on the first button. Update moves it to
        // the saved car on the next frame.
        selected.transform.position = cars[currCar].transform.position;

        currCar = DataCtrl.Instance.selectedTank;
        showCarModel(currCar);
    }

    public void BtnCars()
    {
        // Taps are ignored while the hide animation plays, so the panel cannot be reopened before
        // AnimFunc resets the state to -1.
        if (animState == (int)ANIM_STATE.HIDE)
        {
            return;
        }
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        unlockDesc.text = string.Empty;
        if (animState == -1)
        {
            animState = (int)ANIM_STATE.SHOW;
            // Lock overlays are refreshed before the panel becomes active, so it never shows stale
            // progress.
            showCarState();
            gameObject.SetActive(true);
        }
        else
        {
            animState = (int)ANIM_STATE.HIDE;
            // The panel stays active until the animation calls AnimFunc with a non-SHOW state.
            gameObject.GetComponent<Animator>().SetInteger("AnimState", animState);
        }
    }

    public void OnBtnCar(int carNum)
    {
        if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI() == false)
        {
            return;
        }
        // -1 drops any preview of a locked car and shows the chosen car again.
        if (carNum == -1)
        {
            unlockDesc.text = string.Empty;
            showCarModel(currCar);
        }
        else
        {
            // Car 0 is always selectable, whatever state GetCarState reports for it.
            if (DataCtrl.Instance.GetCarState(carNum) != DataCtrl.CARSTATE.LOCK || carNum == 0)
            {
                AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
                currCar = carNum;
                DataCtrl.Instance.selectedTank = carNum;
                // The choice is saved and the Character's Emitter refreshes its displayed tank.
                DataCtrl.Instance.WriteUserLocalIntData(DataObject.SELECTEDTANK, DataCtrl.Instance.selectedTank);
                GameObject.Find("Character").GetComponent<Emitter>().ShowSelectedTank();
                unlockDesc.text = string.Empty;
                showCarModel(currCar);
            }
            else if(DataCtrl.Instance.GetCarState(carNum) == DataCtrl.CARSTATE.LOCK)
            {
                string condition = string.Empty;
                // The car's type picks a localized template that parm1 then fills. Any type other
                // than 1–4 leaves the template empty.
                if (DataCtrl.Instance.carLists[carNum].type == 1)
                {
                    condition = DataCtrl.Instance.localizationData.signInDay;
                }else if (DataCtrl.Instance.carLists[carNum].type == 2)
                {
                    condition = DataCtrl.Instance.localizationData.continuousLoginDay;
                }else if (DataCtrl.Instance.carLists[carNum].type == 3)
                {
                    condition = DataCtrl.Instance.localizationData.reviveTimes;
                }else if(DataCtrl.Instance.carLists[carNum].type == 4)
                {
                    condition = DataCtrl.Instance.localizationData.doubleCoinsTimes;
                }
                // Cars 10, 11 and 12 show fixed descriptions instead of a type-based template.
                if (carNum == 10)
                {
                    unlockDesc.text = DataCtrl.Instance.localizationData.carDesc10;
                }
                else if (carNum == 11)
                {
                    unlockDesc.text = DataCtrl.Instance.localizationData.carDesc11;
                }
                else if (carNum == 12)
                {
                    unlockDesc.text = DataCtrl.Instance.localizationData.carDesc12;
                }
                else
                {
                    unlockDesc.text = UtilsCtrl.Instance.GetLocalizeData(condition, DataCtrl.Instance.carLists[carNum].parm1);
                }
                // A locked car is previewed without changing currCar, so the marker stays on the
                // chosen car.
                showCarModel(carNum);
            }
        }
    }

    private void showSelected()
    {
        selected.SetActive(true);
    }

    public void showCarState()
    {
        // The loop starts at 1, so car 0 never gets a lock overlay. Child 0 is the overlay image
        // holding a progress text, and cars from 10 up also toggle child 1.
        for(int i=1; i<DataCtrl.Instance.carLists.Count; i++)
        {
            if(DataCtrl.Instance.GetCarState(i) == DataCtrl.CARSTATE.LOCK)
            {
                cars[i].transform.GetChild(0).gameObject.SetActive(true);
                if (i >= 10)
                {
                    cars[i].transform.GetChild(1).gameObject.SetActive(true); //special car id is 10,11,12
                }
                ProgressData data = DataCtrl.Instance.GetCarUnLockProgress(i);
                cars[i].transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = data.progress;
                // For example, current 3 and total 7 display "3/7", with the fill set from
                // data.progress.
                cars[i].transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = data.current + "/" + data.total;
            }
            else
            {
                cars[i].transform.GetChild(0).gameObject.SetActive(false);
                if(i>=10)
                {
                    cars[i].transform.GetChild(1).gameObject.SetActive(false); //special car id is 10,11,12
                }
            }
        }
    }

    private void showCarModel(int currSelect)
    {
        for(int i=0; i<carsModel.Length; i++)
        {
            if(i==currSelect)
            {
                carsModel[i].SetActive(true);
            }else
            {
                carsModel[i].SetActive(false);
            }
        }

        shapeText.text = DataCtrl.Instance.localizationData.survivability + ": " + DataCtrl.Instance.carLists[currSelect].shape_level;
        goldText.text = DataCtrl.Instance.localizationData.coinsability + ": " + DataCtrl.Instance.carLists[currSelect].gold_level;

        // Levels are scaled by 10, so shape_level 4 fills 0.4 of the bar. Levels of 10 or more
        // show a full bar because fillAmount is clamped to 0..1.
        shapeProgress.fillAmount = (float)DataCtrl.Instance.carLists[currSelect].shape_level / 10;
        goldProgress.fillAmount = (float)DataCtrl.Instance.carLists[currSelect].gold_level / 10;
    }

    /// <summary>
    /// Called from the panel's animation. SHOW reveals the marker, and any other value ends the
    /// hide.
    /// </summary>
    public void AnimFunc(int state)
    {
        if (state == (int)ANIM_STATE.SHOW)
        {
            //action list show
            showSelected();
        }
        else
        {
            //action list hide
            animState = -1;
            gameObject.SetActive(false);
        }
    }

    public void Buy(string id)
    {
        // iapType is reset before starting the purchase, and IapCallBack runs on completion.
        DataCtrl.Instance.iapType = IAPType.NONE;
        IAPManager.Instance.Purchase(id, IapCallBack);
    }

    private void IapCallBack(int pId)
    {
        // The purchased product id becomes a single CAR drop of quantity 1. Afterwards the
        // overlays are redrawn so the new car appears unlocked.
        List<DropData> datas = new List<DropData>();
        DropData data;
        data.dropType = DropType.CAR;
        data.id = pId;
        data.num = 1;
        datas.Add(data);

        if (datas.Count > 0)
        {
            UtilsCtrl.Instance.ShowDrop(datas, false);
        }

        showCarState();
    }

    void Update ()
    {
        // The marker follows the chosen car's button every frame, including when currCar changes.
        selected.transform.position = cars[currCar].transform.position;
	}
}
