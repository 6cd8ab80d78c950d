/*
 * Holds DataGridItem rows in an observable list, so each Add made through either
 * CreateGenericSiteModelData overload raises the collection's change notification. One overload
 * takes a ready item and the other builds one from its fields.
 */
using System;
using System.Collections.ObjectModel;

namespace nms_usercontrol_libs.src
{
    public class DataGridCollection : ObservableCollection<DataGridItem>
    {               
        public DataGridCollection()
        {

        }

        public void CreateGenericSiteModelData(DataGridItem item)
        {
            this.Add(item);
        }

        public void CreateGenericSiteModelData(int level, int length, bool readOnly, ushort moid, string unit, string type, string enname, string localValue)
        {
            DataGridItem newItem = new DataGridItem(level, length, readOnly, moid, unit, type, enname, localValue);

            this.Add(newItem);
        }

        public Boolean IsAllChecked
        {
            get
            {
                return _isAllChecked;
            }
            set
            {
                _isAllChecked = value;
            }
        }

        /// <summary>
        /// Plain backing field: setting IsAllChecked raises no property-change event of its own.
        /// </summary>
        private Boolean _isAllChecked;
    }
}
