/*
 * Positions a tooltip-like element beside its follow target, or beside the mouse pointer when
 * there is no target, on a chosen side. AutoMove adds two offsets. GetDirectionOffset pushes the
 * element off the side given by Direction, using the reference RectTransform's size and pivot plus
 * any per-direction tweak. GetAlignmentOffset slides the element along that side according to
 * TooltipAlignment. Direction and TooltipAlignment change only through ChangeDirection and
 * ChangeTooltipAlignment, and the next AutoMove call reads them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace CydaRex.UI
{
    public class DirectedFollowElement : FollowElement
    {
        /*Fields & Properties*/

        [SerializeField]
        [FormerlySerializedAs("leftRightAlignmentRange")]
        private Vector2 leftRightOffsetAlignmentRange = Vector2.zero;

        /// <summary>
        /// Added to the half-height ends of the vertical slide used for Left and Right: x shifts
        /// the alignment-0 end and y the alignment-1 end. leftRightOffsetAlignmentRange does the
        /// same for the horizontal slide used by Top and Bottom.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("bottomTopAlignmentRange")]
        private Vector2 bottomTopOffsetAlignmentRange = Vector2.zero;

        /// <summary>
        /// Raised only when ChangeDirection gets a value different from the current one; the empty
        /// default delegate lets Invoke run with no subscribers.
        /// </summary>
        public event Action<Direction> OnDirectionChanged = delegate (Direction a) { };

        public Direction Direction { get; private set; } = Direction.Bottom;
        /// <summary>
        /// Position along the side, from 0 to 1, fed into Mathf.Lerp in GetAlignmentOffset; 0.5
        /// centers the element.
        /// </summary>
        public float TooltipAlignment { get; private set; } = 0.5f;

        /// <summary>
        /// Its sizeDelta and pivot drive both offsets, so it must be assigned before AutoMove runs.
        /// </summary>
        [SerializeField]
        private RectTransform refRectTransform;

        /// <summary>
        /// Optional extra offset per direction; GetDirectionOffset adds the first entry whose
        /// Direction matches.
        /// </summary>
        [SerializeField]
        private List<DirectionalOffset> directionalOffsets;



        /*Methods*/

        public override void AutoMove()
        {
            Vector3 offset = GetDirectionOffset();
            offset += GetAlignmentOffset();

            // If there's no follow target but the tooltip still follow elements.
            // We follow the cursor.

            if (CurrentFollowDatas.FollowTarget != null)
            {
                // The combined offset is subtracted from the target position, scaled by
                // lossyScale.x when the follow data asks for it; that single x factor scales every
                // axis.
                SetPosition(CurrentFollowDatas.FollowTarget.position -
                         (CurrentFollowDatas.OffsetAffectedByScale ?
                         offset * transform.lossyScale.x :
                         offset));
            }
            else
            {
                // Without a target, the offset is added to the screen-space mouse position and is
                // never scaled.
                SetPosition(Input.mousePosition + offset);
            }
        }

        /// <summary>
        /// Set the alignment offset.
        /// </summary>
        public Vector3 GetAlignmentOffset()
        {

            float startRange, endRange;
            Vector2 refRectTransformSizeDelta = refRectTransform.sizeDelta;

            switch (Direction)
            {
                case Direction.Top:
                case Direction.Bottom:
                    {
                        // Example: width 200 with a zero range gives start 100 and end -100, so
                        // alignment 0 yields x 100, 0.5 yields 0 and 1 yields -100.
                        startRange = refRectTransformSizeDelta.x / 2 * 1 + leftRightOffsetAlignmentRange.x;
                        endRange = refRectTransformSizeDelta.x / 2 * -1 + leftRightOffsetAlignmentRange.y;
                        return new Vector3(Mathf.Lerp(startRange, endRange, TooltipAlignment), 0, 0);

                    }
                case Direction.Left:
                case Direction.Right:
                    {
                        startRange = refRectTransformSizeDelta.y / 2 * 1 + bottomTopOffsetAlignmentRange.x;
                        endRange = refRectTransformSizeDelta.y / 2 * -1 + bottomTopOffsetAlignmentRange.y;
                        return new Vector3(0, Mathf.Lerp(startRange, endRange, TooltipAlignment), 0);
                    }
                // Direction.None and any other value give no slide.
                default:
                    return Vector2.zero;
            }
        }

        /// <summary>
        /// Set the direction offset.
        /// </summary>
        public Vector3 GetDirectionOffset()
        {
            Vector3 offset = Vector3.zero;
            DirectionalOffset directionalOffset = directionalOffsets.Find(x => x.Direction == Direction);

            Vector2 refRectTransformSizeDelta = refRectTransform.sizeDelta;
            Vector2 refRectTransformPivot = refRectTransform.pivot;
            switch (Direction)
            {
                // Each case uses size and pivot so that the element's edge, not its pivot, lands
                // on the chosen side, and the other axis is centered. Example for Left with size
                // (200, 100) and pivot (1, 0.5): x = -200 * 1 = -200 and y = -100 * 0 = 0.
                case Direction.Left:
                    offset = new Vector2(-refRectTransformSizeDelta.x * refRectTransformPivot.x,
                                        -refRectTransformSizeDelta.y * (refRectTransformPivot.y - 0.5f));
                    break;
                case Direction.Top:
                    offset = new Vector2(-refRectTransformSizeDelta.x * (refRectTransformPivot.x - 0.5f),
                                        (refRectTransformSizeDelta.y * (1 - refRectTransformPivot.y)));
                    break;
                case Direction.Right:
                    offset = new Vector2(refRectTransformSizeDelta.x * (1 - refRectTransformPivot.x),
                                        -refRectTransformSizeDelta.y * (refRectTransformPivot.y - 0.5f));
                    break;
                // Example for Bottom with size (200, 100) and pivot (0.5, 1): x = -200 * 0 = 0 and
                // y = -100 * 1 = -100.
                case Direction.Bottom:
                    offset = new Vector2(-refRectTransformSizeDelta.x * (refRectTransformPivot.x - 0.5f),
                                        -refRectTransformSizeDelta.y * refRectTransformPivot.y);
                    break;
            }

            // A matching entry is added on top. With no entry, the computed offset is returned as
            // is, which stays zero for a direction not handled above.
            if (directionalOffset != null)
                offset += directionalOffset.Offset;

            return offset;
        }

        /// <summary>
        /// Change the tooltip's direction. 
        /// </summary>
        public void ChangeDirection(Direction newDirection)
        {
            if (newDirection != Direction)
            {
                Direction = newDirection;
                OnDirectionChanged.Invoke(Direction);
            }
        }

        /// <summary>
        /// Change the tooltip's alignment (left-right, bottom-top based on direction)
        /// </summary>
        public void ChangeTooltipAlignment(float newTooltipAlignment)
        {
            // Changes smaller than Mathf.Epsilon are ignored, and no event is raised for
            // alignment.
            if (Math.Abs(newTooltipAlignment - TooltipAlignment) > Mathf.Epsilon)
            {
                TooltipAlignment = newTooltipAlignment;
            }
        }
    }

    /// <summary>
    /// Inspector-editable pair of a direction and the extra offset added when the element faces
    /// that direction.
    /// </summary>
    [Serializable]
    public class DirectionalOffset
    {
        [SerializeField]
        private Direction direction;
        public Direction Direction { get => direction; }
        public Vector3 Offset { get => offset; }

        [SerializeField]
        private Vector3 offset = Vector3.zero;
    }
}
