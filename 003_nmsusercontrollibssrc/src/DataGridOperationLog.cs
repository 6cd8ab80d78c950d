using System.Collections.ObjectModel;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// Holds the log newest first. Every entry is inserted at the head, so index 0 is always the
    /// latest.
    /// </summary>
    public class DataGridOperationLog : ObservableCollection<OperationLogItem>
    {
        public DataGridOperationLog()
            : base()
        { }

        public DataGridOperationLog(int multiplier)
        { }

        public void CreateGenericSiteModelData(OperationLogItem item)
        {
            this.Insert(0, item);
        }

        /// <summary>
        /// The numeric index is stored as its decimal text.
        /// </summary>
        public void CreateGenericSiteModelData(uint index, string type, string contect, string time)
        {
            this.Insert(0, new OperationLogItem(index.ToString(), type, contect, time));
        }
    }

    public class DataGridUserModel : ObservableCollection<UserModel>
    {
        public void CreateGenericSiteModelData(UserModel userModel)
        {
            this.Add(userModel);
        }
    }
}
