/*
 * Defines serializable table rows for levels, rings, pillars and movement paths, and DataArray
 * wraps a row array so a whole table is one serializable object. The raw fields hold the table's
 * strings: comma-separated integers, or groups split by ':' or '#'. Each derived property parses
 * its string on first read and caches the result. Properties that pick a random entry or roll a
 * probability re-roll on every read. Malformed numbers make int.Parse throw, except in CycleData,
 * which logs and keeps zero.
 */
using UnityEngine;
using System;

/// <summary>
/// 基础数据 
/// </summary>
[Serializable]
public class DataArray<T> where T : Data
{
    public T[] dataArray;
}

/// <summary>
/// 基础数据 
/// </summary>
[Serializable]
public class Data
{
	public int id;
	public string name = string.Empty;
}

/// <summary>
/// 层数据
/// </summary>
[Serializable]
public class LevelData : Data
{	
	public int level;
	public int number;
	public int probability;
	//外环障碍
	public string obstacle = string.Empty;
	//内环障碍
	public string obstaclen = string.Empty;
	//内环循环体
    public string shape = string.Empty;
	public string animation = string.Empty;

	int[] _innerRingAry;
	public int[] innerRingAry
	{
		get
		{
			if (_innerRingAry == null)
			{
				// An empty inner-ring string gives an empty array instead of a parse failure; the
				// outer ring below follows the same rule.
				if (string.IsNullOrEmpty(obstaclen))
				{
					_innerRingAry = new int[0];
				}
				else
				{
					string[] aryStr = obstaclen.Split(',');
					_innerRingAry = Array.ConvertAll<string, int>(aryStr, int.Parse);
				}				
			}
			return _innerRingAry;
		}
	}

	int[] _outerRingAry;
	public int[] outerRingAry
	{
		get
		{
			if (_outerRingAry == null)
			{
				if (string.IsNullOrEmpty(obstacle))
				{
					_outerRingAry = new int[0];
				}
				else
				{
					string[] aryStr = obstacle.Split(',');
					_outerRingAry = Array.ConvertAll<string, int>(aryStr, int.Parse);
				}				
			}
			return _outerRingAry;
		}
	}

	//多个类型动画
	int[] _clipAry;
	/// <summary>
	/// Unlike the ring arrays, an empty animation string is not special-cased: it splits into one
	/// empty entry, which int.Parse rejects.
	/// </summary>
	public int[] clipAry
	{
		get
		{
			if (_clipAry == null)
			{
				string[] aryStr = animation.Split(',');
				_clipAry = Array.ConvertAll<string, int>(aryStr, int.Parse);
			}
			return _clipAry;
		}
	}

	//内环柱子，一个柱子存储结构库
	int[] pillarAry;
	/// <summary>
	/// Every read picks a fresh random entry, so with shape "3,7" two reads can return 3 and then
	/// 7.
	/// </summary>
	public int pillarId
	{
		get
		{
			if (pillarAry == null)
			{
				string[] aryStr = shape.Split(',');
				pillarAry = Array.ConvertAll<string, int>(aryStr, int.Parse);
			}
			return pillarAry[UnityEngine.Random.Range(0, pillarAry.Length)];
		}
	}

	//内环是否存在
	//此处随机
	public bool showInnerRing
	{
		get
		{
			// Range over ints excludes 101, giving 0..100; with probability 30, 30 of 101 outcomes
			// pass (about 29.7%), 0 never passes and 101 or more always does.
			int ran = UnityEngine.Random.Range(0, 101);
			return ran<probability;
		}
	}
}

/// <summary>
/// 环数据
/// </summary>
[Serializable]
public class AnnulusData : Data
{
	public string ring = string.Empty;
	public string clip = string.Empty;

	//环的分布
	int[] _annulusAry;
	public int[] annulusAry
	{
		get
		{
			if (_annulusAry == null)
			{
				string[] aryStr = ring.Split(',');
				_annulusAry = Array.ConvertAll<string, int>(aryStr, int.Parse);
			}
			return _annulusAry;
		}
	}

	//动画的分布,随机运用一个类型动画
	int[] clipAry;
	/// <summary>
	/// Like pillarId, each read picks a random entry from the parsed list.
	/// </summary>
	public int clipId
	{
		get
		{
			if (clipAry == null)
			{
				string[] aryStr = clip.Split(',');
				clipAry = Array.ConvertAll<string, int>(aryStr, int.Parse);
			}

			return clipAry[UnityEngine.Random.Range(0, clipAry.Length)];
		}
	}
}

/// <summary>
/// 柱子数据，一个柱子可以放不同的模型
/// </summary>
[Serializable]
public class PillarData : Data
{
	public string life = string.Empty;
	public string model = string.Empty;
	public string head = string.Empty;
	public string hlife = string.Empty;

	public int rotate;
	public int move;
	public int cycleid;

	int[] lifeAry;
	public int basicLife
	{
		get
		{
			if (lifeAry == null)
			{
				string[] aryStr = life.Split(',');
				lifeAry = Array.ConvertAll<string, int>(aryStr, int.Parse);
			}
			
			// life holds "min,max" and the integer Range excludes max, so "10,20" yields 10 to 19;
			// equal bounds return that bound.
			return UnityEngine.Random.Range(lifeAry[0], lifeAry[1]);
		}
	}
	
	ModelStruct[] _modelStructAry;
	public ModelStruct[] modelStructAry
	{
		get
		{
			if (_modelStructAry == null)
			{
				// model holds "modelId,materialId" pairs separated by ':', e.g. "2,5:3,1" gives
				// two structs, (2,5) and (3,1).
				string[] aryStr = model.Split(':');
				_modelStructAry = new ModelStruct[aryStr.Length];
				for (int i = 0; i < _modelStructAry.Length; i++) {
					string[] strAry = aryStr[i].Split(',');
					ModelStruct mS = new ModelStruct ();
					mS.modelId = int.Parse (strAry [0]);
					mS.materialId = int.Parse (strAry [1]);
					_modelStructAry [i] = mS;
				}
			}
			return _modelStructAry;
		}
	}

	//柱子头部模型
	int[] _headModelAry;
	public int[] headModelAry
	{
		get
		{
			if (_headModelAry == null)
			{
				string[] aryStr = head.Split(',');
				_headModelAry = Array.ConvertAll<string, int>(aryStr, int.Parse);
			}
			return _headModelAry;
		}
	}

	int[] _headLifeAry;
	public int[] headLifeAry
	{
		get
		{
			if (_headLifeAry == null)
			{
				string[] aryStr = hlife.Split(',');
				_headLifeAry = Array.ConvertAll<string, int>(aryStr, int.Parse);
			}
			return _headLifeAry;
		}
	}
}

/// <summary>
/// 障碍循环体 行走
/// </summary>
[Serializable]
public class CycleData : Data
{
    public string property = string.Empty;
    public int reverse;
	
	public bool isReverse
	{
		get
		{
			// Only the value 1 counts as reversed; any other number is forward.
			return reverse.Equals(1);
		}
	}
    
    TMStruct[] _tmDataAry;
	/// <summary>
	/// 获取坐标数据
	/// </summary>
	public TMStruct[] tmDataAry
    {
        get
        {
            if (_tmDataAry == null)
            {
                //格式 x,y:x,y#
                string[] strAry = property.Split('#');
                // Each '#' segment reads "x,a:b" and every number is scaled by 0.01, so
                // "50,200:100" gives localPos.x 0.5, z 0 and scale (2,1,1).
                _tmDataAry = new TMStruct[strAry.Length];

                //每一段的坐标
                for (int i = 0; i < _tmDataAry.Length; i++)
                {
                    TMStruct st;
                    st = new TMStruct();
                    string[] a1 = strAry[i].Split(',');

                    int x;
                    // A failed TryParse leaves 0 and only logs, but a segment lacking ',' or ':'
                    // still throws when indexed.
                    if (!int.TryParse(a1[0], out x))
                    {
                        Debug.Log("转换错误  " + property);
                    }
                    //左右位置 x=0
                    st.localPos.x = x * 0.01f;
                    st.localPos.z = 0;

                    //坐标
                    string[] a2 = a1[1].Split(':');

                    float f;
                    if (!float.TryParse(a2[0], out f))
                    {
                        Debug.Log("转换错误  " + a2);
                    }
                    f *= 0.01f;

                    float f2;
                    if (!float.TryParse(a2[1], out f2))
                    {
                        Debug.Log("转换错误  " + a2);
                    }
                    f2 *= 0.01f;

                    //考虑到缩放时,坐标有变化，所以需要设置
                    st.scale = new Vector3(f, 1, f2);

					_tmDataAry[i] = st;
                }
            }
            return _tmDataAry;
        }
    }
}
