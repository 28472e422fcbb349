/*
 * Pools GameObject components by integer type. initObjectCemetery must run first, because it sizes
 * one queue per type. createObject then reuses an inactive object from that type's queue, or asks
 * the subclass to build one. objectIntoCemetery deactivates an object and returns it to the queue
 * its id names. Prefabs are loaded once per type through onNeedLoadNewPrefab and cached, and
 * getNewObject clones them for subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolmeRix {
    public abstract class GameObjectManage<T> where T : GameObjectItem {
        private Queue<T>[] objectCemetery;
        protected Dictionary<int, GameObject> prefabsDis;

        protected abstract void Init();

        protected GameObjectManage() {
        }

        protected void initObjectCemetery(int cemeteryLength) {
            objectCemetery = new Queue<T>[cemeteryLength];
            for (int i = 0; i < objectCemetery.Length; i++) {
                objectCemetery[i] = new Queue<T>();
            }

            prefabsDis = new Dictionary<int, GameObject>();
        }

        public virtual T createObject(int typeIndex) {
            // A type at or past the queue count returns null instead of an object.
            if (typeIndex >= objectCemetery.Length) {
                return null;
            }

            T t;
            if (objectCemetery[typeIndex].Count > 0) {
                t = objectCemetery[typeIndex].Dequeue();
            }
            else {
                t = onNeedCreateNewObject(typeIndex);
                // Only new objects get their id set here; reused ones keep the id they were pooled
                // under, which objectIntoCemetery later uses to pick the queue.
                t.id = typeIndex;
            }

            t.gameObject.SetActive(true);
            return t;
        }

        protected GameObject getNewObject(int typeIndex) {
            GameObject newObject;
            if (!prefabsDis.TryGetValue(typeIndex, out newObject)) {
                newObject = onNeedLoadNewPrefab(typeIndex);
                prefabsDis.Add(typeIndex, newObject);
            }

            newObject = MonoBehaviour.Instantiate<GameObject>(prefabsDis[typeIndex]);
            return newObject;
        }

        protected abstract GameObject onNeedLoadNewPrefab(int typeIndex);

        protected abstract T onNeedCreateNewObject(int typeIndex);

        protected void objectIntoCemetery(T t) {
            t.gameObject.SetActive(false);
            objectCemetery[t.id].Enqueue(t);
        }

        public abstract void doObjectDie(T t);
    }
}
