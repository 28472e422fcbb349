/*
 * Builds and tracks the platforms of the current level. reset clears the old platforms, picks the
 * level data, creates that many platforms in a zigzag chain through the platform pool, and
 * activates the first one. platformList[0] is the platform in play: death, revive, launch requests
 * and the cannon's start point all go to it. When it is passed, the cannon is sent to the next
 * platform, and the move's start callback removes the passed platform and activates the new head.
 * Passing the last platform dispatches PassALevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SolmeRix;
using System.Linq;

//加载并管理平台
public class OS_LevelManager : MonoBehaviour
{
    private List<LevelData> _levelList;
    private List<LevelData> levelList
    {
        get
        {
            if (_levelList == null) {
                // Loaded once. The Find below returns the first entry whose level is at least the
                // user's, so the result depends on the order of the table's values.
                _levelList = DataManage.Manage.getTable<LevelData>().table.Values.ToList();
            }
            return _levelList;
        }
    }
    private LevelData currentLevelData;

    private List<OS_Platform> _platformList;
    private List<OS_Platform> platformList
    {
        get
        {
            if (_platformList == null) {
                _platformList = new List<OS_Platform>();
            }
            return _platformList;
        }
    }

    public void init()
    {
        EventDispatcher.Manage.AddListener<int>(EventKey.RequestLaunch, onRequestLaunch);
        EventDispatcher.Manage.AddListener(EventKey.PassAPlatform, onPassAPlatform);
        EventDispatcher.Manage.AddListener(EventKey.PlayerDie, onPlayerDie);
        EventDispatcher.Manage.AddListener(EventKey.PlayerRevive, onPlayerRevive);
    }

    public void reset()
    {
        clearThePlatformList();
        loadLevelData();
        activateThePlatform();
    }

    private void loadLevelData()
    {
        currentLevelData = levelList.Find(tempData =>
        {
            return tempData.level >= OS_User.Manage.level;
        });

        //大于预设关卡数值后，默认使用最后一个关卡
        if (currentLevelData == null) {
            // For example, a user at level 50 with a table that ends at level 30 keeps replaying
            // level 30's data.
            currentLevelData = levelList[levelList.Count - 1];
        }

        for (int i = 0; i < currentLevelData.number; i++) {
            // Only the last platform of the chain is created as the final one.
            createModule(i.Equals(currentLevelData.number - 1));
        }
    }

    //创建平台
    private void createModule(bool isFinal)
    {
        OS_Platform tempOSP = OS_PlatformPool.Manage.createObject(0);
        tempOSP.transform.SetParent(transform, false);

        // The first platform sits at the origin, and its bridge reference point is one unit behind
        // it.
        Vector3 referencePoint = Vector3.back;
        Vector3 point = Vector3.zero;
        float r = 10f;

        if (platformList.Count > 0) {
            referencePoint = platformList[platformList.Count - 1].transform.position;
            // Odd counts turn at 135 degrees and even counts at 45, so each platform sits 10 units
            // from the previous one, alternating direction.
            float angle = ((platformList.Count % 2).Equals(1)) ? 135 : 45;
            point = VectorExtend.Manage.getRelativePoint(referencePoint, angle, r);
        }

        tempOSP.transform.position = point;
        tempOSP.setBridgeAngleAndLength(referencePoint, r);
        tempOSP.reset(currentLevelData, isFinal);
        platformList.Add(tempOSP);
    }

    //起送平台动画
    private void activateThePlatform()
    {
        platformList[0].activateTheLevel();
    }

    //玩家死亡
    private void onPlayerDie()
    {
        platformList[0].onPlayerDie();
    }

    private void onPlayerRevive()
    {
        platformList[0].onPlayerRevive();
    }

    //移除平台
    private void removePlatformFormTheList(OS_Platform module)
    {
        if (platformList.Contains(module)) {
            module.clearTheNodeList();
            platformList.Remove(module);
            module.fallingLeaves();
        }
    }

    //清除平台列表
    private void clearThePlatformList()
    {
        // Walks backwards because each call removes an entry from this list.
        for (int i = platformList.Count - 1; i >= 0; i--) {
            removePlatformFormTheList(platformList[i]);
        }
    }

    //事件回调
    //已通过平台
    private void onPassAPlatform() {
        // With only one platform left, the one just passed was the last, so the level is complete.
        if (platformList.Count.Equals(1)) {
            EventDispatcher.Manage.Dispatch(EventKey.PassALevel);
        }
        else {
            Vector3 startPos = platformList[0].transform.position;
            Vector3 targetPos = platformList[1].centrePoint;
            Action startMoveCallBack = () => {
                removePlatformFormTheList(platformList[0]);
                activateThePlatform();
            };
            EventDispatcher.Manage.Dispatch(EventKey.CannonMove, startPos, targetPos, startMoveCallBack);

        }
    }

    //请求攻击，返回攻击是否启动
    private void onRequestLaunch(int damage) {
        // RequestLaunchCallBack is sent only when the head platform accepts the damage.
        if (platformList[0].checkTheDamage(damage)) {
            EventDispatcher.Manage.Dispatch(EventKey.RequestLaunchCallBack);
        }
    }

    //计算瞬移点位置
    public Vector3 startPoint()
    {
        return platformList[0].centrePoint;
    }
}
