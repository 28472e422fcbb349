/*
 * Measures the average frame rate over windows of fpsMeasuringDelta seconds. The first time it
 * falls under 25, it turns off this object's light shadows, drops to quality level 1 and removes
 * itself. It needs a Light on the same GameObject.
 */
using UnityEngine;

public class OnFPS : MonoBehaviour {
    Light _light;
    // Use this for initialization
    void Start() {
        timePassed = 0.0f;
        _light = transform.GetComponent<Light>();
    }

    // Update is called once per frame
    void Update() {
        if (isRuning) {
            m_FrameCount = m_FrameCount + 1;
            timePassed = timePassed + Time.deltaTime;

            if (timePassed > fpsMeasuringDelta) {
                // For example, 20 frames in 1.02 seconds gives about 19.6, which triggers the
                // downgrade.
                m_FPS = m_FrameCount / timePassed;

                timePassed = 0.0f;
                m_FrameCount = 0;
                if (m_FPS < 25) {
                    _light.shadows = LightShadows.None;
                    QualitySettings.SetQualityLevel(1, true);
                    isRuning = false;
                    Destroy(this);
                }
            }
        }
    }

    private float timePassed;
    private int m_FrameCount;
    private float m_FPS;

    public float fpsMeasuringDelta = 1.0f;
    public bool isRuning = true;
}
