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
			// Subscribing in Awake and unsubscribing in OnDestroy keeps the handler attached while
			// disabled.
			Localizer.onLocalize += this.OnLocalize;
		}

		private void OnDestroy()
		{
			Localizer.onLocalize -= this.OnLocalize;
		}

		private void OnEnable()
		{
			// Skips the first enable, which runs before Start; Start localizes then.
			if (this.isStarted)
			{
				this.OnLocalize();
			}
		}

		protected virtual void OnLocalize()
		{
			// Falls back to the label's current text as the key, so the authored text serves as
			// the lookup key.
			if (string.IsNullOrEmpty(this.key) && this.Label != null)
			{
				this.key = this.Label.text;
			}
			if (!string.IsNullOrEmpty(this.key))
			{
				this.Value = Localizer.Get(this.key);
			}
		}

		private void Start()
		{
			this.isStarted = true;
			this.OnLocalize();
		}

		[SerializeField]
		protected string key;

		private bool isStarted;

		protected TMP_Text label;

		public TMP_Text Label
		{
			get
			{
				if (this.label == null)
				{
					this.label = base.GetComponent<TMP_Text>();
				}
				return this.label;
			}
		}

		public string Value
		{
			set
			{
				// Empty or null results are ignored, keeping the existing text.
				if (!string.IsNullOrEmpty(value) && this.Label != null)
				{
					this.Label.text = value;
				}
			}
		}
	}
}
