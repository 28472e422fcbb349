/*
 * Names the game's events. They cover entering the hall or room, passing a level, firing shells
 * and skills, energy, score and level-progress updates, and player death, revival and settlement.
 */
namespace SolmeRix {
    /// <summary>
    /// No member has an explicit value, so each takes its position from 0 in the order listed.
    /// Inserting or reordering members changes the numbers of those after it, which matters
    /// anywhere the values are stored or compared as integers.
    /// </summary>
    public enum EventKey {
        /// <summary>
        /// 重置竞技场
        /// </summary>
        ResetTheArena,
        /// <summary>
        /// 进入大厅
        /// </summary>
        EnteringTheHall,
        /// <summary>
        /// 进入房间
        /// </summary>
        EnteringTheRoom,
        /// <summary>
        /// 过关结束本次认为
        /// </summary>
        PassALevel,
        /// <summary>
        /// 玩家炮台死亡
        /// </summary>
        PlayerDie,
        /// <summary>
        /// 玩家复活
        /// </summary>
        PlayerRevive,
        /// <summary>
        /// 游戏结算
        /// </summary>
        GameSettlement,
        /// <summary>
        /// 请求发射炮弹
        /// </summary>
        RequestLaunch,
        /// <summary>
        /// 停止发射炮弹
        /// </summary>
        StopLaunch,
        /// <summary>
        /// 请求发射炮弹回调
        /// </summary>
        RequestLaunchCallBack,
        /// <summary>
        /// 请求发射技能
        /// </summary>
        RequestLaunchSkill,
        /// <summary>
        /// 发射技能
        /// </summary>
        LaunchSkill,
        /// <summary>
        /// 发射技能回调
        /// </summary>
        LaunchSkillCallBack,
        /// <summary>
        /// 能量蓄满
        /// </summary>
        FullTheEnergy,
        /// <summary>
        /// 清除炮弹
        /// </summary>
        RemoveShell,
        /// <summary>
        /// 通过一个平台
        /// </summary>
        PassAPlatform,
        /// <summary>
        /// 修改炮台位置
        /// </summary>
        CannonMove,
        //炮台发射动请求完成
        CompletedTheReload,
        //更新能量槽
        UpdateTheEnergy,
        //增加了分数
        IncreaseTheScore,
        //更新分数事件
        UpdateTheScore,
        //碰见障碍物
        CollideOfTheObstacle,
        //更新关卡进度
        UpdateTheLevel,
        //更新最大分
        UpdateMaxScore,
    }
}
