using System;

namespace omc.src
{
    public class PropertiesSiteEventArgs : EventArgs
    {
        /// <summary>
        /// The site as saved by the properties dialog.
        /// </summary>
        public nms_database_lib.Site Site { get { return _site; } }
        public PropertiesSiteEventArgs(nms_database_lib.Site site)
        {
            this._site = site;
        }
        private nms_database_lib.Site _site;
    }
    public delegate void PropertiesSiteDialogEventHandler(object sender, PropertiesSiteEventArgs e);

    public delegate void EditAreaEventHandler(object sender, EditAreaEventArgs e);

    public delegate void SiteQueryHandler(object sender, SiteEventArgs e);

    public class ComParametersEventArgs : EventArgs
    {
        public string ComBpsState;
        public string ComPortState;
        public string ComChkState;
        public string ComDataBitState;
        public string ComStopBitState;

        public string ComDataWayState;
        public string ComTimeOutState;
    }
    /// <summary>
    /// The signature takes plain EventArgs, so handlers must cast to ComParametersEventArgs to read
    /// the fields.
    /// </summary>
    public delegate void ComParametersEventHandler(object sender, EventArgs e);

    public delegate void SystemParametersEventHandler(object sender, SystemParametersArgs e);

    public delegate void NewBtsEventHandler(object sender, NewBtsEventArgs e);

    public delegate void UserGroupEventHandler(object sender, UserGroupEventArgs e);
}
