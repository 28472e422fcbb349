/*
 * Gives each MonoBehaviour subclass one lazily created instance, added as a component on a shared
 * "AllManage" object found by name or newly created and kept across scene loads; OnDestroy clears
 * the reference so the next access builds another.
 */
using UnityEngine;

namespace SolmeRix
{
	/// <summary>
	/// 携程模仿单例
	/// </summary>
	public abstract class BaseManage<T> : MonoBehaviour where T : BaseManage<T>
	{

		static T _manage;

		protected BaseManage(){}

		public static T Manage {
			get {
				if (_manage == null) {
					GameObject allManage = GameObject.Find ("AllManage");
					if (allManage == null) {
						allManage = new GameObject ("AllManage");
						//防止打开场景销毁
						DontDestroyOnLoad (allManage);
					}

					_manage = allManage.AddComponent<T>();
				}
				return _manage;
			}
		}
		private void OnDestroy()
		{
			_manage = null;
		}
	}
}
