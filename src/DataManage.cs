/*
 * Loads the game's data tables from Resources/Data/, one JSON text asset per row type named after
 * it ({"dataArray":[...]}), and hands each out as a DataTable: the rows by id, in the file's order.
 */
using System;
using System.Collections.Generic;
using SolmeRix;
using UnityEngine;

public class DataManage : SingleClass<DataManage>
{
    private Dictionary<Type, object> _tableDic;
    private Dictionary<Type, object> tableDic
    {
        get
        {
            if (_tableDic == null) {
                _tableDic = new Dictionary<Type, object>();
            }
            return _tableDic;
        }
    }

    /// <summary>
    /// 加载常驻数据表
    /// </summary>
    public void initForeverTable()
    {
        loadTable<LevelData>();
        loadTable<PillarData>();
        loadTable<CycleData>();
    }

    private void loadTable<T>() where T : Data
    {
        TextAsset textAsset = ResourcesManage.Manage.loadAsset<TextAsset>("Data/", typeof(T).Name);
        DataArray<T> dataArray = JsonUtility.FromJson<DataArray<T>>(textAsset.text);
        tableDic[typeof(T)] = new DataTable<T>(dataArray.dataArray);
    }

    public DataTable<T> getTable<T>() where T : Data
    {
        return tableDic[typeof(T)] as DataTable<T>;
    }
}

/// <summary>
/// 数据表
/// </summary>
public class DataTable<T> where T : Data
{
    public Dictionary<int, T> table = new Dictionary<int, T>();

    public DataTable(T[] dataArray)
    {
        foreach (T data in dataArray) {
            table.Add(data.id, data);
        }
    }

    /// <summary>
    /// An id that is not in the table gives null.
    /// </summary>
    public T getData(int id)
    {
        T data;
        table.TryGetValue(id, out data);
        return data;
    }
}
