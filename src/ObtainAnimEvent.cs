/*
 * Hides its own game object when an animation event calls AminFunc.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ObtainAnimEvent : MonoBehaviour
{
    public void AminFunc()
    {
        gameObject.SetActive(false);
    }
}
