/*
 * Lays children out in columns 568 units wide, at least one and at most three, with one routine
 * serving both measure and arrange. Column 0 takes one visible child each time it is reached. In
 * later columns a child stays only if it fits in the height by which the previous column extends
 * below the current one; otherwise it moves right, wrapping to column 0. Collapsed children take
 * no space. In arrange, the children of the rightmost column used stretch to the right edge, and
 * each column's last child stretches to the bottom. Border children get separator lines offset by
 * matching negative margins.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View {
    public class CustomLayoutPanel : Panel {
        private const double COLUMN_WIDTH = 568;
        private const int MAX_COLUMNS = 3;
        private const int BORDER_WIDTH = 2;
        /// <summary>
        /// Each thickness pairs with a negative margin of the same width below, so a Border's line
        /// overlaps its neighbour instead of adding to the column.
        /// </summary>
        private Thickness no_line = new Thickness(0, 0, 0, 0);
        private Thickness left_only = new Thickness(BORDER_WIDTH, 0, 0, 0);
        private Thickness bottom_only = new Thickness(0, 0, 0, BORDER_WIDTH);
        private Thickness left_and_bottom = new Thickness(BORDER_WIDTH, 0, 0, BORDER_WIDTH);
        private Thickness mgn_no_line = new Thickness(0, 0, 0, 0);
        private Thickness mgn_left_only = new Thickness(-BORDER_WIDTH, 0, 0, 0);
        private Thickness mgn_bottom_only = new Thickness(0, 0, 0, -BORDER_WIDTH);
        private Thickness mgn_left_and_bottom = new Thickness(-BORDER_WIDTH, 0, 0, -BORDER_WIDTH);

        public string PanelName { get; set; }

        /// <summary>
        /// A child counts as collapsed when it is Collapsed or when the StackPanel that
        /// GetChildOfType returns is. &amp;&amp; binds tighter than ||, so the child's own state is
        /// tested even without a StackPanel. Exceptions are logged and the child is treated as
        /// visible.
        /// </summary>
        private bool IsStackPanelCollapsed(UIElement child) {
            bool isCollapsed = false;
            try {
                StackPanel stackPanel = ScrollViewerAttachmentBehavior.GetChildOfType<StackPanel>(child);

                if (stackPanel != null && stackPanel.Visibility == Visibility.Collapsed || child.Visibility == Visibility.Collapsed) {
                    isCollapsed = true;
                }
            } catch (Exception ex) {
                Model.Logger.Current.Exception(ex);
            }
            return isCollapsed;
        }

        /// <summary>
        /// Shared so both passes place children identically. Measuring sizes each child at column
        /// width and full height and returns the tallest column; arranging places children and
        /// returns the final size.
        /// </summary>
        private System.Windows.Size CalculatePanelSize(in Size availableSize, in bool isMeasure) {
            int maxColumns;
            // Example: width 1200 gives (int)(1200 / 568) = 2 columns; 1704 or more gives 3; below
            // 568 still 1.
            if (availableSize.Width >= (COLUMN_WIDTH * MAX_COLUMNS)) {
                maxColumns = MAX_COLUMNS;
            } else if (availableSize.Width >= COLUMN_WIDTH) {
                maxColumns = (int)(availableSize.Width / COLUMN_WIDTH);
            } else {
                maxColumns = 1;
            }
            int currentColumn = 0;
            int maxUsedColumn = 0;
            bool isFirst = true;
            double[] columnsTopMargins = new double[MAX_COLUMNS];
            double[] columnsHeights = new double[MAX_COLUMNS];
            UIElement[] lastItinColumn = new UIElement[MAX_COLUMNS];
            // Children placed in the rightmost column used so far, with their column and top.
            // Reaching a new rightmost column clears it, and children that wrap back to lower
            // columns are never added.
            var lastChildrenInfoDict = new Dictionary<UIElement, (int, double)>();
            var childSize = new Size(COLUMN_WIDTH, availableSize.Height);

            lastChildrenInfoDict.Clear();

            foreach (UIElement child in InternalChildren) {
                if (isMeasure) {
                    child.Measure(childSize);
                }

                if (!IsStackPanelCollapsed(child)) {
                    //① 「前に置かれたアイテムの高さ」が「今置こうとしてるアイテムの高さ」より大きいとき
                    //② 「前に置かれたアイテムの高さ」が「無い場合 + 新規の列を増やす」際に次の列に置かれ、2列目以降の処理。つまり、isFirstがfalseのとき。
                    if ((!isFirst && currentColumn == 0)
                            || (currentColumn != 0 && ((columnsHeights[currentColumn - 1] - columnsHeights[currentColumn]) < child.DesiredSize.Height))) {
                        // Example with three columns: column 0 holds a 300-high child, so a
                        // 200-high child goes to column 1. An 80-high child stays there, since 300
                        // − 200 = 100 is not below 80. A 50-high child then moves on, since 300 −
                        // 280 = 20 < 50.
                        currentColumn++;
                        if (currentColumn >= maxColumns) {
                            // With a single column, every advance wraps straight back to 0.
                            currentColumn = 0;
                        }
                    }

                    if (maxUsedColumn < currentColumn) {
                        //新規の場合
                        maxUsedColumn = currentColumn;
                        lastChildrenInfoDict.Clear();
                        lastChildrenInfoDict.Add(child, (currentColumn, columnsHeights[currentColumn]));
                    } else if (maxUsedColumn == currentColumn) {
                        //既存の場合
                        lastChildrenInfoDict.Add(child, (currentColumn, columnsHeights[currentColumn]));
                    }
                }

                if (!isMeasure) {
                    if (!IsStackPanelCollapsed(child)) {
                        child.Arrange(new Rect(currentColumn * COLUMN_WIDTH, //Arrange位置はX座標
                                                columnsHeights[currentColumn],//Arrange位置はY座標
                                                COLUMN_WIDTH,
                                                child.DesiredSize.Height));
                    } else {
                        // Collapsed children are arranged into an empty rectangle.
                        child.Arrange(new Rect(0, 0, 0, 0));
                    }
                }

                // Only exact Border children get default separators: bottom line in column 0, left
                // and bottom elsewhere. The last child of each column is restyled after the loop.
                if (child.GetType() == typeof(Border)) {
                    Border childAsBorder = (Border)child;
                    if (currentColumn == 0) {
                        childAsBorder.BorderThickness = bottom_only;
                        childAsBorder.Margin = mgn_bottom_only;
                    } else {
                        childAsBorder.BorderThickness = left_and_bottom;
                        childAsBorder.Margin = mgn_left_and_bottom;
                    }
                }

                if (!IsStackPanelCollapsed(child)) {
                    //今置かれた列の最後のアイテムと上端位置を記憶
                    lastItinColumn[currentColumn] = child;
                    // Top of the latest child in this column, used later to stretch it down to the
                    // bottom.
                    columnsTopMargins[currentColumn] = columnsHeights[currentColumn];

                    //今置かれた列の高さを更新
                    columnsHeights[currentColumn] += child.DesiredSize.Height;

                    isFirst = false;
                }
            }

            Size measuredSize;
            if (isMeasure) {
                // The height is the tallest of the three column totals; unused columns stay at 0.
                measuredSize = new Size(availableSize.Width, Math.Max(columnsHeights[0], Math.Max(columnsHeights[1], columnsHeights[2])));
            } else {
                // Example: final width 1300 with two columns used gives a column-1 child a width
                // of 1300 − 568 = 732.
                foreach (KeyValuePair<UIElement, (int, double)> item in lastChildrenInfoDict) {
                    UIElement child = item.Key;
                    int column = item.Value.Item1;
                    double topMargin = item.Value.Item2;

                    child.Arrange(new Rect(column * COLUMN_WIDTH, //Arrange位置はX座標
                                            topMargin,//Arrange位置はY座標
                                            availableSize.Width - ((column) * COLUMN_WIDTH),
                                            child.DesiredSize.Height));
                }

                bool isFirst_end = true;
                // Scans right to left: the rightmost used column's last child gets the remaining
                // width, the others one column width. Each also fills down to the bottom. Example:
                // a top of 250 in a final height of 600 gives a height of 350.
                for (int i = maxColumns - 1; i >= 0; i--) {
                    if (lastItinColumn[i] != null) {
                        if (lastItinColumn[i].GetType() == typeof(Border)) {
                            Border lastItemAsBorder = (Border)lastItinColumn[i];
                            if (i == 0) {
                                lastItemAsBorder.BorderThickness = no_line;
                                lastItemAsBorder.Margin = mgn_no_line;
                            }
                            else {
                                lastItemAsBorder.BorderThickness = left_only;
                                lastItemAsBorder.Margin = mgn_left_only;
                            }
                        }

                        if (isFirst_end) {
                            lastItinColumn[i].Arrange(new Rect(i * COLUMN_WIDTH, //Arrange位置はX座標
                                                                columnsTopMargins[i],//Arrange位置はY座標
                                                                availableSize.Width - ((i) * COLUMN_WIDTH),
                                                                availableSize.Height - columnsTopMargins[i]));
                        }
                        else {
                            lastItinColumn[i].Arrange(new Rect(i * COLUMN_WIDTH, //Arrange位置はX座標
                                                                columnsTopMargins[i],//Arrange位置はY座標
                                                                COLUMN_WIDTH,
                                                                availableSize.Height - columnsTopMargins[i]));
                        }
                        isFirst_end = false;
                    }
                }

                // Arrange always claims the whole final size.
                measuredSize = new Size(availableSize.Width, availableSize.Height);
            }
            return measuredSize;
        }

        protected override System.Windows.Size MeasureOverride(Size availableSize) {
            bool isMeasure = true;
            return CalculatePanelSize(availableSize, isMeasure);
        }

        protected override Size ArrangeOverride(Size finalSize) {
            bool isMeasure = false;
            return CalculatePanelSize(finalSize, isMeasure);
        }

        /// <summary>
        /// 画面確認及びデバッグ用
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            return this.PanelName;
        }
    }
}
