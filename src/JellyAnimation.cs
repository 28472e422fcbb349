/*
 * Plays a one-shot squash-and-stretch on the object's x and y scale, then removes itself. Each
 * frame Update samples two shared curves at runTime, multiplies the result by
 * deformationCoefficient and adds 1, so the scale wobbles around 1 while z stays 1. runTime
 * advances by deltaTime times timeCoefficient, and once it passes 1 only this component is
 * destroyed, leaving the GameObject in place.
 */
using UnityEngine;

public class JellyAnimation:MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        runTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // With the default coefficient 0.5, at runTime 0.33 curveX gives -0.4 and curveY gives
        // 0.1, so the scale is 0.8 by 1.05.
        float xx = 1 + curveX.Evaluate(runTime) * deformationCoefficient;
        float yy = 1 + curveY.Evaluate(runTime) * deformationCoefficient;
        transform.localScale = new Vector3(xx, yy, 1);

        // With timeCoefficient 1 the animation lasts about one second; a value of 2 makes it about
        // half a second.
        runTime += Time.deltaTime * timeCoefficient;
        if (runTime > 1f) {
            Destroy(this);
        }
    }

    /// <summary>
    /// Built on first use and shared by every instance, since the field is static.
    /// </summary>
    static AnimationCurve _curveX = null;

    private AnimationCurve curveX {
        get {
            if (_curveX == null) {
                Keyframe[] keyframes = new Keyframe[8];
                // Array elements are variables, so setting tangentMode on keyframes[i] changes the
                // stored struct; the same assignment through a list indexer would not compile.
                keyframes[0] = new Keyframe(0, 0);
                keyframes[0].tangentMode = tangentModeAuto;
                keyframes[1] = new Keyframe(0.17f, 0.1f);
                keyframes[1].tangentMode = tangentModeAuto;
                keyframes[2] = new Keyframe(0.33f, -0.4f);
                keyframes[2].tangentMode = tangentModeAuto;
                keyframes[3] = new Keyframe(0.5f, 0.1f);
                keyframes[3].tangentMode = tangentModeAuto;
                keyframes[4] = new Keyframe(0.67f, -0.2f);
                keyframes[4].tangentMode = tangentModeAuto;
                keyframes[5] = new Keyframe(0.75f, 0.1f);
                keyframes[5].tangentMode = tangentModeAuto;
                keyframes[6] = new Keyframe(0.83f, -0.15f);
                keyframes[6].tangentMode = tangentModeAuto;
                keyframes[7] = new Keyframe(1, 0);
                keyframes[7].tangentMode = tangentModeAuto;
                _curveX = new AnimationCurve(keyframes);
            }

            return _curveX;
        }
    }

    static AnimationCurve _curveY = null;

    private AnimationCurve curveY {
        get {
            if (_curveY == null) {
                Keyframe[] keyframes = new Keyframe[8];
                keyframes[0] = new Keyframe(0, 0);
                keyframes[0].tangentMode = tangentModeAuto;
                // The Y keys run in opposite phase to the X keys, so where x swells y squashes: at
                // 0.17, x is 0.1 and y is -0.4.
                keyframes[1] = new Keyframe(0.17f, -0.4f);
                keyframes[1].tangentMode = tangentModeAuto;
                keyframes[2] = new Keyframe(0.33f, 0.1f);
                keyframes[2].tangentMode = tangentModeAuto;
                keyframes[3] = new Keyframe(0.5f, -0.4f);
                keyframes[3].tangentMode = tangentModeAuto;
                keyframes[4] = new Keyframe(0.67f, 0.1f);
                keyframes[4].tangentMode = tangentModeAuto;
                keyframes[5] = new Keyframe(0.75f, -0.15f);
                keyframes[5].tangentMode = tangentModeAuto;
                keyframes[6] = new Keyframe(0.83f, 0.1f);
                keyframes[6].tangentMode = tangentModeAuto;
                keyframes[7] = new Keyframe(1, 0);
                keyframes[7].tangentMode = tangentModeAuto;
                _curveY = new AnimationCurve(keyframes);
            }

            return _curveY;
        }
    }

    private float runTime;

    private int tangentModeAuto = 10;

    public float deformationCoefficient = 0.5f;
    public float timeCoefficient = 1;
}
