/*
 * Holds operation-log rows for data binding. OperationLogCollection is an observable list of
 * OperationLogElement, and each element raises PropertyChanged for whichever of its six values is
 * set. Rows enter the list through either CreateGenericOperationLogData overload, which appends at
 * the end, so the list keeps the order in which rows were added. Because the collection and every
 * element report their own changes, a bound grid refreshes on Add, on Clear and on any property
 * assignment.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace omc.src
{
    public class OperationLogCollection : ObservableCollection<OperationLogElement>
    {
        public OperationLogCollection() { }

        public void CreateGenericOperationLogData(OperationLogElement element)
        {
            this.Add(element);
        }
        /// <summary>
        /// Arguments come in the order id, type, user, area, detail, time, which is the same order
        /// the element constructor takes, so detail and time line up.
        /// </summary>
        public void CreateGenericOperationLogData(int id, string msgType, string name, string area, string detail, string dateTime)
        {
            this.Add(new OperationLogElement(id, msgType, name, area, detail, dateTime));
        }
    }
    /// <summary>
    /// 操作日志记录数据结构
    /// </summary>
    public class OperationLogElement : INotifyPropertyChanged
    {
        #region 私有属性
        private int _id = 0;
        private string _messageType;
        private string _userName;
        private string _logArea;
        private string _logTime;
        private string _logDetail;
        #endregion

        #region 公共属性
        public int ID
        {
            get { return _id; }
            set { _id = value; OnPropertyChanged("ID"); }
        }
        public string MessageType
        {
            get { return _messageType; }
            set { _messageType = value; OnPropertyChanged("MessageType"); }
        }
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; OnPropertyChanged("UserName"); }
        }
        public string LogArea
        {
            get { return _logArea; }
            set { _logArea = value; OnPropertyChanged("LogArea"); }
        }
        public string LogTime
        {
            get { return _logTime; }
            set { _logTime = value; OnPropertyChanged("LogTime"); }
        }
        public string LogDetail
        {
            get { return _logDetail; }
            set { _logDetail = value; OnPropertyChanged("LogDetail"); }
        }
        #endregion

        #region 构造实例
        public OperationLogElement() { }
        /// <summary>
        /// Each value is assigned through its property setter, so every assignment calls
        /// OnPropertyChanged. No handler can be attached yet during construction, so none of these
        /// notifications reaches anyone.
        /// </summary>
        public OperationLogElement(int id, string msgType, string name, string area, string detail, string dateTime)
        {
            ID = id;
            MessageType = msgType;
            UserName = name;
            LogArea = area;
            LogTime = dateTime;
            LogDetail = detail;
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
            // When nothing is subscribed the event field is null and the call is skipped, so
            // setting a property on an unbound element only stores the value.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
