using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

using nms_database_lib;
using nms_excel_lib;

namespace omc.src
{
    /// <summary>
    /// Observable, so Clear and Add on the grid's ItemsSource redraw the rows without assigning a
    /// new source.
    /// </summary>
    public class DataGridAreaCollection : ObservableCollection<DataGridArea>
    {
        /// <summary>
        /// 区域集合构造方法
        /// </summary>
        public DataGridAreaCollection()
        {
        }// end contructor

        /// <summary>
        /// 创建datagrid中的区域数据
        /// </summary>
        /// <param name="element">模板数据</param>
        public void CreateGenericDataGridAreaData(DataGridArea element)
        {
            base.Add(element);
        }// end method CreateGenericDataGridAreaData

        /// <summary>
        /// 创建datagrid中的区域数据
        /// </summary>
        /// <param name="area">区域数据</param>
        public void CreateGenericDataGridAreaData(Area area)
        {
            // Same as the other overload after wrapping the Area. The row takes the values the
            // Area has at this moment.
            base.Add(new DataGridArea(area));
        }// end method CreateGenericDataGridAreaData
    }// end class
}// end namespace
