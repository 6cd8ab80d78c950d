/*
 * Row model for a data grid. Public fields hold the values, and a set of properties wraps some of
 * them, raising PropertyChanged with the property's own name on every set so bound cells refresh.
 * Writing a field directly changes the value without any notification. The fields with no
 * property, such as level, length, moid and type, are read directly by DataGridItemBusiness, which
 * uses type, length and enname to turn cell text into bytes and back. Clone gives a shallow copy.
 */
using System;
using System.Windows.Media;
using System.ComponentModel;
using System.Collections.Generic;

namespace nms_usercontrol_libs.src
{
    public class DataGridItem : INotifyPropertyChanged, System.ICloneable
    {
        #region variable
        public bool check;
        public int level;
        public int length;
        public bool readOnly;
        public bool isEdit;
        public ushort moid;
        public string unit;
        public string type;
        public string enname;
        public string currentValue;
        public string status;
        public string dateTime;
        public List<string> localItem;
        public System.Windows.Media.SolidColorBrush backColor;
        public System.Windows.Media.SolidColorBrush foreGround;
        #endregion

        #region initialisation
        /// <summary>
        /// Leaves every field at its default, so unlike the other constructors the two brushes and
        /// status stay null.
        /// </summary>
        public DataGridItem()
        {
        }

        public DataGridItem(int level, int length, bool readOnly, ushort moid, string unit, string type, string enname, string currentValue)
        {
            this.level        = level;
            this.length       = length;
            this.readOnly     = readOnly;
            this.moid         = moid;
            this.unit         = unit;
            this.type         = type;
            this.enname       = enname;
            this.currentValue = currentValue;
            // Both brushes start transparent and status starts as the name of
            // DataGridCellStatus.None, so a new row has no colour and no status.
            backColor         = Brushes.Transparent;
            foreGround        = Brushes.Transparent;
            
            status = DataGridCellStatus.None.ToString();
        }

        /// <summary>
        /// Same as the constructor above, except that it also stores dateTime.
        /// </summary>
        public DataGridItem(int level, int length, bool readOnly, ushort moid, string unit, string type, string enname, string currentValue, string dateTime)
        {
            this.level        = level;
            this.length       = length;
            this.readOnly     = readOnly;
            this.moid         = moid;
            this.unit         = unit;
            this.type         = type;
            this.enname       = enname;
            this.dateTime     = dateTime;
            this.currentValue = currentValue;
            backColor         = Brushes.Transparent;
            foreGround        = Brushes.Transparent;
            
            status = DataGridCellStatus.None.ToString();
        }
        #endregion

        #region
        /// <summary>
        /// IsSelected is backed by check. The name passed to OnPropertyChanged must match the
        /// property name, not the field name, or bindings will not refresh.
        /// </summary>
        public bool IsSelected { set { check = value; OnPropertyChanged("IsSelected"); } get { return check; } }

        public string Enname { set { enname = value; OnPropertyChanged("Enname"); } get { return enname; } }

        public string Unit { set { unit = value; OnPropertyChanged("Unit"); } get { return unit; } }

        public bool IsReadonly { set { readOnly = value; OnPropertyChanged("IsReadonly"); } get { return readOnly; } }

        public string CurrentValue { set { currentValue = value; OnPropertyChanged("CurrentValue"); } get { return currentValue; } }

        public string Status { set { status = value; OnPropertyChanged("Status"); } get { return status; } }

        public string DateTime { set { dateTime = value; OnPropertyChanged("DateTime"); } get { return dateTime; } }

        /// <summary>
        /// LocalEdit wraps isEdit, again under a different name from its field.
        /// </summary>
        public bool LocalEdit { set { isEdit = value; OnPropertyChanged("LocalEdit"); } get { return isEdit; } }

        public List<string> LocalItem { set { localItem = value; OnPropertyChanged("LocalItem"); } get { return localItem; } }

        public System.Windows.Media.SolidColorBrush BackColor { set { backColor = value; OnPropertyChanged("BackColor"); } get { return backColor; } }

        public System.Windows.Media.SolidColorBrush Foreground { set { foreGround = value; OnPropertyChanged("Foreground"); } get { return foreGround; } }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region
        /// <summary>
        /// MemberwiseClone copies the value fields and string references but shares the localItem
        /// list and both brushes with the original, so editing that list through the clone changes
        /// the original row too. The PropertyChanged handlers are copied as well, so the clone
        /// notifies the same subscribers.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
    }
}
