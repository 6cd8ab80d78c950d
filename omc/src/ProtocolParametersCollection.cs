/*
 * Holds protocol parameter rows for data binding and converts them back into the database's Moid
 * type. ProtocolParametersCollection is an observable list filled through
 * CreateGenericProtocolParametersData, and each ProtocolParametersElement raises PropertyChanged
 * on every property set. The ten-argument constructor also derives the Hex display string from the
 * moid value. Copy overwrites one element's values with another's, and ToMoid rebuilds a Moid for
 * database calls, turning the string AlarmLevel back into an integer.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using nms_database_lib;

namespace omc.src
{
    public class ProtocolParametersCollection : ObservableCollection<ProtocolParametersElement>
    {
        public ProtocolParametersCollection() { }

        public void CreateGenericProtocolParametersData(ProtocolParametersElement element)
        {
            this.Add(element);
        }
        /// <summary>
        /// Parameters are passed in the element constructor's order, and alarmLevel arrives here
        /// already as a string.
        /// </summary>
        public void CreateGenericProtocolParametersData(int id, ushort moid, string enname, string cnname, bool rdonly, string type,string alarmLevel,int length,string unit,string systemType)
        {
            this.Add(new ProtocolParametersElement(id, moid, enname,cnname,rdonly,type,alarmLevel,length,unit,systemType));
        }
    }
    /// <summary>
    /// 协议参数结构对象
    /// </summary> 
    public class ProtocolParametersElement : INotifyPropertyChanged
    {
        #region 私有属性
        private int _id = 0;
        private ushort _moid = 0;
        /// <summary>
        /// This is the display form of _moid. Only the ten-argument constructor and Copy assign it,
        /// so setting Moid on its own does not change Hex.
        /// </summary>
        private string _hex;
        private string _enname;
        private string _cnname;
        /// <summary>
        /// Defaults to false and is filled from the database's Readonly flag when rows are loaded.
        /// </summary>
        private bool _readonly = false;
        private string _type;
        private string _alarmLevel;
        private int _length = 0;
        private string _unit;
        private string _systemType;
        #endregion

        #region 公共属性
        public int ID
        {
            get { return _id; }
            set { _id = value; OnPropertyChanged("ID"); }
        }
        public ushort Moid
        {
            get { return _moid; }
            set { _moid = value; OnPropertyChanged("Moid"); }
        }
        public string Hex
        {
            get { return _hex; }
            set { _hex = value; OnPropertyChanged("Hex"); }
        }
        public string Enname
        {
            get { return _enname; }
            set { _enname = value; OnPropertyChanged("Enname"); }
        }
        public string Cnname
        {
            get { return _cnname; }
            set { _cnname = value; OnPropertyChanged("Cnname"); }
        }
        public bool Readonly
        {
            get { return _readonly; }
            set { _readonly = value; OnPropertyChanged("Readonly"); }
        }
        public string Type
        {
            get { return _type; }
            set { _type = value; OnPropertyChanged("Type"); }
        }
        public string AlarmLevel
        {
            get { return _alarmLevel; }
            set { _alarmLevel = value; OnPropertyChanged("AlarmLevel"); }
        }
        public int Length
        {
            get { return _length; }
            set { _length = value; OnPropertyChanged("Length"); }
        }
        public string Unit
        {
            get { return _unit; }
            set { _unit = value; OnPropertyChanged("Unit"); }
        }
        public string SystemType
        {
            get { return _systemType; }
            set { _systemType = value; OnPropertyChanged("SystemType"); }
        }
        #endregion

        #region 构造实例
        /// <summary>
        /// Leaves every string, Hex included, null and every number zero.
        /// </summary>
        public ProtocolParametersElement() { }
        public ProtocolParametersElement(int id, ushort moid, string enname, string cnname, bool rdonly, string type, string alarmLevel, int length, string unit, string systemType)
        {
            ID = id;
            Moid = moid;
            Enname = enname;
            Cnname = cnname;
            Readonly = rdonly;
            Type = type;
            AlarmLevel = alarmLevel;
            Length = length;
            Unit = unit;
            SystemType = systemType;
            // Produces four uppercase hex digits after a 0x prefix. For example, moid 258 gives
            // "0x0102" and moid 0xFFFF gives "0xFFFF".
            Hex = string.Format("0x{0:X4}", moid);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Hex is copied directly instead of being recomputed, so the target's Hex matches the
        /// source's even if it was set by hand. Each assignment raises its own PropertyChanged, and
        /// other must not be null.
        /// </summary>
        public void Copy(ProtocolParametersElement other)
        {
            this.ID = other.ID;
            this.Hex = other.Hex;
            this.Moid = other.Moid;
            this.Enname = other.Enname;
            this.Cnname = other.Cnname;
            this.Readonly = other.Readonly;
            this.Type = other.Type;
            this.AlarmLevel = other.AlarmLevel;
            this.Length = other.Length;
            this.Unit = other.Unit;
            this.SystemType = other.SystemType;
        }
        public Moid ToMoid()
        {
            // TryParse leaves level at 0 when AlarmLevel is null or not an integer. For example,
            // "3" gives 3, while "" or "high" gives 0.
            int level = 0;
            int.TryParse(AlarmLevel, out level);
            // Hex is not passed, because the record is built from the numeric Moid. The tenth
            // argument is always an empty string.
            return new Moid(ID, level, Length, Readonly, Moid, Unit, Type, Enname, Cnname, "", SystemType);
        }
        #endregion

        #region 消息事件处理
        /// <summary>
        /// 数据变化触发事件api
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 字段名称变量触发响应事件
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when no handler is attached, which is the case for every set made
            // inside the constructor.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
