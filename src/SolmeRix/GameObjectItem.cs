/*
 * Base component for pooled objects; id records which pool queue receives it.
 */
using UnityEngine;

namespace SolmeRix
{
    public abstract class GameObjectItem : MonoBehaviour {
        [HideInInspector]
        public int id;

        public abstract void fallingLeaves();
    }
}
