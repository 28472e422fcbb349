/*
 * Penetrating shell that uses triggers and deals 5 damage. It damages platforms like other shells
 * but switches off any obstacle it passes through instead of reporting a collision.
 */
using UnityEngine;
using SolmeRix;

public class ShellPenetrate : OS_Shell
{
    public override void init()
    {
        shellType = ShellType.Penetrate;
        damage = 5;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Level")) {
            OS_Platform platform = collider.GetComponentInParent<OS_Platform>();
            collideOfThePillar(platform);
        }
        else if (collider.CompareTag("Obstacle")) {
            // Only the obstacle's object is deactivated; the shell itself keeps moving.
            collider.gameObject.SetActive(false);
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
