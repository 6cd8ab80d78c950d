/*
 * Holds one user record as mutable properties, built either empty, from all nine fields, or by
 * copying another User through Copy.
 */
using System;

namespace nms_database_lib
{
    /// <summary>
    /// 用户信息, one row of the User table (UserColumn order). Password holds Utility.Encrypt(plain).
    /// </summary>
    public class User
    {
        public int ID { get; set; }
        public int GroupID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Sex { get; set; }
        public string Email { get; set; }
        public string Telphone { get; set; }
        public string CreateDate { get; set; }
        public string AuthUser { get; set; }

        /// <summary>
        /// Leaves ID and GroupID at 0 and all strings null until they are set or Copy is called.
        /// </summary>
        public User()
        { }

        public User(int id, int groupId, string userName, string password, string sex, string email,
            string telphone, string createDate, string authUser)
        {
            ID = id;
            GroupID = groupId;
            UserName = userName;
            Password = password;
            Sex = sex;
            Email = email;
            Telphone = telphone;
            CreateDate = createDate;
            AuthUser = authUser;
        }

        /// <summary>
        /// 复制函数
        /// </summary>
        public void Copy(User other)
        {
            // Copies every property, ID included, so the target then updates or deletes the same
            // row as other; a null other throws NullReferenceException here.
            ID = other.ID;
            GroupID = other.GroupID;
            UserName = other.UserName;
            Password = other.Password;
            Sex = other.Sex;
            Email = other.Email;
            Telphone = other.Telphone;
            CreateDate = other.CreateDate;
            AuthUser = other.AuthUser;
        }
    }
}
