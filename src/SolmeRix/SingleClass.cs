/*
 * Gives T one shared instance, created with new T() on the first read of Manage.
 */
using UnityEngine;

namespace SolmeRix
{
    public abstract class SingleClass<T> where  T : class, new(){
        private static T _manage;
        public static T Manage { get {
                if (_manage == null) {
                    _manage = new T();
                }
            return _manage; } }
    }
}
