/*
 * Holds one operation log entry as four string properties. Each setter stores the value and raises
 * PropertyChanged with that property's name, so bound views refresh. Clone builds a separate item
 * from the current values. Copy overwrites this item's values from another item in place.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

// 用来封装操作日志项
namespace nms_usercontrol_libs.src
{
    public class OperationLogItem : INotifyPropertyChanged
    {
        private string logIndex;
        public string LogIndex
        {
            get { return logIndex; }
            set 
            { 
                logIndex = value;
                // The literal must match the property name exactly, or bindings will not refresh.
                OnPropertyChanged("LogIndex");
            }
        }

        private string messageType;
        public string MessageType
        {
            get { return messageType; }
            set 
            { 
                messageType = value;
                OnPropertyChanged("MessageType");
            }
        }

        private string content;
        public string Content
        {
            get { return content; }
            set
            {
                content = value;
                OnPropertyChanged("Content");
            }
        }

        private string logTime;
        public string LogTime
        {
            get { return logTime; }
            set
            { 
                logTime = value;
                OnPropertyChanged("LogTime");
            }
        }

        public OperationLogItem()
        {
        }
        /// <summary>
        /// Setting through the properties raises nothing here, because no handler can be attached
        /// yet during construction.
        /// </summary>
        public OperationLogItem(string logIndex, string messageType, string content, string logTime)
        {
            this.LogIndex = logIndex;
            this.MessageType = messageType;
            this.Content = content;
            this.LogTime = logTime;
        }

        /// <summary>
        /// The copy starts with no PropertyChanged subscribers.
        /// </summary>
        public OperationLogItem Clone()
        {
            return new OperationLogItem(LogIndex, MessageType, Content, LogTime);
        }
        /// <summary>
        /// A null other throws. Each assignment notifies even if the value is unchanged, in the
        /// order Content, LogTime, LogIndex, MessageType.
        /// </summary>
        public void Copy(OperationLogItem other)
        {
            this.Content = other.Content;
            this.LogTime = other.LogTime;
            this.LogIndex = other.LogIndex;
            this.MessageType = other.MessageType;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // Raising with no subscribers does nothing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
