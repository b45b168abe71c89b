/*
 * Lays out child rects in a staggered grid: full rows of columnsCount cells alternate with rows of
 * one fewer cell shifted right by half a cell pitch, so each block of 2*columnsCount-1 children
 * fills two rows. Unity calls the input methods to size the group, then the Set methods to place
 * every child at the fixed cellSize.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CydaRex.Lib.Scripts.UI
{
    public class AlternatingGridLayoutGroup : LayoutGroup
    {
        [SerializeField]
        private Vector2 cellSize = new Vector2(100, 100);
        [SerializeField]
        private Vector2 spacing = Vector2.zero;
        [SerializeField]
        private int columnsCount = 2;

        public int ColumnsCount => columnsCount;

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();

            // Width covers columnsCount cells, or fewer when there are fewer children, with
            // spacing counted only between cells.
            int columnCount = Mathf.Min(columnsCount, rectChildren.Count);
            float totalMin = padding.horizontal + (cellSize.x + spacing.x) * columnCount - spacing.x;

            SetLayoutInputForAxis(totalMin, totalMin, -1, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            //rowCount remains integer but accounts for minus one element
            //since every two rows there is an alternating row with minus 1 element.
            int rowCount = Mathf.FloorToInt(((rectChildren.Count - 1) / (columnsCount * 2f - 1f)) * 2f) + 1;

            // With 2 columns and 5 children the row count is floor(4/3*2)+1 = 3; with no children
            // it is 0.
            float totalMin = padding.vertical + (cellSize.y + spacing.y) * rowCount - spacing.y;
            SetLayoutInputForAxis(totalMin, totalMin, -1, 1);
        }

        public override void SetLayoutHorizontal()
        {
            int count = rectChildren.Count;
            float xOffset = (cellSize.x + spacing.x) / 2f;
            for (int i = 0; i < count; i++)
            {
                int columnRepeat = columnsCount * 2 - 1;
                int columnCount = (i % columnRepeat) % columnsCount;

                // Child i sits in row floor(2i/(2c-1)), and odd rows are the short, shifted ones;
                // with 2 columns, child 2 gives floor(4/3) = 1, an offset row at column 0.
                bool altRow = (Mathf.FloorToInt(((float)i / columnRepeat) * 2f) % 2) == 1;

                var item = rectChildren[i];

                SetChildAlongAxis(item, 0, padding.left + (cellSize.x + spacing.x) * columnCount + (altRow ? xOffset : 0), cellSize.x);
            }
        }

        public override void SetLayoutVertical()
        {
            int count = rectChildren.Count;
            for (int i = 0; i < count; i++)
            {
                int rowRepeat = columnsCount * 2 - 1;
                int rowCount = Mathf.FloorToInt(i / (float)rowRepeat * 2f);

                SetChildAlongAxis(rectChildren[i], 1, padding.top + (cellSize.y + spacing.y) * rowCount, cellSize.y);
            }
        }
    }
}
