namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// Row type of DataGridUserModel; no caller reads a member of it.
    /// </summary>
    public class UserModel
    {
    }
}
