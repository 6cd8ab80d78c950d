using System;

namespace nms_database_lib
{
    /// <summary>
    /// 终端类型
    /// </summary>
    public class DevType
    {
        /// <summary>
        /// 表内ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 类型数值
        /// </summary>
        public int Key { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 构告函数
        /// </summary>
        public DevType() { }

        /// <summary>
        /// 构告函数
        /// </summary>
        /// <param name="id">表内ID</param>
        /// <param name="key">类型数值</param>
        /// <param name="name">类型名称</param>
        public DevType(int id, int key, String name)
        {
            // Key holds the type value; ID is only the table row.
            ID = id;
            Key = key;
            Name = name;
        }

        /// <summary>
        /// 构告函数
        /// </summary>
        /// <param name="key">类型数值</param>
        /// <param name="name">类型名称</param>
        public DevType(int key, String name)
        {
            // ID stays 0 until the type is stored in the table.
            Key = key;
            Name = name;
        }

        /// <summary>
        /// 克隆函数
        /// </summary>
        /// <returns>新的克隆体</returns>
        public DevType Clone()
        {
            // DevType has no Copy method; Clone keeps ID, Key and Name.
            return new DevType(this.ID, this.Key, this.Name);
        }
    }
}
