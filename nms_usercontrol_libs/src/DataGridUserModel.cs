/*
 * Observable list of UserModel rows for a grid; CreateGenericSiteModelData appends one row,
 * raising the collection's change notification.
 */
using System.Collections.ObjectModel;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// 数据列表绑定模型
    /// </summary>
    public class DataGridUserModel : ObservableCollection<UserModel>
    {
        public void CreateGenericSiteModelData(UserModel userModel)
        {
            Add(userModel);
        }
    }
}
