/*
 * Plays legacy Animation clips forward or backward and runs a callback when playback ends. While
 * that wait runs, a transparent full-screen Image under OSGame/GameCanvas is shown so it catches
 * UI raycasts. Only one wait is tracked at a time: a request made during another still starts its
 * clip, but its callback is dropped. The shade is created on first use and switched on and off
 * through isPlayIng.
 */
using System.Collections;
using System.Collections.Generic;
using SolmeRix;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

namespace SolmeRix
{
	public class AnimationExtend : BaseManage<AnimationExtend>
	{
		bool _isPlayIng;
		GameObject _shadeGo;

		bool isPlayIng {
			get {
				return _isPlayIng;
			}
			set {
				_isPlayIng = value;
				shadeGo.SetActive (_isPlayIng);
			}
		}

		GameObject shadeGo {
			get {
				if (_shadeGo == null) {
					_shadeGo = new GameObject ("WindowShade");
					// If this path is missing, Find returns null and reading .transform throws.
					Transform parent = GameObject.Find ("OSGame/GameCanvas").transform;
					_shadeGo.transform.SetParent (parent);
					
					Image img = _shadeGo.AddComponent<Image> ();
					img.color = new Color (1, 1, 1, 0);

					RectTransform rectTf = _shadeGo.GetComponent<RectTransform> ();
					rectTf.anchorMin = Vector2.zero;
					rectTf.anchorMax = Vector2.one;
					rectTf.offsetMax = Vector2.zero;
					rectTf.offsetMin = Vector2.zero;
				}
				return _shadeGo;
			}
		}

		public void playAnimation(Animation anm,string clip,Action callBack = null)
		{
			anm [clip].normalizedTime = 0;
			anm [clip].speed = 1;
			anm.Play (clip);
			
			waitForTheAnimationToFinish (anm, callBack);
		}

		public void reversePlayAnimation(Animation anm,string clip,Action callBack = null)
		{
			// Starting at the clip's end with speed -1 runs it back to its first frame.
			anm [clip].normalizedTime = 1;
			anm [clip].speed = -1;
			anm.Play (clip);
			waitForTheAnimationToFinish (anm, callBack);
		}

		void waitForTheAnimationToFinish(Animation anm,Action callBack)
		{
			//确保只有一个动画在运行
			//播放中
			if (isPlayIng)
			{
				return;
			}
			StartCoroutine (updateAnimation (anm, callBack));
		}

		IEnumerator updateAnimation(Animation anm,Action callBack)
		{	
			//正在播放动画
			isPlayIng = true;
			// This polls every frame until no clip on the component is playing, not only the one
			// started here, or until the component is destroyed, which drops the callback.
			while (anm != null && anm.isPlaying) {
				yield return null;
			}

			if (callBack != null && anm != null)
			{
				callBack();
			}
			isPlayIng = false;
		}
	}
}
