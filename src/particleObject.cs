using UnityEngine;

public class ParticleObject : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // Hides the parent when its particle system has stopped, so the pooled effect can be
        // reused.
        if (GetComponent<ParticleSystem>().isStopped)
        {
            transform.parent.gameObject.SetActive(false);
        }
	}
}
