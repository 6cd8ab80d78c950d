using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// DataGridPager.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DataGridPager : UserControl, INotifyPropertyChanged
    {
        public event PageChangingRouteEventHandler PageChanging;

        public event PageChangedRouteEventHandler PageChanged;

        public DataGridPager()
        {
            InitializeComponent();
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            OnPageChanging(1);
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            // No bounds check here; OnPageChanging clamps out-of-range values such as 0 or
            // PageCount + 1.
            OnPageChanging(PageIndex - 1);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            OnPageChanging(PageIndex + 1);
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            OnPageChanging(PageCount);
        }

        private void btnGoTo_Click(object sender, RoutedEventArgs e)
        {
            // Falls back to page 1 when the text is not a valid Int32; the empty catch swallows
            // the format or overflow error and finally still navigates.
            int pageIndex = 1;
            try
            {
                pageIndex = Convert.ToInt32(txtPageIndex.Text);
            }
            catch
            {
            }
            finally
            {
                OnPageChanging(pageIndex);
            }
        }

        /// <summary>
        /// Clamps the request to 1..PageCount and stores it, then asks PageChanging subscribers and
        /// raises PageChanged unless one cancelled; a cancel puts the previous page back.
        /// </summary>
        internal void OnPageChanging(int pageIndex)
        {
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (pageIndex > PageCount)
            {
                pageIndex = PageCount;
            }

            // PageIndex is committed before PageChanging fires; a cancel suppresses PageChanged
            // and restores the previous index.
            int previousPageIndex = PageIndex;
            PageIndex = pageIndex;

            // Example: MinPageId 0, PageSize 20 and PageIndex 3 give 40 to 60; max is always min +
            // PageSize, even on a short last page.
            int minPageId = (MinPageId + (PageIndex - 1) * PageSize);
            int maxPageId = (MinPageId + (PageIndex - 1) * PageSize + PageSize);

            // The id range goes into the fields named maxPageIndex and minPageIndex.
            DataPageEventArgs eChanging = new DataPageEventArgs { maxPageIndex = maxPageId, minPageIndex = minPageId };

            if (PageChanging != null)
            {
                PageChanging(this, eChanging);
            }

            if (eChanging.isCancel == false)
            {
                if (PageChanged != null)
                {
                    PageChanged(this, new DataPagedEventArgs { CurrentPageIndex = PageIndex });
                }
            }
            else
            {
                PageIndex = previousPageIndex;
            }
        }

        /// <summary>
        /// CanGoFirstOrPrev and CanGoLastOrNext are computed getters, so bound buttons only refresh
        /// when this raises PropertyChanged.
        /// </summary>
        private void ChangeNavigationButtonState()
        {
            NotifyPropertyChanged("CanGoFirstOrPrev");
            NotifyPropertyChanged("CanGoLastOrNext");
        }

        // Using a DependencyProperty as the backing store for PageIndex.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PageIndexProperty =
            DependencyProperty.Register("PageIndex", typeof(int), typeof(DataGridPager), new UIPropertyMetadata(1, (DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
            {
                DataGridPager pager = sender as DataGridPager;
                pager.ChangeNavigationButtonState();
            }));

        // Using a DependencyProperty as the backing store for PageSize.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(DataGridPager), new UIPropertyMetadata(20, (DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
            {
                DataGridPager pager = sender as DataGridPager;
                if (pager == null)
                {
                    return;
                }

                // A new page size recomputes PageCount and re-clamps the current page before
                // navigating to it again.
                pager.InitData();
                pager.ChangeNavigationButtonState();
                pager.OnPageChanging(pager.PageIndex);
            }));

        // Using a DependencyProperty as the backing store for TotalCount.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TotalCountProperty =
            DependencyProperty.Register("TotalCount", typeof(int), typeof(DataGridPager), new UIPropertyMetadata(0, (DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
            {
                DataGridPager pager = sender as DataGridPager;
                if (pager == null)
                {
                    return;
                }

                // A new total resets navigation to page 1.
                pager.InitData();
                pager.ChangeNavigationButtonState();
                pager.OnPageChanging(1);
            }));

        // Using a DependencyProperty as the backing store for PageCount.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PageCountProperty =
            DependencyProperty.Register("PageCount", typeof(int), typeof(DataGridPager), new UIPropertyMetadata(1));

        /// <summary>
        /// MaxId 값을 설정한다.
        /// </summary>
        public int MaxPageId
        {
            get
            {
                return _maxPageId;
            }
            set
            {
                _maxPageId = value;
            }
        }

        /// <summary>
        /// MinId 값을 설정한다.
        /// </summary>
        public int MinPageId
        {
            get
            {
                return _minPageId;
            }
            set
            {
                _minPageId = value;
            }
        }

        /// <summary>
        /// 현재 인덱스 
        /// </summary>
        public int PageIndex
        {
            get
            {
                return (int)GetValue(PageIndexProperty);
            }
            set
            {
                SetValue(PageIndexProperty, value);
            }
        }

        /// <summary>
        /// 보여질 Page 수 (item/Page)
        /// </summary>
        public int PageSize
        {
            get
            {
                return (int)GetValue(PageSizeProperty);
            }
            set
            {
                SetValue(PageSizeProperty, value);
                // Bindings and styles bypass this setter; the PageSizeProperty callback is what
                // recomputes paging in every case.
                InitData();
            }
        }

        /// <summary>
        /// 토탈 카운트 
        /// </summary>
        public int TotalCount
        {
            get
            {
                return (int)GetValue(TotalCountProperty);
            }
            set
            {
                SetValue(TotalCountProperty, value);
            }
        }

        /// <summary>
        /// 토탈 페이지 (the number of total page)
        /// </summary>
        public int PageCount
        {
            get
            {
                return (int)GetValue(PageCountProperty);
            }
            private set
            {
                SetValue(PageCountProperty, value);
            }
        }

        /// <summary>
        /// CanGoFirstOrPrev 값을 설정한다.
        /// </summary>
        public bool CanGoFirstOrPrev
        {
            get
            {
                if (PageIndex <= 1)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// CanGoLastOrNext 값을 설정한다.
        /// </summary>
        public bool CanGoLastOrNext
        {
            get
            {
                if (PageIndex >= PageCount)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 초기값을 설정한다.
        /// </summary>
        private void InitData()
        {
            // Guards the division below; the assignment re-enters InitData through the PageSize
            // callback, which also raises PageChanging before this call returns.
            if (PageSize < 1)
            {
                PageSize = 20;
            }

            if (TotalCount == 0)
            {
                // An empty list still counts as one page, so PageIndex clamps to 1 rather than 0.
                PageCount = 1;
            }
            else
            {
                // Pages are ID ranges counted from MinPageId, so they cover the span of IDs up to
                // MaxPageId, gaps included. Ceiling division: a span of 45 at 20 per page gives 3 pages.
                int span = Math.Max(TotalCount, MaxPageId - MinPageId + 1);
                this.PageCount = span % PageSize > 0 ? (span / PageSize) + 1 : span / PageSize;
            }

            // Each PageIndex assignment runs its callback, which re-notifies the navigation button
            // properties.
            if (PageIndex < 1)
            {
                PageIndex = 1;
            }

            if (PageIndex > PageCount)
            {
                PageIndex = PageCount;
            }
        }

        #region 상속 인터페이스 구현 영역

        /// <summary>
        /// 변경 통지를 받는 이벤트입니다. 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 변경 통지 이벤트를 발생시킵니다. 
        /// </summary>
        /// <param name="propertyName">이벤트를 발생시키는 속성의 이름입니다.</param>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        private int _maxPageId;
        private int _minPageId;

    }
}
