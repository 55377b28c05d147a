/*
 * Deactivates the parent of this object, so a single call hides the whole effect and not only the
 * child that carries this script.
 */
using UnityEngine;

public class BoomAnimEvent : MonoBehaviour
{
    public void OnBoomOver()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
