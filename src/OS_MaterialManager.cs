/*
 * Caches materials by id: the first request loads "Materials/<id>", and later requests return the
 * stored instance.
 */
using SolmeRix;
using System.Collections.Generic;
using UnityEngine;

public class OS_MaterialManager : SingleClass<OS_MaterialManager>
{
    private Dictionary<int, Material> _materialDic;
    private Dictionary<int, Material> materialDic
    {
        get
        {
            if (_materialDic == null) {
                _materialDic = new Dictionary<int, Material>();
            }
            return _materialDic;
        }
    }

    public Material getMaterial(int materialId)
    {
        if (!materialDic.ContainsKey(materialId)) {
            // The asset name is the id in decimal, so id 7 loads "Materials/7".
            Material tempM = ResourcesManage.Manage.loadAsset<Material>("Materials/", materialId.ToString());
            materialDic.Add(materialId, tempM);
        }
        return materialDic[materialId];
    }
}
