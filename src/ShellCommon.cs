/*
 * Ordinary shell that collides physically. Hitting a Level-tagged object damages the platform that
 * owns it, and hitting an obstacle dispatches CollideOfTheObstacle while the cannon is attacking.
 */
using UnityEngine;
using SolmeRix;

public class ShellCommon : OS_Shell
{
    private void OnCollisionEnter(Collision cn)
    {
        if (cn.transform.CompareTag("Level")) {
            OS_Platform platform = cn.transform.GetComponentInParent<OS_Platform>();
            collideOfThePillar(platform);
        }
        else if (cn.transform.CompareTag("Obstacle")) {
            // Contacts whose normal points almost entirely along x, such as side hits, are
            // ignored.
            if (Mathf.Abs(cn.contacts[0].normal.x) > 0.95f) {
                return;
            }
            collideOfTheObstacle(null);
        }
    }

    protected override void collideOfTheObstacle(OS_Annulus anulus)
    {
        //按技能区分，若为削弱技能，就不触发障碍事件 
        if (OS_CannonManager.Interface.currentState.Equals(CannonState.Attack)) {
            EventDispatcher.Manage.Dispatch(EventKey.CollideOfTheObstacle);
        }
    }
}
