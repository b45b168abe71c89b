/*
 * Replaces a TextMeshPro label's text with the Localizer translation of its key, both on Start and
 * on every Localizer.onLocalize event. An empty key falls back to the label's current text, which
 * then stays the key for all later lookups.
 */
using TMPro;
using UnityEngine;

namespace CydaRex.Localization
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(TMP_Text))]
	[AddComponentMenu("CydaRex/Localization/Localized Label")]
	public class LocalizedLabel : MonoBehaviour
	{
		private void Awake()
		{
			Localizer.onLocalize += OnLocalize;
		}

		private void OnDestroy()
		{
			Localizer.onLocalize -= OnLocalize;
		}

		private void OnEnable()
		{
			// Before Start has run, this skips so that Start does the first lookup; re-enabling
			// the label afterwards looks the text up again.
			if (isStarted)
			{
				OnLocalize();
			}
		}

		protected virtual void OnLocalize()
		{
			if (string.IsNullOrEmpty(key) && Label != null)
			{
				key = Label.text;
			}
			if (!string.IsNullOrEmpty(key))
			{
				Value = Localizer.Get(key);
			}
		}

		private void Start()
		{
			isStarted = true;
			OnLocalize();
		}

		[SerializeField]
		protected string key;

		private bool isStarted;

		protected TMP_Text label;

		public TMP_Text Label
		{
			get
			{
				if (label == null)
				{
					label = GetComponent<TMP_Text>();
				}
				return label;
			}
		}

		public string Value
		{
			set
			{
				// An empty translation is ignored, so the label keeps its current text.
				if (!string.IsNullOrEmpty(value) && Label != null)
				{
					Label.text = value;
				}
			}
		}
	}
}
