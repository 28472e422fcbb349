/*
 * Wraps the cannon model. It finds its "LaunchShell" and "Muzzle" children and its Animation
 * component on first use and caches them. It exposes the point where shells spawn and a level
 * firing direction, and it toggles the model, the fire animation and the muzzle effect.
 */
using UnityEngine;

public class Cannon : MonoBehaviour
{

    Transform _launch;
    private Transform launch
    {
        get
        {
            if (_launch == null)
            {
                _launch = transform.Find("LaunchShell");
            }
            return _launch;
        }
    }

    GameObject _muzzle;
    private GameObject muzzle
    {
        get
        {
            if (_muzzle == null)
            {
                _muzzle = transform.Find("Muzzle").gameObject;
            }
            return _muzzle;
        }
    }

    Animation _anm;
    private Animation anm
    {
        get
        {
            if (_anm == null)
            {
                _anm = transform.GetComponent<Animation>();
            }
            return _anm;
        }
    }


    public Vector3 launchPoint
    {
        get
        {
            return launch.position;
        }
    }

    /// <summary>
    /// The launch point is moved down to the cannon's own height, so the direction stays level. For
    /// example, a cannon at (0,0,0) with its launch point at (0,0.5,2) gives (0,0,2), which
    /// normalizes to (0,0,1).
    /// </summary>
    public Vector3 launchTowards
    {
        get
        {
            Vector3 towards = launchPoint;
            towards.y = transform.position.y;
            towards = (towards - transform.position).normalized;
            return towards;
        }
    }

    public void doShow()
    {
        // The muzzle is hidden on show so that it only appears once playMuzzleAnimation turns it
        // back on.
        muzzle.SetActive(false);
        gameObject.SetActive(true);
    }

    public void doHide()
    {
        gameObject.SetActive(false);
    }

    public void playFireAnimation()
    {
        // Stopping first makes "Fire" restart from its beginning even if the previous shot's
        // animation is still running.
        anm.Stop();
        anm.Play("Fire");
    }

    public void playMuzzleAnimation()
    {
        //  需要先失活再激活这样才能按顺序播放 
        //    否则为停止。
        muzzle.SetActive(false);
        muzzle.SetActive(true);
    }
}
