/*
 * Bindable user group data. UserGroupCollection is an observable list of UserGroupElement rows,
 * and each element raises PropertyChanged whenever its ID, GroupName or CreateTime is set, so a
 * bound grid updates on adds, removes and field edits.
 */
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel;
using System.Collections.ObjectModel;


namespace omc.src
{
    /// <summary>
    /// 用户组集合
    /// </summary>
    public class UserGroupCollection : ObservableCollection<UserGroupElement>
    {
        public UserGroupCollection()
        {
        }

        /// <summary>
        /// Adds the given instance as is, so later changes to it show in any bound view.
        /// </summary>
        public void CreateGenericUserGroupData(UserGroupElement element)
        {
            this.Add(element);
        }

        /// <summary>
        /// 添加数据元素
        /// </summary>
        public void CreateGenericUserGroupData(int id, string name, string createTime)
        {
            this.Add(new UserGroupElement(id, name, createTime));
        }
    }

    public class UserGroupElement : INotifyPropertyChanged
    {
        /// <summary>
        /// Written only through the property setters, which raise PropertyChanged on every set,
        /// even when the value is unchanged.
        /// </summary>
        private int _id;
        private string _groupName;
        private string _createTime;

        /// <summary>
        /// 序号
        /// </summary>
        public int ID
        {
            get { return this._id; }
            set
            {
                this._id = value;
                this.OnPropertyChanged("ID");
            }
        }

        /// <summary>
        /// 组名
        /// </summary>
        public string GroupName
        {
            get { return this._groupName; }
            set
            {
                this._groupName = value;
                this.OnPropertyChanged("GroupName");
            }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime
        {
            get { return this._createTime; }
            set
            {
                this._createTime = value;
                this.OnPropertyChanged("CreateTime");
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserGroupElement()
        {

        }

        /// <summary>
        /// 带参构造函数
        /// </summary>
        public UserGroupElement(int id, string name, string createTime)
        {
            // No handler can be attached during construction, so these setter calls raise nothing.
            this.ID = id;
            this.GroupName = name;
            this.CreateTime = createTime;
        }

        public void Copy(UserGroupElement other)
        {
            // Copies field by field through the setters, so an element already shown in a grid is
            // updated in place and each of the three changes is announced; other must not be null.
            this.ID = other.ID;
            this.GroupName = other.GroupName;
            this.CreateTime = other.CreateTime;
        }

        /// <summary>
        /// 添加属性通知事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性发送变化激活事件
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // A null event field means no subscribers, and the call is skipped.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
