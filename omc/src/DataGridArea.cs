/*
 * Row model for the area grid. Each property setter raises PropertyChanged, so a bound DataGrid
 * shows changes made to a row. One constructor copies an Area into the row, and DataGridAreaToArea
 * builds an Area back from the stored fields.
 */
using System;
using System.ComponentModel;//PropertyChangedEventArgs
using nms_database_lib;

namespace omc.src
{
    /// <summary>
    /// 区域描述
    /// </summary>
    public class DataGridArea : INotifyPropertyChanged, ICloneable
    {
        private int _id;
        public int ID
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged("ID");
            }
        }

        private string _areaName;
        public string AreaName
        {
            get { return _areaName; }
            set
            {
                _areaName = value;
                OnPropertyChanged("AreaName");
            }
        }

        private string _createDate;
        public string CreateDate
        {
            get { return _createDate; }
            set
            {
                _createDate = value;
                OnPropertyChanged("CreateDate");
            }
        }

        /// <summary>
        /// AreaCode holds Area.AreaID, while ID holds Area.ID. The two differ despite the similar
        /// names.
        /// </summary>
        private int _areaCode;
        public int AreaCode
        {
            get
            {
                return _areaCode;
            }
            set
            {
                _areaCode = value;
                OnPropertyChanged("AreaCode");
            }
        }

        private int _areaPID;
        public int AreaPID
        {
            get
            {
                return _areaPID;
            }
            set
            {
                _areaPID = value;
                OnPropertyChanged("AreaPID");
            }
        }
        /// <summary>
        /// Leaves every field at its default: 0 for numbers, null for strings.
        /// </summary>
        public DataGridArea()
        {
        }//end contructor

        /// <summary>
        /// 区域数据容器
        /// </summary>
        /// <param name="area">区域容器</param>
        public DataGridArea(Area area)
        {
            this.ID = area.ID;
            this.AreaCode = area.AreaID;
            this.AreaPID = area.AreaPID;
            this.AreaName = area.AreaName;
            this.CreateDate = area.CreateDate;
        }//end contructor

        /// <summary>
        /// 转换为区域对象
        /// </summary>
        /// <returns>区域对象</returns>
        public Area DataGridAreaToArea()
        {
            // Reads the backing fields directly, so it raises no notifications. The argument order
            // is id, code, parent ID, name, date.
            return new Area(this._id, this._areaCode, this._areaPID, this._areaName, this._createDate);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Setters called before anything subscribes, as in the Area constructor, raise nothing,
        /// because PropertyChanged is null then.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 复制接口
        /// </summary>
        /// <returns>复制的区域数据</returns>
        public object Clone()
        {
            // MemberwiseClone copies the PropertyChanged delegate reference as well, so the clone
            // notifies the same handlers as the original.
            return MemberwiseClone();
        }// end method
    }// end class
}// end namespace
