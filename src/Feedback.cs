/*
 * Closes the feedback panel, playing the UI select sound first.
 */
using UnityEngine;

public class Feedback : MonoBehaviour
{
    public void Close()
    {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        gameObject.SetActive(false);
    }
}
