/*
 * Implements a combobox-style control: the closed box shows the selected item next to a gray arrow
 * square, and a left click opens a list beneath it. The list shows at most seven rows and is
 * scrolled by an embedded vertical scrollbar when there are more items. render both draws the
 * control and records the arrow, list and row rectangles that the mouse handlers later hit-test,
 * so hit-testing always reflects the last paint. Opening and closing go through activate and
 * deactivate, which set the list flag, request layout and render, and register this control as the
 * single active control on CustomControlsAttributes. Picking an item stores the index and raises
 * SelectedIndexChanged.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using pelrora.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace pelrora.CustomControls
{
    /// <summary>
    /// Carries the newly selected index to SelectedIndexChanged handlers; the value is fixed at
    /// construction.
    /// </summary>
    internal class DropdownListSelectedIndexEventArgs : EventArgs
    {
        public DropdownListSelectedIndexEventArgs(int selectedIndex)
        {
            m_selectedIndex = selectedIndex;
        }

        public int selectedIndex
        {
            get
            {
                return m_selectedIndex;
            }
        }

        private int m_selectedIndex;
    }

    /// <summary>
    /// Mimics the behaior of a combobox
    /// </summary>
    internal class CustomDropdownListControl : CustomControl
    {
        /// <summary>
        /// Raised by selectIndex, and so also by the selectedIndex and selectedItem setters, and by
        /// a click on a list row. It fires even when the new index equals the current one.
        /// </summary>
        public event EventHandler<DropdownListSelectedIndexEventArgs> SelectedIndexChanged;

        /// <summary>
        /// Width of the gray arrow square at the right of the closed box; it is also subtracted
        /// from the text area.
        /// </summary>
        private const float DROPDOWN_ARROW_SIZE = 24;

        /// <summary>
        /// Vertical gap between list rows, also added above the first row and below the last.
        /// </summary>
        private const float DROPDOWN_ITEM_BUFFER_PX = 2;

        /// <summary>
        /// Number of rows visible at once; having more items than this makes the scrollbar appear.
        /// </summary>
        private const int DROPDOWN_MAX_ITEMS = 7;

        /// <summary>
        /// Scrollbar width including the border; the drawn scrollbar is this value minus the border
        /// pen width.
        /// </summary>
        private const float DROPDOWN_SCROLL_WIDTH = 12;

        public CustomDropdownListControl(string name) : base(name, 130, 16)
        {
            // The scrollbar starts with zero size; render gives it real bounds on each paint where
            // the open list needs it.
            m_scrollbar = new CustomVerticalScrollbarControl("vScroll", 0, 0)
            {
                // mimic folder browser behaviour (which scrolls 7 elements at a time)
                largeStep = 7
            };
            // Scrollbar redraw requests are forwarded, so the host repaints this control as a
            // whole.
            m_scrollbar.RenderRequested += handleScrollbarRenderRequest;
        }

        public Font font { get; set; } = new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Bold);

        public Brush brush { get; set; } = Brushes.Black;

        public StringAlignment textAlignment { get; set; } = StringAlignment.Center;

        /// <summary>
        /// Reading gives an empty string when nothing is selected. Writing throws
        /// InvalidOperationException when the text matches no item.
        /// </summary>
        public string selectedItem
        {
            get
            {
                return getCurrentItem();
            }
            set
            {
                selectItem(value);
            }
        }

        /// <summary>
        /// Read-only view over the live list, so later addItem or clearItems calls show through it.
        /// </summary>
        public IReadOnlyList<string> items
        {
            get
            {
                return m_items.AsReadOnly();
            }
        }

        /// <summary>
        /// -1 means nothing is selected. Setting throws IndexOutOfRangeException above the last
        /// index; only that upper bound is checked.
        /// </summary>
        public int selectedIndex
        {
            get
            {
                return m_selectedIndex;
            }
            set
            {
                selectIndex(value);
            }
        }

        /// <summary>
        /// While the list is open, the area covers the box plus the list drawn below it, so layout
        /// and hit-testing see the whole open control.
        /// </summary>
        public override RectangleF extendedBounds
        {
            get
            {
                if (!m_showDropdownList) return actualBounds;

                return RectangleF.Union(actualBounds, m_dropdownListBounds);
            }
        }

        internal void addItem(string item)
        {
            // Items are appended with no duplicate check; selectItem picks the first entry with
            // equal text.
            m_items.Add(item);

            // Keeps the scrollbar range equal to the item count.
            updateScrollbar();
        }

        internal void clearItems()
        {
            // Clearing also drops the selection and the scroll position, so stale indices never
            // point into the new list.
            m_items.Clear();

            m_selectedIndex = -1;

            resetScrollBar();

            requestRender(this, EventArgs.Empty);
        }

        internal void selectItem(string item)
        {
            for (int i = 0; i < m_items.Count; i++)
            {
                if (m_items[i] == item) {
                    selectIndex(i);
                    return;
                }
            }

            // When no item matches, the selection stays unchanged.
            throw new InvalidOperationException("Item " + item + " does not exist on the list.");
        }

        // reset the scroll position
        private void resetScrollBar()
        {
            m_scrollbar.value = 0;
        }

        // sync parameters
        private void updateScrollbar()
        {
            m_scrollbar.maxValue = m_items.Count;
        }

        private void handleScrollbarRenderRequest(object sender, EventArgs e)
        {
            requestRender(sender, e);
        }

        internal override void render(Graphics graphics)
        {
            var bounds = actualBounds;

            // reset
            m_dropdownArrowGrayBounds = actualBounds;
            // The arrow square takes the box's height and a width of DROPDOWN_ARROW_SIZE, then
            // sits flush with the right edge: for a 130-wide box at X = 0 it spans 106 to 130.
            m_dropdownArrowGrayBounds.Width = DROPDOWN_ARROW_SIZE;

            CustomControlGraphics.drawFilledRectangleWithBorder(graphics, bounds, Brushes.White, CustomControlGraphics.BLACK_BORDER_STANDARD, 0.8f);

            // dropdown gray square
            m_dropdownArrowGrayBounds.X = actualBounds.X + (actualBounds.Width - m_dropdownArrowGrayBounds.Width);

            CustomControlGraphics.drawFilledRectangleWithBorder(graphics, m_dropdownArrowGrayBounds, Brushes.Gray, CustomControlGraphics.BLACK_BORDER_STANDARD, 0);

            // dropdown triangle
            graphics.FillPolygon(Brushes.Black, getDropdownArrowPoints(m_dropdownArrowGrayBounds));

            // draw the text
            StringFormat format = new StringFormat();

            format.Alignment = textAlignment;
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;

            // The font is scaled once and used for both measuring and drawing, so row height and
            // text size agree.
            var adjustedFont = CustomControlGraphics.adjustFontScale(font);

            // Only the line height of a sample string is used; it sets the height of the text
            // strip and of every list row.
            float stringHeight = graphics.MeasureString("TestString", adjustedFont).Height;

            // inset very slightly
            RectangleF dropdownBounds = actualBounds;
            // The text strip leaves out the arrow square and 2 pixels per side, so a 130-wide box
            // gives 130 - 24 - 4 = 102 pixels. It starts 2 pixels in and is centered vertically on
            // the box.
            dropdownBounds.Width = actualBounds.Width - m_dropdownArrowGrayBounds.Width - 4;
            dropdownBounds.X += 2;
            dropdownBounds.Height = stringHeight;
            dropdownBounds.Y = actualBounds.Y + (actualBounds.Height / 2) - (dropdownBounds.Height / 2);

            graphics.DrawString(selectedItem, adjustedFont, brush, dropdownBounds, format);

            if (m_showDropdownList)
            {
                // number of elements to show on the list at a time
                int targetElems = Math.Min(DROPDOWN_MAX_ITEMS, Math.Max(1, m_items.Count));

                // targetElems is at least 1, so an empty list still shows one blank row, and at
                // most 7. With a row height of 12 and ten items, seven rows show and the list is
                // 12 * 7 + 2 * 8 = 100 pixels tall.
                float listHeight = stringHeight * targetElems + DROPDOWN_ITEM_BUFFER_PX * (targetElems + 1);

                // draw the dropdown list
                m_dropdownListBounds = actualBounds;
                // Starting one border width above the box's bottom makes the list's top border
                // overlap the box's bottom border.
                m_dropdownListBounds.Y = actualBounds.Bottom - CustomControlGraphics.BLACK_BORDER_STANDARD.Width;
                m_dropdownListBounds.Height = listHeight;

                CustomControlGraphics.drawFilledRectangleWithBorder(graphics, m_dropdownListBounds, Brushes.White, CustomControlGraphics.BLACK_BORDER_STANDARD, 0);

                m_dropdownListItemsBounds = m_dropdownListBounds;

                // With ten items and seven rows the scrollbar shows; with seven or fewer items it
                // stays hidden.
                m_showScrollbar = targetElems < m_items.Count;

                // calculate scroll bounds
                if (m_showScrollbar)
                {
                    RectangleF scrollbarBounds = m_dropdownListBounds;

                    // The scrollbar sits inside the list's right border and spans the list's
                    // height minus the top and bottom borders.
                    scrollbarBounds.Width = DROPDOWN_SCROLL_WIDTH - CustomControlGraphics.BLACK_BORDER_STANDARD.Width;
                    scrollbarBounds.Height -= CustomControlGraphics.BLACK_BORDER_STANDARD.Width * 2;
                    scrollbarBounds.Y = m_dropdownListBounds.Y + CustomControlGraphics.BLACK_BORDER_STANDARD.Width;
                    scrollbarBounds.X = m_dropdownListBounds.X + m_dropdownListBounds.Width - 
                        scrollbarBounds.Width - CustomControlGraphics.BLACK_BORDER_STANDARD.Width;

                    // The bounds are set before the row area is narrowed by the scrollbar's width,
                    // so the rows end where the scrollbar begins.
                    m_scrollbar.setBounds(scrollbarBounds);
                    // maxValue is synced again on each paint, in addition to the sync in addItem.
                    m_scrollbar.maxValue = m_items.Count;

                    // deduct the scrollbar width
                    m_dropdownListItemsBounds.Width -= m_scrollbar.actualBounds.Width;

                    m_scrollbar?.render(graphics);
                }

                // The row area moves in by the border width on each side, so highlights do not
                // cover the border.
                m_dropdownListItemsBounds.Inflate(-CustomControlGraphics.BLACK_BORDER_STANDARD.Width, -CustomControlGraphics.BLACK_BORDER_STANDARD.Width);

                float currHeight = m_dropdownListItemsBounds.Y;

                // Row rectangles are rebuilt on each open paint;
                // mouseLocationIsOnWhichDropdownItem hit-tests against them.
                m_dropdownItemsBounds = new RectangleF[targetElems];

                // the index of the scrollbar value we should start rendering from
                int startIndex = m_scrollbar.value;

                // Row i shows the item at the scrollbar value plus i, so with the scrollbar at 3
                // the first row shows item 3.
                for (int i = 0; i < targetElems; i++)
                {
                    m_dropdownItemsBounds[i] = m_dropdownListItemsBounds;

                    m_dropdownItemsBounds[i].Y = currHeight;
                    m_dropdownItemsBounds[i].Height = stringHeight;

                    // handle text highlight
                    var indexToConsider = startIndex + i;

                    // The highlight compares item indices, not row positions, so it follows the
                    // hovered item's index.
                    if (m_highlightedIndex == indexToConsider)
                    {
                        graphics.FillRectangle(Brushes.Cyan, m_dropdownItemsBounds[i]);
                    }

                    // Rows past the last item stay blank; this happens when the scroll value
                    // leaves fewer than targetElems items.
                    if (indexToConsider < items.Count)
                    {
                        graphics.DrawString(items[startIndex + i], adjustedFont, brush, m_dropdownItemsBounds[i], format);
                    }

                    // Each row advances by its height plus the gap.
                    currHeight += stringHeight + DROPDOWN_ITEM_BUFFER_PX;
                }
            }
        }

        /// <summary>
        /// Canvas x/y should be exact same as this control's actualBounds
        /// </summary>
        /// <returns></returns>
        private PointF[] getDropdownArrowPoints(RectangleF dropdownArrowRect)
        {
            // Builds a downward triangle centered on the arrow square. The tip is 3.7 below the
            // center and the two base corners are 3 to the left and right at 3.7 above the center,
            // so the triangle is 6 wide and 7.4 tall.
            PointF point3 = new PointF(
                x: dropdownArrowRect.X + dropdownArrowRect.Width / 2,
                y: dropdownArrowRect.Y + dropdownArrowRect.Height / 2 + 3.7F);

            PointF point1 = new PointF(
                x: dropdownArrowRect.X + dropdownArrowRect.Width / 2 + 3,
                y: dropdownArrowRect.Y + dropdownArrowRect.Height / 2 - 3.7F);

            PointF point2 = new PointF(
                x: dropdownArrowRect.X + dropdownArrowRect.Width / 2 - 3,
                y: dropdownArrowRect.Y + dropdownArrowRect.Height / 2 - 3.7F);

            return new PointF[]
            {
                point3, point1, point2
            };
        }

        protected override GH_ObjectResponse controlMouseDown(GH_CanvasMouseEvent e)
        {
            // if this control is active and the click lies outside of our bounds, deactivate us
            if (!extendedBounds.Contains(e.CanvasLocation) && m_showDropdownList)
            {
                // A click outside both the box and the open list closes the list, whatever the
                // mouse button. Release gives up the mouse capture taken when the list opened.
                deactivate();
                return GH_ObjectResponse.Release;
            }

            if (e.Button == MouseButtons.Left)
            {
                if (actualBounds.Contains(e.CanvasLocation))
                {
                    // if we are not showing the dropdown menu, activate us
                    if (!m_showDropdownList)
                    {
                        activate();
                        // Capture routes later mouse events here, so clicks on the list or outside
                        // it reach this handler.
                        return GH_ObjectResponse.Capture;
                    }
                    // otherwise (if we are showing the dropdown menu), deactivate us
                    else
                    {
                        deactivate();
                        return GH_ObjectResponse.Release;
                    }
                }
                // if we are showing the dropdown menu and the click lies on the menu, select the item clicked on
                else if (m_showDropdownList && m_dropdownListItemsBounds.Contains(e.CanvasLocation))
                {
                    // Hit-tests the rows recorded by the last render; -1 means the click fell on a
                    // gap between rows or on a blank row.
                    int clickedIndex = mouseLocationIsOnWhichDropdownItem(e.CanvasLocation);

                    if (clickedIndex >= 0)
                    {
                        // Sets the field directly rather than through selectIndex, so the range
                        // check is skipped, but the event below is still raised.
                        m_selectedIndex = clickedIndex;

                        SelectedIndexChanged?.Invoke(this, new DropdownListSelectedIndexEventArgs(clickedIndex));

                        deactivate();

                        return GH_ObjectResponse.Release;
                    }

                    // Clicks on gaps or blank rows leave the list open.
                    return GH_ObjectResponse.Handled;
                }
                // otherwise, the user clicked on the scrollbar
                else if (m_showDropdownList && m_showScrollbar && m_scrollbar.locationInBounds(e.CanvasLocation))
                {
                    // The scrollbar gets the event, and its response is returned unchanged.
                    return m_scrollbar.handleMouseDown(e);
                }

                return GH_ObjectResponse.Ignore;
            }

            return GH_ObjectResponse.Ignore;
        }

        private void selectIndex(int index)
        {
            {
                // Only the upper bound is checked; a negative index is stored, and getCurrentItem
                // then returns an empty string.
                if (index > items.Count - 1)
                {
                    throw new IndexOutOfRangeException();
                }

                m_selectedIndex = index;

                SelectedIndexChanged?.Invoke(this, new DropdownListSelectedIndexEventArgs(index));
            }
        }

        private string getCurrentItem()
        {
            if (m_selectedIndex >= 0 && m_selectedIndex < items.Count)
            {
                return items[m_selectedIndex];
            }

            return string.Empty;
        }

        /// <summary>
        /// Hidden form passed to GH_Tooltip.Show when a row is hovered.
        /// </summary>
        Form m_dummyTooltipForm = new Form() { Visible = false };

        /// <summary>
        /// Scrollbar moves take priority. Otherwise, while the list is open, hovering updates the
        /// highlighted row, requests a redraw and shows the hovered item's text as a tooltip.
        /// </summary>
        protected override bool controlMouseMove(GH_CanvasMouseEvent e)
        {
            // first, allow the scrollbar to handle mouse moves
            if (m_showDropdownList && m_showScrollbar && m_scrollbar.handleMouseMove(e))
            {
                return true;
            }

            // otherwise, handle tooltip logic
            if (m_showDropdownList && m_dropdownItemsBounds != null)
            {
                m_highlightedIndex = mouseLocationIsOnWhichDropdownItem(e.CanvasLocation);

                requestRender(this, e);

                if (m_highlightedIndex >= 0)
                {
                    CustomControlsAttributes.beginOverrideTooltip(this);

                    // The tooltip text is the complete item string.
                    GH_Tooltip.AssignTooltipFields(null, m_items[m_highlightedIndex], null, null, null);
                    GH_Tooltip.Show(m_dummyTooltipForm);
                }
                else
                {
                    CustomControlsAttributes.endOverrideTooltip();
                    GH_Tooltip.Clear();
                }

                // Returns true for any move while the list is open, whether or not the pointer is
                // over a row.
                return true;
            }

            return false;
        }

        protected override GH_ObjectResponse controlMouseUp(GH_CanvasMouseEvent e)
        {
            // first, allow the scrollbar to handle mouse up
            if (m_showScrollbar)
            {
                // m_showScrollbar holds the value from the last open paint; while it is true,
                // mouse-up goes only to the scrollbar.
                return m_scrollbar.handleMouseUp(e);
            }

            return base.controlMouseUp(e);
        }

        /// <summary>
        /// Returns -1 if not on a dropdown item, or an item if there's a match.
        /// </summary>
        /// <param name="canvasLocation"></param>
        /// <returns></returns>
        private int mouseLocationIsOnWhichDropdownItem(PointF canvasLocation)
        {
            // The scroll offset turns a row position into an item index: with a value of 3, the
            // third row (i = 2) maps to item 5, or to -1 if item 5 does not exist.
            for (int i = 0; i < m_dropdownItemsBounds.Length; i++)
            {
                if (m_dropdownItemsBounds[i].Contains(canvasLocation))
                {
                    int index = m_scrollbar.value + i;

                    return index < m_items.Count ? index : -1;
                }
            }

            return -1;
        }

        internal override bool locationInBounds(PointF canvasLocation)
        {
            if (m_showDropdownList)
            {
                // While the list is open, points on the list count as inside the control.
                return m_dropdownListBounds.Contains(canvasLocation) || base.locationInBounds(canvasLocation);
            }

            return base.locationInBounds(canvasLocation);
        }

        internal override void activate()
        {
            // Opening clears any previous hover highlight.
            m_showDropdownList = true;

            m_highlightedIndex = -1;

            // set scroll position to the current index
            m_scrollbar.value = m_selectedIndex;

            // Layout is requested because extendedBounds now includes the list.
            requestLayout(this, EventArgs.Empty);
            requestRender(this, EventArgs.Empty);

            // base.activate deactivates any other active control, records this one as active and
            // brings its owner to the front. It runs after the list state is set.
            base.activate();
        }

        internal override void deactivate()
        {
            // Closing also clears any hover tooltip, and base.deactivate empties the
            // active-control slot.
            m_showDropdownList = false;

            m_highlightedIndex = -1;

            requestLayout(this, EventArgs.Empty);
            requestRender(this, EventArgs.Empty);

            // clear any lingering tooltips
            CustomControlsAttributes.endOverrideTooltip();
            GH_Tooltip.Clear();

            base.deactivate();
        }

        /// <summary>
        /// -1 means no selection; the list starts empty.
        /// </summary>
        private int m_selectedIndex = -1;

        /// <summary>
        /// Index of the hovered item, or -1 when no item is hovered.
        /// </summary>
        private int m_highlightedIndex = -1;

        private RectangleF m_dropdownArrowGrayBounds;

        /// <summary>
        /// Set by render while the list is open. It keeps its last value after closing, but
        /// extendedBounds and locationInBounds only read it while the list is open.
        /// </summary>
        private RectangleF m_dropdownListBounds;

        private bool m_showDropdownList;

        private RectangleF m_dropdownListItemsBounds;

        /// <summary>
        /// Null until the first open paint; controlMouseMove checks for that.
        /// </summary>
        private RectangleF[] m_dropdownItemsBounds;

        private bool m_showScrollbar;

        private CustomVerticalScrollbarControl m_scrollbar;

        /// <summary>
        /// Backing store for items; only addItem and clearItems change it.
        /// </summary>
        List<string> m_items = new List<string>();
    }
}
