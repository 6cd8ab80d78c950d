/*
 * Holds alarm history rows for WPF data binding. AlarmHistoryCollection is an observable list of
 * AlarmHistoryElement items, so adding or removing rows notifies any bound view, and each element
 * raises PropertyChanged when one of its fields is set. Callers pass a textual alarm level, which
 * is turned into an icon path when the row is inserted; the level itself is not stored on the
 * element. Rows are removed by matching site, sub id, area and a name containment test rather than
 * by ID.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel;
using System.Collections.ObjectModel;

using System;

namespace omc.src
{
    /// <summary>
    /// 告警集合
    /// </summary>
    public class AlarmHistoryCollection : ObservableCollection<AlarmHistoryElement>
    {
        /// <summary>
        /// Pack URI paths to lamp images in the nms_usercontrol_libs assembly, one per alarm level,
        /// exposed to the view through EditIcon.
        /// </summary>
        public const string MajorIcon = "/nms_usercontrol_libs;component/images/lamp_red_24.png";
        public const string MinorIcon = "/nms_usercontrol_libs;component/images/lamp_orange_24.png";
        public const string ClearIcon = "/nms_usercontrol_libs;component/images/lamp_green_24.png";
        public const string WarningIcon = "/nms_usercontrol_libs;component/images/lamp_yellow_24.png";

        /// <summary>
        /// 构造函数
        /// </summary>
        public AlarmHistoryCollection()
        {
        }

        /// <summary>
        /// 添加数据元素
        /// </summary>
        public void CreateGenericAlarmHistoryData(AlarmHistoryElement element)
        {
            // Adds the element as given; unlike the overload below, no level-to-icon mapping is
            // applied, so the caller must set EditIcon.
            this.Add(element);
        }

        /// <summary>
        /// 添加数据元素
        /// </summary>
        public void CreateGenericAlarmHistoryData(int id, string siteId, string subId, string siteName, string alarmName, string level, string area, string detail, string dateTime)
        {
            // Level matching is exact and case-sensitive: "major", or any other text including
            // null, matches no case and leaves icon as string.Empty.
            string icon = string.Empty;
            switch (level)
            {
                case "Clear":
                    icon = AlarmHistoryCollection.ClearIcon;
                    break;
                case "Warning":
                    icon = AlarmHistoryCollection.WarningIcon;
                    break;
                case "Minor":
                    icon = AlarmHistoryCollection.MinorIcon;
                    break;
                case "Major":
                    icon = AlarmHistoryCollection.MajorIcon;
                    break;
            }
            // The computed icon goes into the icon slot of the constructor; the level string is
            // dropped here and cannot be recovered from the element.
            AlarmHistoryElement element = new AlarmHistoryElement(id, siteId, subId, siteName, alarmName, icon, area, detail, dateTime);
            this.Add(element);
        }

        /// <summary>
        /// 删除告警数据
        /// </summary>
        public bool DeleteGenericAlarmHistoryData(string siteId, string subId, string name, string area)
        {
            // Only the first matching row is removed; any later duplicates stay in the collection.
            foreach (AlarmHistoryElement item in this.Items)
            {
                // The name test is containment, not equality: a passed name "Power Low Alarm"
                // matches a row whose AlarmName is "Power Low", and an empty AlarmName matches any
                // name.
                if (item.SiteId == siteId && item.SubId == subId && name.IndexOf(item.AlarmName) >= 0 && item.AlarmArea == area)
                {
                    // Returning right after Remove ends the enumeration, so the loop never
                    // advances over the changed Items list.
                    this.Remove(item);
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 告警属性通知
    /// </summary>
    public class AlarmHistoryElement : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields; each is written only through its property setter, so every change raises
        /// PropertyChanged.
        /// </summary>
        private int _id;
        private string _siteId;
        private string _subId;
        private string _siteName;
        private string _alarmName;
        private string _editIcon;
        private string _alarmArea;
        private string _alarmDetail;
        private string _alarmTime;

        /// <summary>
        /// 序号
        /// </summary>
        public int ID
        {
            get { return this._id; }
            // Every set raises the event, even when the new value equals the old one.
            set 
            {
                this._id = value;
                this.OnPropertyChanged("ID");
            }
        }

        public string SiteId
        {
            get { return this._siteId; }
            set
            {
                this._siteId = value;
                this.OnPropertyChanged("SiteId");
            }
        }

        public string SubId
        {
            get { return this._subId; }
            set
            {
                this._subId = value;
                this.OnPropertyChanged("SubId");
            }
        }

        public string SiteName
        {
            get { return this._siteName; }
            set
            {
                this._siteName = value;
                this.OnPropertyChanged("SiteName");
            }
        }

        /// <summary>
        /// 告警名称
        /// </summary>
        public string AlarmName
        {
            get { return this._alarmName; }
            set 
            {
                this._alarmName = value;
                this.OnPropertyChanged("AlarmName");
            }
        }

        /// <summary>
        /// 告警级别
        /// </summary>
        public string EditIcon
        {
            // Holds one of the collection's icon paths or an empty string, not the level text.
            get { return this._editIcon; }
            set
            {
                this._editIcon = value;
                this.OnPropertyChanged("EditIcon");
            }
        }

        /// <summary>
        /// 告警区域
        /// </summary>
        public string AlarmArea
        {
            get { return this._alarmArea; }
            set
            {
                this._alarmArea = value;
                this.OnPropertyChanged("AlarmArea");
            }
        }

        /// <summary>
        /// 告警详情
        /// </summary>
        public string AlarmDetail
        {
            get { return this._alarmDetail; }
            set
            {
                this._alarmDetail = value;
                this.OnPropertyChanged("AlarmDetail");
            }
        }

        /// <summary>
        /// 告警时间
        /// </summary>
        public string AlarmTime
        {
            get { return this._alarmTime; }
            set 
            {
                this._alarmTime = value;
                this.OnPropertyChanged("AlarmTime");
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AlarmHistoryElement()
        {

        }

        /// <summary>
        /// 带参构造函数
        /// </summary>
        public AlarmHistoryElement(int id, string siteId, string subId, string siteName, string name, string icon, string area, string detail, string dateTime)
        {
            // Assigning through the properties calls OnPropertyChanged for each, but no handler
            // can be attached yet during construction, so nothing is raised.
            this.ID = id;
            this.SiteId = siteId;
            this.SubId = subId;
            this.AlarmArea = area;
            this.AlarmName = name;
            this.EditIcon = icon;
            this.SiteName = siteName;
            this.AlarmDetail = detail;
            this.AlarmTime = dateTime;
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
            // With no subscribers the event field is null and nothing is raised; the check avoids
            // a NullReferenceException.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
    }
}
