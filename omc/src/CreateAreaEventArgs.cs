using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using nms_database_lib;
using nms_excel_lib;

namespace omc.src
{
    public delegate void CreateAreaDialogEventHandler(object sender, CreateAreaEventArgs e);

    /// <summary>
    /// 事件处理类
    /// </summary>
    public class CreateAreaEventArgs : EventArgs
    {
        /// <summary>
        /// 区域对象
        /// </summary>
        private Area _area;
        /// <summary>
        /// 返回区域对象
        /// </summary>
        public Area Area
        {
            get { return _area; }
        }

        /// <summary>
        /// 构造事件数据
        /// </summary>
        /// <param name="area">区域对象</param>
        public CreateAreaEventArgs(Area area)
        {
            // The event keeps area.Clone() rather than the caller's reference. A null area throws
            // NullReferenceException here.
            this._area = area.Clone();
        }
    }// end class
}// end namespace
