using System;

namespace omc.src
{
    public class PropertiesSiteEventArgs : EventArgs
    {
        /// <summary>
        /// The result is stored but no member exposes it.
        /// </summary>
        public PropertiesSiteEventArgs(string result)
        {
            this._doResult = result;
        }
        private string _doResult;

    }
    public delegate void PropertiesSiteDialogEventHandler(object sender, PropertiesSiteEventArgs e);

    public class EditAreaEventArgs : EventArgs
    {
        /// <summary>
        /// The name and detail are stored but not exposed.
        /// </summary>
        public EditAreaEventArgs(string name, string detail)
        {
            this._aName = name;
            this._aDetail = detail;
        }
        private string _aName;
        private string _aDetail;

    }

    public delegate void EditAreaEventHandler(object sender, EditAreaEventArgs e);

    public class SiteEventArgs : EventArgs
    {
        public SiteEventArgs(string ip, int port, string data, bool send)
        {
            this._ipAddress = ip;
            this._port = port;
            this._data = data;
            this._isSend = send;
        }

        private string _ipAddress;
        private int _port;
        private string _data;
        /// <summary>
        /// The initializer is always overwritten by the constructor's send argument.
        /// </summary>
        private bool _isSend = true;

    }

    public delegate void SiteQueryHandler(object sender, SiteEventArgs e);

    public class ComParametersEventArgs : EventArgs
    {
        public string ComBpsSatate;
        public string ComPortState;
        public string ComChkState;
        public string ComDataBitSate;
        public string ComStopBitSate;

        public string ComDataWayState;
        public string ComTimeOutState;
    }
    /// <summary>
    /// The signature takes plain EventArgs, so handlers must cast to ComParametersEventArgs to read
    /// the fields.
    /// </summary>
    public delegate void ComParametersEventHandler(object sender, EventArgs e);

    public class SystemParametersArgs : EventArgs
    {
        public string userName;
        public string dbType;
        public string dbName;
        public string dbIp;
        public string dbPort;
        public string dbUser;
        /// <summary>
        /// The password travels as a plain string field.
        /// </summary>
        public string dbPwd;
        public string useArea;
        /// <summary>
        /// Holds a reference to a live WPF control, so it must only be touched on the UI thread.
        /// </summary>
        public System.Windows.Controls.CheckBox checkBox;
    }
    public delegate void SystemParametersEventHandler(object sender, SystemParametersArgs e);

    public class InputEventArgs : EventArgs
    {
        public InputEventArgs(string code)
        {
            this._code = code;
        }
        string _code;
    }

    public delegate void InputPasswordDelegateHandler(object sender, InputEventArgs args);

    public class NewBtsEventArgs : EventArgs
    {
        /// <summary>
        /// Read-only. Handlers get the DataGridBts built by the sender.
        /// </summary>
        public DataGridBts Bts { get { return _bts; } }
        public NewBtsEventArgs(DataGridBts bts)
        {
            _bts = bts;
        }
        DataGridBts _bts;
    }

    public delegate void NewBtsEventHandler(object sender, NewBtsEventArgs e);

    public class UserGroupEventArgs : EventArgs
    {
        /// <summary>
        /// The code is stored but not exposed.
        /// </summary>
        public UserGroupEventArgs(string code)
        {
            this._code = code;
        }
        string _code;
    }
    public delegate void UserGroupEventHandler(object sender, UserGroupEventArgs e);
}
