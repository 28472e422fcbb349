/*
 * Base for windows: WindowManager calls init once after adding the component, and destroy removes
 * the whole GameObject.
 */
using UnityEngine;

public class GameWindow : MonoBehaviour {
    public virtual void init() { }

    public void destroy() {
        if(gameObject != null) {
            Destroy(gameObject);
        }
    }
}
