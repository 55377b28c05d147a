/*
 * Shows a buff's remaining share as the fill of its first child image and hides the buff once that
 * share runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class Buff : MonoBehaviour
{
    private float fillAmount = 1;

    public void Init()
    {
        transform.GetChild(0).GetComponent<Image>().fillAmount = 1;
        gameObject.SetActive(true);
    }

	void Start () 
    {
	}
	
    /// <summary>
    /// A value at or below zero hides the object at once; any other value reaches the image on the
    /// next Update.
    /// </summary>
    public void UpdateBuff(float percent)
    {
        fillAmount = percent;
        if (fillAmount <= 0)
        {
            gameObject.SetActive(false);
        }
    }

	void Update () 
    {
        transform.GetChild(0).GetComponent<Image>().fillAmount = fillAmount;
	}
}
