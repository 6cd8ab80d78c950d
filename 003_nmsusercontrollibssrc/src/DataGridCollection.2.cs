using System.Collections.ObjectModel;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// Rows of the parameter grid, kept in the order they are added.
    /// </summary>
    public class DataGridCollection : ObservableCollection<DataGridItem>
    {        
        private bool _isAllChecked = false;
        /// <summary>
        /// Plain flag for the view; setting it changes no row by itself.
        /// </summary>
        public bool IsAllChecked 
        { 
            get { return _isAllChecked; }
            set { _isAllChecked = value; }
        }

        public DataGridCollection()
            : base()
        { 
        }

        public void CreateGenericSiteModelData(DataGridItem item)
        {
            this.Add(item);
        }

        public void CreateGenericSiteModelData(int level, int length, bool readly, ushort moid, string unit, string type, string enname, string localValue)
        {
            this.Add(new DataGridItem(level, length, readly, moid, unit, type, enname, localValue));
        }
    }
}
