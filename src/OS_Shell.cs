/*
 * Base class for pooled cannon shells. doMovement launches a shell with a fixed velocity change
 * and starts a 2-second timer. The timer and a pillar hit both ask for removal by dispatching
 * RemoveShell, and fallingLeaves hands the shell back to OS_ShellPool. Subclasses set the type and
 * damage in init and decide how obstacles react.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolmeRix;

public class OS_Shell : GameObjectItem
{
    private Rigidbody _rb;
    private Rigidbody rb {
        get
        {
            if (_rb == null) {
                _rb = transform.GetComponent<Rigidbody>();
            }
            return _rb;
        }
    }

    protected ShellType _shellType;
    public ShellType shellType {
        get {
            return _shellType;
        }
        protected set {
            _shellType = value;
        }
    }

    private int _damage = 1;
    public int damage {
        get {
            return _damage;
        }
        protected set {
            _damage = value;
        }
    }

    public virtual void init()
    {
    }

    public void doMovement(Vector3 direction)
    {
        rb.Sleep();
        // VelocityChange ignores mass, so the resulting speed is 15 times the length of direction.
        rb.AddForce(direction * 15f, ForceMode.VelocityChange);
        // Restarting by name keeps a single self-removal timer per shell, even when the shell is
        // reused.
        StopCoroutine("autoDestruct");
        StartCoroutine("autoDestruct");
    }

    IEnumerator autoDestruct()
    {
        yield return new WaitForSeconds(2.0f);
        removeItselfFormTheList();
    }

    protected virtual void collideOfTheObstacle(OS_Annulus anulus)
    {

    }

    protected virtual void collideOfThePillar(OS_Platform platform)
    {
        //若技能状态未死亡情况下，碰撞会产生伤害值
        if (!OS_CannonManager.Interface.currentState.Equals(CannonState.Die)) {
            platform.updataCollision(damage);
        }
        // The shell asks for removal on any pillar hit, even when no damage was applied.
        removeItselfFormTheList();
    }

    private void removeItselfFormTheList()
    {
        EventDispatcher.Manage.Dispatch<OS_Shell>(EventKey.RemoveShell, this);
    }

    public override void fallingLeaves()
    {
        OS_ShellPool.Manage.doObjectDie(this);
    }
}
