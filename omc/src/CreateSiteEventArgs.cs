using System;
using System.Windows;
using System.Windows.Controls;

using nms_database_lib;
using omc.Properties;


namespace omc.src
{
    public class CreateSiteEventArgs : EventArgs
    {
        private Site _site;
        public Site Site
        {
            get { return _site; }
        }

        #region Constructed Functions
        public CreateSiteEventArgs(Site site)
        {
            // The site is cloned so handlers see a snapshot that later changes by the sender
            // cannot reach.
            _site = site.Clone();
        }
        #endregion
    }
}
