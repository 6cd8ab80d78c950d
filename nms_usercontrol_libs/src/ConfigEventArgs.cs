/*
 * Event data for two kinds of connection settings: a serial link (port name, baud rate, timeout,
 * mode name) and a network link (address, port, timeout). Each type also has a settable Checked
 * flag. Fields are filled by a constructor or overwritten together by Copy, so a single instance
 * can be reused and refreshed in place.
 */
using System;
using System.Windows.Controls;
using System.Windows;

using System.Threading;
using nms_comm_lib;

namespace nms_usercontrol_libs.src
{
    public class ComConfigEventArgs : EventArgs
    {
        private string _comName;
        private int _baudrate;
        private int _timeout;
        private bool _checked;
        private string _modeName;

        /// <summary>
        /// ComName, Baudrate and Timeout have no setters, so only a constructor or Copy can change
        /// them.
        /// </summary>
        public string ComName
        {
            get { return _comName; }
        }

        public int Baudrate
        {
            get { return _baudrate; }
        }

        public int Timeout
        {
            get { return _timeout; }
        }

        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; }
        }

        public string ModeName
        {
            get { return _modeName; }
            set { _modeName = value; }
        }

        /// <summary>
        /// Leaves the strings null, the numbers zero and Checked false.
        /// </summary>
        public ComConfigEventArgs()
        {

        }

        /// <summary>
        /// ModeName stays null and Checked stays false with this overload.
        /// </summary>
        public ComConfigEventArgs(string name, int baudrate, int timeout)
        {
            _comName = name;
            _timeout = timeout;
            _baudrate = baudrate;
        }

        public ComConfigEventArgs(string name, int baudrate, int timeout, string modeName, bool check)
        {
            _checked = check;
            _comName = name;
            _timeout = timeout;
            _baudrate = baudrate;
            _modeName = modeName;
        }
        /// <summary>
        /// Overwrites all five fields from other by reading its private fields. A null other throws
        /// NullReferenceException.
        /// </summary>
        public void Copy(ComConfigEventArgs other)
        {
            _comName = other._comName;
            _timeout = other._timeout;
            _baudrate = other._baudrate;
            _checked = other._checked;
            _modeName = other._modeName;
        }
    }

    /// <summary>
    /// Unlike the serial type, IPAddress can be set after construction, while Port and Timeout can
    /// only change through a constructor or Copy.
    /// </summary>
    public class LanConfigEventArgs : EventArgs
    {
        private string _ipAddress;
        private ushort _port;
        private int _timeout;
        private bool _checked;

        public string IPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        /// <summary>
        /// Being a ushort, the port is limited to 0 to 65535.
        /// </summary>
        public ushort Port
        {
            get { return _port; }
        }

        public int Timeout
        {
            get { return _timeout; }
        }

        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; }
        }


        public LanConfigEventArgs()
        {

        }

        public LanConfigEventArgs(string ipAddress, ushort port, int timeout)
        {
            _ipAddress = ipAddress;
            _timeout = timeout;
            _port = port;
        }

        public LanConfigEventArgs(string ipAddress, ushort port, int timeout, bool check)
        {
            _ipAddress = ipAddress;
            _timeout = timeout;
            _port = port;
            _checked = check;
        }

        /// <summary>
        /// Replaces all four fields with the values from other. A null other throws.
        /// </summary>
        public void Copy(LanConfigEventArgs other)
        {
            _ipAddress = other._ipAddress;
            _timeout = other._timeout;
            _port = other._port;
            _checked = other._checked;
        }
    }
}
