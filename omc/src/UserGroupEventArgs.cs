/*
 * Event arguments that carry one new UserGroupElement built from an id, group name and time;
 * Element is read-only, so every handler gets the same instance.
 */
using System;

namespace omc.src
{
    /// <summary>
    /// 用户组参数
    /// </summary>
    public class UserGroupEventArgs : EventArgs
    {
        private UserGroupElement _element;

        /// <summary>
        /// 元素
        /// </summary>
        public UserGroupElement Element
        {
            get { return _element; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserGroupEventArgs(int id, string name, string time)
        {
            this._element = new UserGroupElement(id, name, time);
        }
    }
}
