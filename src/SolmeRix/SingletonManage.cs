/*
 * Exposes the most recently awakened component of type T through Interface. It is null before any
 * Awake and again after OnDestroy.
 */
using UnityEngine;

namespace SolmeRix {
    public abstract class SingletonManage<T> : MonoBehaviour where T : SingletonManage<T> {
        private static T _interface;
		public static T Interface { get { return _interface; } }

        protected void Awake() {
            _interface = this as T;
		}

        protected void OnDestroy() {
            _interface = null;
        }
    }
}
