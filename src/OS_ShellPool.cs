/*
 * Pools projectile objects by type index on top of GameObjectManage, through one lazily created
 * pool instance and a shared "Shells" parent object. When the base class needs a new object, it
 * loads the prefab "Shell_N" from the Shell folder, parents the instance under that root and
 * attaches a shell behaviour chosen by type. Dead shells are handed back through
 * objectIntoCemetery.
 */
using UnityEngine;
using SolmeRix;

public class OS_ShellPool : GameObjectManage<OS_Shell>{

	static OS_ShellPool _Manage = null;

	//总父物体
	Transform _shellPrent;

	public OS_ShellPool() { }

	/// <summary>
	/// The pool is built on first access, and Init runs exactly once at that moment.
	/// </summary>
	public static OS_ShellPool Manage {
		get {
			if (_Manage == null) {
				_Manage = new OS_ShellPool();
				_Manage.Init();
			}
			return _Manage;
		}
	}

	Transform shellPrent
	{
		get
		{
			if (_shellPrent == null)
			{
				GameObject go = new GameObject();
				go.name = "Shells";
				_shellPrent = go.transform;
			}
			return _shellPrent;
		}
	}

	protected override void Init()
	{
		initObjectCemetery (2);
	}

	public override OS_Shell createObject(int typeIndex)
	{
		return base.createObject(typeIndex);
	}

	protected override GameObject onNeedLoadNewPrefab(int typeIndex)
	{
		// The D format writes the index without padding, so type 1 looks for the prefab "Shell_1".
		string goName = string.Format("Shell_{0:D}", typeIndex);
		GameObject prefab = SingleClass<ResourcesManage>.Manage.loadAsset<GameObject>("Shell/", goName);
		return prefab;
	}

	protected override OS_Shell onNeedCreateNewObject(int typeIndex)
	{
		GameObject go = getNewObject(typeIndex);
		go.transform.SetParent(shellPrent);
		OS_Shell shell = null;
		// Type 1 gets the penetrating behaviour; 0 and any other index fall back to ShellCommon,
		// so an unknown index still yields a shell as long as its prefab loads.
		switch (typeIndex)
		{
		case 0:
			shell = go.AddComponent<ShellCommon>();
			break;
		case 1://穿透
			shell = go.AddComponent<ShellPenetrate>();
			break;
		default:
			shell = go.AddComponent<ShellCommon>();
			break;
		}
		shell.init();

		return shell;
	}

	public override void doObjectDie(OS_Shell t)
	{
		objectIntoCemetery(t);
	}
}
