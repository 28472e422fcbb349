/*
 * Converts enum types to arrays or lists of their values, picks a random member, and maps an
 * underlying integer or a member name back to a member. The integer lookup checks Enum.IsDefined
 * first and returns default(T) with a log when the value has no name, while the name lookup lets
 * Enum.Parse throw on unknown names.
 */
using System.Collections.Generic;
using UnityEngine;
using SolmeRix;
using System;

namespace SolmeRix
{
	/// <summary>
	/// 枚举扩展
	/// </summary>
	public class EnumExtend : SingleClass<EnumExtend>
	{

		public EnumExtend() { }

		public T[] EnumToAry<T>()
		{
			// GetValues returns an array of the enum's own type, so the cast succeeds; a non-enum
			// T makes GetValues throw.
			return Enum.GetValues(typeof(T)) as T[];
		}

		public List<T> EnumToList<T>()
		{
			return new List<T>(EnumToAry<T>());
		}

        public T GetRandomEnumMember<T>()
        {
            T[] ary = EnumToAry<T>();
            // The integer Range excludes its upper bound, so every index from 0 to Length-1 is
            // equally likely.
            return ary[UnityEngine.Random.Range(0, ary.Length)];
        }

        /// <summary>
        /// 用枚举的常数获取枚举
        /// </summary>
        /// <param name="constantValue">枚举标识值</param>
        public T GetEnumMember<T>(int constantValue)
        {
            T Result = default(T);
            if (Enum.IsDefined(typeof(T), constantValue))//检测给定的值是否为给定枚举的一个命名常数
            {
                // The number is passed as text, and Enum.Parse accepts numeric strings, so "2"
                // resolves to the member whose value is 2.
                Result = GetEnumMember<T>(constantValue.ToString());
            }
            else
            {
                UnityEngine.Debug.Log("不存在具有指定值的常数");
            }
            return Result;
        }

        /// <summary>
        /// 用枚举的名获取枚举
        /// </summary>
        /// <param name="memberName">枚举名字</param>
        public T GetEnumMember<T>(string memberName)
        {
            return (T)Enum.Parse(typeof(T), memberName);
        }
	}
}
