/*
 * Controls the player's cannon: its model, the shells in flight, the score, the energy bar and an
 * Attack/Reload/Die state. In Update, during the Room game state and the Attack cannon state,
 * holding the mouse requests a common shell. Requests are throttled by attackTime and sent as
 * RequestLaunch with the summed damage of the shells in flight. The shot itself happens only when
 * RequestLaunchCallBack arrives: fireAShell takes a shell from OS_ShellPool and pushes the next
 * allowed request 0.12 s later. Passing a platform switches to Reload, CompletedTheReload returns
 * to Attack, and hitting an obstacle switches to Die and broadcasts PlayerDie 0.8 s later.
 */
using DG.Tweening;
using SolmeRix;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OS_CannonManager : SingletonManage<OS_CannonManager>
{
    #region 字段
    private Image _energyBar;

    private Image energyBar
    {
        get
        {
            if (_energyBar == null)
            {
                _energyBar = transform.Find("Canvas/EnergyBar").GetComponent<Image>();
            }
            return _energyBar;
        }
    }

    /// <summary>
    /// This is the minimum gap in seconds between shots. It is measured with realtimeSinceStartup,
    /// so Time.timeScale does not affect it.
    /// </summary>
    private float attackIntervalTime = 0.12f;
    /// <summary>
    /// This is the earliest real time at which the next launch request is allowed. It starts at 0,
    /// so the first request goes through at once.
    /// </summary>
    private float attackTime;

    /// <summary>
    /// Set only on a mouse press that is not over UI. It is cleared on mouse release, on reload
    /// completion and on collision, so after a reload the player must press again.
    /// </summary>
    private bool isMouseDown;


    /// <summary>
    /// Holds the shells fired by this manager that have not yet been removed through RemoveShell or
    /// cleared on reset or revive.
    /// </summary>
    private List<OS_Shell> _shellList;

    private List<OS_Shell> shellList
    {
        get
        {
            if (_shellList == null)
            {
                _shellList = new List<OS_Shell>();
            }
            return _shellList;
        }
    }

    private Cannon _cannon;

    private Cannon cannon
    {
        get
        {
            if (_cannon == null)
            {
                // On first access the prefab is instantiated and parented with SetParent(...,
                // false), so its local transform is kept. A Cannon component is then added to it.
                GameObject prefab = ResourcesManage.Manage.loadAsset<GameObject>("Cannon/", "Cannon");
                prefab = GameObject.Instantiate(prefab);
                prefab.transform.SetParent(this.transform, false);
                _cannon = prefab.AddComponent<Cannon>();
            }
            return _cannon;
        }
    }
    /// <summary>
    /// 当前将进入到的角度的状态
    /// </summary>
    private CannonState _currentState;
    /// <summary>
    /// 当前将进入到的角度的状态
    /// </summary>
    public CannonState currentState //当前状态
    {
        get
        {
            return _currentState;
        }
        private set
        {
            _currentState = value;
        }
    }

    /// <summary>
    /// Set just before a launch request and read later, when the callback creates the shell. It is
    /// cast to int and used as the shell pool's type index.
    /// </summary>
    private ShellType currentShellType;  

    
    private int _score;
    public int score
    {
        get
        {
            return _score;
        }
        set
        {
            // Every assignment broadcasts UpdateTheScore, even when the value is unchanged. For
            // example, onHall's score = 0 still refreshes the HUD.
            _score = value;
            EventDispatcher.Manage.Dispatch(EventKey.UpdateTheScore, _score);
        }
    }
    #endregion


    #region 添加监听
    /// <summary>
    /// Wires every dispatcher event that this manager reacts to. Without this call, the cannon
    /// never reloads, fires or dies.
    /// </summary>
    public void init()
    {
        EventDispatcher.Manage.AddListener(EventKey.PlayerRevive, bornOfFire);
        EventDispatcher.Manage.AddListener<OS_Shell>(EventKey.RemoveShell, removeShellFormTheList);
        EventDispatcher.Manage.AddListener<Vector3, Vector3, Action>(EventKey.CannonMove, pathfinding);
        EventDispatcher.Manage.AddListener(EventKey.RequestLaunchCallBack, fireAShell);
        EventDispatcher.Manage.AddListener(EventKey.PassAPlatform, onReload);
        EventDispatcher.Manage.AddListener(EventKey.CompletedTheReload, onCompletedTheReload);
        EventDispatcher.Manage.AddListener(EventKey.CollideOfTheObstacle, onCollideOfTheObstacle);
        EventDispatcher.Manage.AddListener<float>(EventKey.UpdateTheEnergy, updateTheEnergy);
        EventDispatcher.Manage.AddListener(EventKey.LaunchSkill, wantToFirePenetrateShell);
        EventDispatcher.Manage.AddListener<int>(EventKey.IncreaseTheScore,increaseTheScore);

        EventDispatcher.Manage.AddListener(EventKey.EnteringTheHall, onHall);
        EventDispatcher.Manage.AddListener(EventKey.EnteringTheRoom, onRoonm);
    }

    /// <summary>
    /// 当进入大厅的时候，对分数进行重置，讲炮台进行隐藏
    /// </summary>
    private void onHall()
    {
        
        score = 0;
        cannon.doHide();
    }

    /// <summary>
    /// 当进入房间的时候讲炮台显示
    /// </summary>
    private void onRoonm()
    {
        cannon.doShow();
    }

    /// <summary>
    /// Shells are always cleared. The state is set to Attack only on revive and is otherwise left
    /// as it was.
    /// </summary>
    public void reset(bool isRevive = false)
    {
        clearTheShellList();
        if (isRevive)
        {
            currentState = CannonState.Attack;
        }
    }

    /// <summary>
    /// Runs on PlayerRevive and does the same work as reset(true).
    /// </summary>
    private void bornOfFire()
    {
        clearTheShellList();
        currentState = CannonState.Attack;
    }
    #endregion

    #region 外接方法
    /// <summary>
    /// 让炮台方向归零并放到起点
    /// </summary>
    /// <param name="startPoint"></param>
    public void setInitialPosAndAngles(Vector3 startPoint)
    {
        this.transform.localEulerAngles = Vector3.zero;
        this.transform.position = startPoint;
    }

    /// <summary>
    /// 当通过一个平台后
    /// 将重新加载
    /// </summary>
    private void onReload()
    {
        currentState = CannonState.Reload;
    }

    private void onCompletedTheReload()
    {
        // Clearing the flag means a button still held from before the reload does not keep firing.
        isMouseDown = false;
        currentState = CannonState.Attack;
    }

    /// <summary>
    /// 炮台移动路径
    /// </summary>
    private void pathfinding(Vector3 point, Vector3 point1, Action callBack)
    {
        // The cannon moves to point in 2 s, turns to face point1 in 0.2 s, moves to point1 in 2 s
        // and then runs the callback, 4.2 s in total. A null callback is skipped.
        Sequence sq = DOTween.Sequence();
        TweenCallback tc = () =>
        {
            if (callBack != null)
            {
                callBack();
            }
        };
        sq.Append(transform.DOMove(point, 2f));
        sq.Append(transform.DOLookAt(point1, 0.2f));
        sq.Append(transform.DOMove(point1, 2f));
        sq.AppendCallback(tc);
    }
    #endregion

    private void Update()
    {
        // No input is handled outside the Room game state or outside the Attack cannon state. In
        // Reload or Die, even StopLaunch is not sent.
        if (SingletonManage<OS_GameManager>.Interface.currentState.Equals(GameState.Room))
        {
            if (currentState.Equals(CannonState.Attack))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Presses over UI, such as the skill button, do not start firing.
                    if (!ClickUI.IsPointerOverUIObject(Input.mousePosition))
                    {
                        isMouseDown = true;
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    isMouseDown = false;
                }

                if (isMouseDown)
                {
                    currentShellType = ShellType.Common;
                    wantToFireShell();
                }
                else
                {
                    // StopLaunch is sent every frame that the Attack state runs without the button
                    // held.
                    EventDispatcher.Manage.Dispatch(EventKey.StopLaunch);
                }

            }
        }
    }



    private void wantToFireShell()
    {
        // Only attackTime, which fireAShell updates, limits the request rate. Until a callback
        // arrives, a request goes out on every frame.
        if (Time.realtimeSinceStartup > attackTime)
        {
            // Sums the damage of the shells in flight. For example, shells with damage 1, 1 and 2
            // send 4 with RequestLaunch.
            int damageCount = 0;
            shellList.ForEach((shell) =>
            {
                damageCount += shell.damage;
            });
            EventDispatcher.Manage.Dispatch(EventKey.RequestLaunch, damageCount);
        }
    }

    private void wantToFirePenetrateShell()
    {
        // The skill is ignored unless the cannon is in the Attack state.
        if (currentState.Equals(CannonState.Attack))
        {
            currentShellType = ShellType.Penetrate;
            wantToFireShell();
        }
    }

    private void fireAShell()
    {
        SoundManager.Manage.playFireShellsClip();
        cannon.playFireAnimation();
        OS_Shell shell = addNewBallToList();
        shell.transform.position = cannon.launchPoint;
        shell.doMovement(cannon.launchTowards);
        // The next request is allowed 0.12 s after this shot. For example, a shot at 10.00 allows
        // the next at 10.12.
        attackTime = Time.realtimeSinceStartup + attackIntervalTime;
        // Checks the type of the shell that was created, not currentShellType.
        if (shell.shellType.Equals(ShellType.Penetrate))
        {
            cannon.playMuzzleAnimation();
            EventDispatcher.Manage.Dispatch(EventKey.LaunchSkillCallBack);
        }
    }

    private OS_Shell addNewBallToList()
    {
        OS_Shell shell = OS_ShellPool.Manage.createObject((int)currentShellType);
        shellList.Add(shell);
        return shell;
    }

    private void removeShellFormTheList(OS_Shell shell)
    {
        // The Contains guard makes a repeated removal a no-op, so a shell is returned through
        // fallingLeaves only once.
        if (shellList.Contains(shell))
        {
            shellList.Remove(shell);
            shell.fallingLeaves();
        }
    }

    private void clearTheShellList()
    {
        // Iterates backwards because removeShellFormTheList removes entries from this same list.
        for (int i = shellList.Count - 1; i >= 0; i--)
        {
            removeShellFormTheList(shellList[i]);
        }
        shellList.Clear();
    }

    private void onCollideOfTheObstacle()
    {
        currentState = CannonState.Die;
        isMouseDown = false;
        // Invoke finds the method by its string name, so renaming broadcastPlayerDie breaks this
        // call without a compile error.
        Invoke("broadcastPlayerDie", 0.8f);
    }

    private void broadcastPlayerDie()
    {
        EventDispatcher.Manage.Dispatch(EventKey.PlayerDie);
    }

    private void updateTheEnergy(float fill)
    {
        // Image.fillAmount is clamped by Unity to 0–1.
        energyBar.fillAmount = fill;
    }

    private void increaseTheScore(int addValue)
    {
        // Points are multiplied by the player's level. For example, +1 at level 3 adds 3, and the
        // setter then broadcasts the new total.
        this.score += addValue * SingleClass<OS_User>.Manage.level;
    }
}
