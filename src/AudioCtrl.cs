/*
 * Plays, stops, pauses and resumes sounds held as AudioSource components on one GameObject,
 * reached through a static Instance set in Awake; every call except StopSfx does nothing while
 * DataCtrl's sountOff is 1.
 */
using UnityEngine;

public class AudioCtrl : MonoBehaviour
{
	private static AudioCtrl audioInstance = null;
    public static AudioCtrl Instance {
        get {
			return audioInstance;
        }
    }

    AudioSource[] audioSources;
    void Awake () {
		audioInstance = this;
        // Each AudioType cast to int indexes this array, so the order of components on the
        // GameObject must match the enum values.
        audioSources = this.gameObject.GetComponents<AudioSource>();
    }

    public void PlayBgm (AudioType audioType) {
		if (DataCtrl.Instance.sountOff == 1) {
			return;
		}

        // Background tracks are exclusive: MUSIC01 and MUSIC02 are stopped before the requested
        // one starts.
        StopBgm();
        audioSources[(int)audioType].Play();
    }

    public void StopBgm () {
		if (DataCtrl.Instance.sountOff == 1) {
			return;
		}

        if (audioSources[(int)AudioType.MUSIC01].isPlaying) {
            audioSources[(int)AudioType.MUSIC01].Stop();
        }
        if (audioSources[(int)AudioType.MUSIC02].isPlaying) {
            audioSources[(int)AudioType.MUSIC02].Stop();
        }
    }

    public void PauseBgm (AudioType audioType) {
		if (DataCtrl.Instance.sountOff == 1) {
			return;
		}

        if (audioSources[(int)audioType].isPlaying) {
            audioSources[(int)audioType].Pause();
        }
    }

    public void ResumeBgm (AudioType audioType) {
		if (DataCtrl.Instance.sountOff == 1) {
			return;
		}

        audioSources[(int)audioType].UnPause();
    }

    public void PlaySfx (AudioType audioType) {
		if (DataCtrl.Instance.sountOff == 1) {
			return;
		}

        audioSources[(int)audioType].Play();
    }

    public void StopSfx (AudioType audioType) {
        audioSources[(int)audioType].Stop();
    }
}
