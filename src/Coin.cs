/*
 * A dropped coin that is launched with the linear and angular velocities from its CoinData. It
 * hides itself after a configured stay time. Its collected flag lets a collector claim it only
 * once.
 */
using System.Globalization;
using UnityEngine;

public class Coin : MonoBehaviour
{
    private int coins;
    private float time;

    public bool isCollected;


    // Use this for initialization
    public void Init(CoinData coinData)
    {
        isCollected = false;
        // The spawn time is reset here, so a reused coin gets a fresh stay window.
        time = Time.time;
        transform.position = coinData.initPos;
        coins = coinData.coin;
        GetComponent<Rigidbody>().velocity = coinData.hSpeed;
        GetComponent<Rigidbody>().angularVelocity = coinData.rSpeed;
    }

    public int GetCoins()
    {
        return coins;
    }

    // Update is called once per frame
    void Update()
    {
        // The stay time is parsed again on every frame. It is compared in seconds against the time
        // since Init.
        if (Time.time - time > float.Parse(DataCtrl.Instance.commonData.coinsStayTime, CultureInfo.InvariantCulture))
        {
            gameObject.SetActive(false);
        }
    }

    public void SetCollected(bool isCollect)
    {
        isCollected = isCollect;
    }

    public bool GetCollected()
    {
        return isCollected;
    }

}
