/*
 * Loads a typed asset from Resources by joining path and name directly, so path must end in '/'.
 */
using UnityEngine;

namespace SolmeRix
{
    public class ResourcesManage : SingleClass<ResourcesManage>
    {
        public T loadAsset<T>(string path, string assetName) where T : UnityEngine.Object{
            string assetPath = string.Format("{0:s}{1:s}", path, assetName);
            return Resources.Load<T>(assetPath);
        }
    }
}
