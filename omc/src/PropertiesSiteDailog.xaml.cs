/*
 * Lets the user edit one site and save it to the database. The constructor keeps a private copy of
 * the given site, fills the text boxes from it and lists seven link modes, selecting the one that
 * matches the site's CommMode byte. Save checks the name and port, then clones that copy and
 * applies the edited fields. It writes the clone with Database.UpdateSite, renames the site's tree
 * node, refreshes the copy, raises the completed event and closes. A rejected input, a failed
 * write or an exception leaves the window open and raises no event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using nms_database_lib;
using nms_comm_lib;

namespace omc.src
{
    /// <summary>
    /// Site Properties: edits a site (its link settings and texts), saves it with its tree node
    /// name and raises PropertiesSiteDialogEventCompleted with the saved site. SiteId and SubId are
    /// shown only: the site's monitor-object table is named after them.
    /// </summary>
    public partial class PropertiesSiteDailog : Window
    {
        public event PropertiesSiteDialogEventHandler PropertiesSiteDialogEventCompleted;

        /// <summary>
        /// The dialog's working copy of the site. Save builds its result from a clone of it, so
        /// fields the dialog does not show keep their stored values. The copy changes only after a
        /// successful database write.
        /// </summary>
        private Site mCurrentSite = new Site();

        /// <summary>
        /// The link types that Main sends over (SendTo).
        /// </summary>
        private static readonly CommunicateMode[] CommModes = new CommunicateMode[] {
            CommunicateMode.UDP, CommunicateMode.TCP, CommunicateMode.GPRS, CommunicateMode.SMS,
            CommunicateMode.CSD, CommunicateMode.KZG, CommunicateMode.WebService };

        public PropertiesSiteDailog(Site site)
        {
            InitializeComponent();

            // Copied rather than kept by reference, so the edits go to the dialog's own object and
            // not to the caller's.
            mCurrentSite.Copy(site);

            siteNumberTextBox.Text = site.SiteId.ToString();
            subNumberTextBox.Text = site.SubId.ToString();
            siteNameTextBox.Text = site.SiteName;
            modelNumberTextBox.Text = site.ModelNumber;
            protocolTextBox.Text = site.sProtocol;
            commNameTextBox.Text = site.CommName;
            telphoneTextBox.Text = site.Telphone;
            ipAddressTextBox.Text = site.IPAddress;
            portTextBox.Text = site.Port.ToString();
            addressTextBox.Text = site.sAddress;
            factoryTextBox.Text = site.sFactory;

            foreach (CommunicateMode mode in CommModes)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = mode.ToString();
                item.Tag = mode;
                commModeComboBox.Items.Add(item);
                // If the stored byte matches none of the seven modes, nothing is selected. Save
                // then leaves CommMode as it was, because of the null check on the selected item.
                if ((byte)mode == site.CommMode)
                    commModeComboBox.SelectedItem = item;
            }
        }

        private void btnSave_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // The trim means a name made only of spaces is refused like an empty one.
                if (String.IsNullOrEmpty(siteNameTextBox.Text.Trim()))
                {
                    MessageBox.Show("Site name not empty,please input try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                ushort port = 0;
                // TryParse into a ushort refuses empty text, signs and anything above 65535, so
                // "70000" or "-1" gives the port message.
                if (!UInt16.TryParse(portTextBox.Text.Trim(), out port))
                {
                    MessageBox.Show("Port error,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                Site site = mCurrentSite.Clone();
                site.SiteName = siteNameTextBox.Text.Trim();
                site.ModelNumber = modelNumberTextBox.Text.Trim();
                site.sProtocol = protocolTextBox.Text.Trim();
                site.CommName = commNameTextBox.Text.Trim();
                site.Telphone = telphoneTextBox.Text.Trim();
                site.IPAddress = ipAddressTextBox.Text.Trim();
                site.Port = port;
                site.sAddress = addressTextBox.Text.Trim();
                site.sFactory = factoryTextBox.Text.Trim();
                ComboBoxItem selected = commModeComboBox.SelectedItem as ComboBoxItem;
                if (selected != null)
                    site.CommMode = (byte)(CommunicateMode)selected.Tag;

                // On failure nothing further happens. mCurrentSite keeps its old values and the
                // window stays open for another try.
                if (!Database.UpdateSite(site))
                {
                    MessageBox.Show("Save the site fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // The tree node shows the name as CreateSiteToDatabase wrote it.
                Tree tree = Database.GetTreeByID((int)eTreeType.SITE, site.ID);
                if (tree != null)
                {
                    // For example, a site named North with SiteId 1 and SubId 255 is shown as
                    // "North(1-255)". A missing tree node is skipped without any message.
                    tree.DispName = String.Format("{0}({1}-{2})", site.SiteName, site.SiteId, site.SubId);
                    Database.UpdateTreeElement(tree);
                }

                // Brought up to date only after the write succeeded, so the working copy matches
                // what the database now holds.
                mCurrentSite.Copy(site);
                if (PropertiesSiteDialogEventCompleted != null)
                {
                    PropertiesSiteDialogEventCompleted(this, new PropertiesSiteEventArgs(site));
                }
                this.Close();
            }
            catch (Exception ex)
            {
                // Any exception is only written to the console. No message box appears, the event
                // is not raised and the window stays open.
                Console.WriteLine(ex.Message);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
