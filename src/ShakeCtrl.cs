/*
 * Shakes one of three scene transforms (camera, background or front platform) with a DOTween
 * position shake and returns it to where it stood when Start ran. Start records those home
 * positions, Shake picks a transform by ShakeType, and clear stops the tweens and puts all three
 * back.
 */
using UnityEngine;
using DG.Tweening;

public enum ShakeType
{
    MAIN,
    BG,
    FRONTPLAT,
};

public class ShakeCtrl : MonoBehaviour
{
    #region Singleton

    private static ShakeCtrl shakeInstance;

    public static ShakeCtrl Instance
    {
        get
        {
            return shakeInstance;
        }
    }
    #endregion

    #region Unity Event
    void Awake()
    {
        shakeInstance = this;
    }

    void Start()
    {
        // Home positions are captured only once, so if these objects move after Start, every shake
        // snaps them back to the old spot.
        cameraPos = MainCamera.position;
        bgPos = Bg.position;
        frontPos = Platform.position;
    }
    #endregion

    #region public functions
    public void Shake(ShakeType shakeType, Vector3 shakeStrength, int vibrato=10)
    {
        Transform tf = null;
        Vector3 pos = Vector3.zero;
        switch (shakeType)
        {
            case ShakeType.MAIN:
                pos = cameraPos;
                tf = MainCamera;
                break;
            case ShakeType.BG:
                pos = bgPos;
                tf = Bg;
                break;
            case ShakeType.FRONTPLAT:
                pos = frontPos;
                tf = Platform;
                break;
        }
        if (tf != null)
        {
            // Starting from the home position means a shake begun during another one is measured
            // from rest, not from a displaced point.
            tf.position = pos;
            // The shake lasts 0.3 seconds and can end away from its start point, so the completion
            // callback puts the transform back at home.
            var twen = tf.DOShakePosition(0.3f, shakeStrength, vibrato);
            twen.onComplete = delegate () {
                tf.position = pos;
            };
        }
    }

	public void clear()
	{
		// This clears every DOTween tween in the game, not only the shakes.
		DG.Tweening.DOTween.Clear ();
		// Clear runs no shake's reset callback, so the shaken transforms go back here.
		MainCamera.position = cameraPos;
		Bg.position = bgPos;
		Platform.position = frontPos;
	}
    #endregion

    #region Member
    public Transform MainCamera;
    public Transform Bg;
    public Transform Platform;
    Vector3 cameraPos;
    Vector3 bgPos;
    Vector3 frontPos;
    #endregion
}
