/*
 * Tracks a skill energy meter from 0 to 100 that is driven entirely by dispatcher events. A fire
 * request makes it grow and a stop-launch makes it drain, but LateUpdate only changes it while
 * updating is active. A reload or a revive turns updating on, and passing a platform or hitting an
 * obstacle turns it off. Every write clamps the value, broadcasts the fill fraction and signals
 * when the meter is full. A skill request is answered with LaunchSkill only at full energy, and
 * the launch callback or entering the hall empties the meter. init must be called once to register
 * the listeners.
 */
using UnityEngine;
using SolmeRix;

/// <summary>
/// 技能管理器
/// </summary>
public class OS_SkillManage : MonoBehaviour {

	float _energy;
	bool isUpdateTheEnergy;
	bool isGrowth;

	float maxEnergy = 100;

	float energy{
		get{
			return _energy;
		}
		set{
			_energy = value;
			_energy = Mathf.Clamp (energy, 0, maxEnergy);
			if (_energy.Equals (maxEnergy))
			{
				SingleClass<EventDispatcher>.Manage.Dispatch(EventKey.FullTheEnergy);
			}
			SingleClass<EventDispatcher>.Manage.Dispatch(EventKey.UpdateTheEnergy,_energy/maxEnergy);
		}
	}

	public void init()
	{
		SingleClass<EventDispatcher>.Manage.AddListener (EventKey.RequestLaunchCallBack, growthToTheEnergy);
		SingleClass<EventDispatcher>.Manage.AddListener (EventKey.StopLaunch, diminishingToTheEnergy);
		SingleClass<EventDispatcher>.Manage.AddListener (EventKey.PassAPlatform, stopUpdateTheEnergy);
		SingleClass<EventDispatcher>.Manage.AddListener (EventKey.CompletedTheReload, activateUpdateTheEnergy);
		SingleClass<EventDispatcher>.Manage.AddListener (EventKey.PlayerRevive, activateUpdateTheEnergy);

		SingleClass<EventDispatcher>.Manage.AddListener(EventKey.RequestLaunchSkill,wantToUseSkill);
		SingleClass<EventDispatcher>.Manage.AddListener(EventKey.LaunchSkillCallBack,useSkillCallBack);
		SingleClass<EventDispatcher>.Manage.AddListener(EventKey.EnteringTheHall,clearEnergy);

		SingleClass<EventDispatcher>.Manage.AddListener(EventKey.CollideOfTheObstacle,stopUpdateTheEnergy);
	}

	public void reset()
	{
		isUpdateTheEnergy = false;
		isGrowth = false;
	}

	void clearEnergy()
	{
		energy = 0;
	}

	void wantToUseSkill()
	{
		if (energy.Equals (maxEnergy))
		{
			SingleClass<EventDispatcher>.Manage.Dispatch(EventKey.LaunchSkill);
		}
	}

	void useSkillCallBack()
	{
		clearEnergy ();
	}

	void stopUpdateTheEnergy()
	{
		isUpdateTheEnergy = false;
	}

	/// <summary>
	/// Clearing isGrowth here means the meter drains after a reload or revive until a new fire
	/// request arrives.
	/// </summary>
	void activateUpdateTheEnergy()
	{
		isGrowth = false;
		isUpdateTheEnergy = true;
	}

	void growthToTheEnergy()
	{
		isGrowth = true;
	}

	void diminishingToTheEnergy()
	{
		isGrowth = false;
	}

	/// <summary>
	/// Growth adds 40% of max per second, so an empty meter fills in 2.5 s; drain removes 20% per
	/// second, for example 0.4 at deltaTime 0.02. At exactly max neither branch runs, so a full
	/// meter never drains and FullTheEnergy is not re-sent every frame.
	/// </summary>
	void updateEnergy()
	{		
		if (isGrowth)
		{
			if (energy < maxEnergy) {
				energy += maxEnergy * Time.deltaTime * 0.4f;
			}
		}
		else
		{
			if (energy > 0 && energy < maxEnergy) {
				energy -= maxEnergy * Time.deltaTime * 0.2f;
			}
		}
	}

	void LateUpdate()
	{
		if (isUpdateTheEnergy)
		{
			updateEnergy();
		}
	}
}
