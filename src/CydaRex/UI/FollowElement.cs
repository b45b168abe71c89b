using System;
using UnityEngine;

namespace CydaRex.UI
{
    /// <summary>
    /// Moves the element onto its follow target every frame, or onto the cursor when there is no
    /// target.
    /// </summary>
    public class FollowElement : MonoBehaviour
    {
        [Serializable]
        public class FollowDatas
        {
            public Transform FollowTarget;
            public bool OffsetAffectedByScale;
        }

        [SerializeField]
        private FollowDatas followDatas = new FollowDatas();

        private FollowDatas overrideFollowDatas;

        public event Action OnPositionChanged = () => { };

        /// <summary>
        /// The datas given to ChangeFollowDatas, or the serialized ones when none were given.
        /// </summary>
        public FollowDatas CurrentFollowDatas => overrideFollowDatas ?? followDatas;

        public void ChangeFollowDatas(FollowDatas newFollowDatas)
        {
            overrideFollowDatas = newFollowDatas;
        }

        public virtual void AutoMove()
        {
            SetPosition(CurrentFollowDatas.FollowTarget != null ? CurrentFollowDatas.FollowTarget.position : Input.mousePosition);
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
            OnPositionChanged?.Invoke();
        }

        protected virtual void Update()
        {
            AutoMove();
        }
    }
}
