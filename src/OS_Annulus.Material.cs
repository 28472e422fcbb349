/*
 * Fades the Model child's renderer material, fetched once and cached, toward white or black over
 * 1.8 seconds, first killing any tween still running on it.
 */
using DG.Tweening;
using SolmeRix;
using UnityEngine;

public partial class OS_Annulus : GameObjectItem
{
    #region 字段
    private Material _mat;
    private Material mat
    {
        get
        {
            if (_mat == null)
            {
                _mat = transform.Find("Model").GetComponent<MeshRenderer>().material;
            }
            return _mat;
        }
    }

    #endregion

    private void fadeTheMaterial(bool isUp)
    {
        mat.DOKill();
        mat.DOColor((isUp ? Color.white : Color.black), 1.8f);
    }
}
