using System;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// Event data of a login click: the user name and the password.
    /// </summary>
    public class UserEventArgs : EventArgs
    {
        public string UserName { get; private set; }

        public string Password { get; private set; }

        public UserEventArgs(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }
    }
}
