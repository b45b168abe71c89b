/*
 * Shows the frame rate in a Text and/or TextMeshProUGUI on the same object. Update counts frames
 * until more than updateInterval seconds of real time have passed, then computes fps and frame
 * time, writes them to the labels, and starts a new interval. DebugManager.FpsEnabledChanged sets
 * the component's enabled flag, and OnEnable and OnDisable show or hide the labels to match.
 */
using CydaRex.Debugging;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CydaRex
{
	public class TPShowFPS : MonoBehaviour
	{
		private float		updateInterval				= 1;

		// Privates
		private Text		_labelUnity;
		private TextMeshProUGUI _labelTextMeshPro;

		private float		lastInterval				= 0; // Last interval end time
		private int			frames						= 0; // Frames over current interval
		private float		fps							= 0; // Current FPS
		private float		ms							= 0; // Current ms
		private string		finalString;

		private void		Awake()
		{
			_labelUnity										= GetComponent<Text>();
			_labelTextMeshPro								= GetComponent<TextMeshProUGUI>();

			// Subscribed in Awake rather than OnEnable so the event can still re-enable the
			// component after it has been disabled.
			DebugManager.FpsEnabledChanged					+= TPDebug_FpsEnabledChanged;
		}
		private void		Start()
		{
			// Real time ignores Time.timeScale, so the rate is still measured when the game is
			// slowed or paused.
			lastInterval									= Time.realtimeSinceStartup;
			frames											= 0;
		}

		private void		OnEnable()
		{
			if (_labelUnity != null)
			{
				_labelUnity.enabled							= true;
			}
			if (_labelTextMeshPro != null)
			{
				_labelTextMeshPro.enabled					= true;
			}
		}	
		private void		OnDisable()
		{
			if (_labelUnity != null)
			{
				_labelUnity.enabled							= false;
			}
			if (_labelTextMeshPro != null)
			{
				_labelTextMeshPro.enabled					= false;
			}
		}

		private void		Update()
		{
			++frames;
			float time										= Time.realtimeSinceStartup;

			if (time > lastInterval + updateInterval)
			{
				// For example, 120 frames over 1.5 s gives "80.00FPS (12.5ms)".
				fps											= frames / (time - lastInterval);
				ms											= 1000.0f / Mathf.Max(fps, 0.00001f);
				finalString									= fps.ToString("f2") + "FPS (" + ms.ToString("f1") + "ms)";

				if (_labelUnity != null)
				{
					_labelUnity.text						= finalString;
				}
				if (_labelTextMeshPro != null)
				{
					_labelTextMeshPro.text					= finalString;
				}

				frames										= 0;
				lastInterval								= time;
			}
		}

		private void		OnDestroy()
		{
			DebugManager.FpsEnabledChanged					-= TPDebug_FpsEnabledChanged;
		}
		private void		TPDebug_FpsEnabledChanged(bool fpsEnabled)
		{
			enabled											= fpsEnabled;
		}
	}
}
