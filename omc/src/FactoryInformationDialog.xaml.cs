/*
 * Shows factory records from Database in a data grid and lets the user search, add, edit and
 * delete them. Every operation ends by fetching a fresh Factory list and passing it to
 * FactoryInfoDatabaseToCollection. That method empties the one shared observable collection,
 * refills it with FactoryInformationElement rows and binds the grid to it. Adding and editing
 * happen in modal child dialogs, and their completion events trigger the reload.
 * FactoryInformationElement raises PropertyChanged from every setter, so bound cells can follow
 * changes to a row's values.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using nms_database_lib;

namespace omc.src
{
    public partial class FactoryInformationDialog : Window
    {
        /// <summary>
        /// One instance lives as long as the window; reloads clear and refill it rather than
        /// replace it, so the grid stays bound to the same object.
        /// </summary>
        private FactoryInformationCollection factoryInformationCollection = new FactoryInformationCollection();

        public FactoryInformationDialog()
        {
            InitializeComponent();

            // The grid is filled with every factory as soon as the window is built.
            System.Collections.Generic.List<Factory> factoryList = Database.GetFactoryAll();

            FactoryInfoDatabaseToCollection(factoryList);
        }

        /// <summary>
        /// Rebuilds the grid rows from a database list. Clear comes first, so rows from an earlier
        /// load or search never mix with new ones. Null entries in the list are skipped.
        /// </summary>
        private void FactoryInfoDatabaseToCollection(System.Collections.Generic.List<Factory> factoryList)
        {
            factoryInformationCollection.Clear();

            foreach (Factory fact in factoryList)
            {
                if (null != fact)
                {
                    factoryInformationCollection.CreateGenericFactoryInformationData(fact.ID, fact.FactID, fact.FactName, fact.FactFlag, fact.FactAddr, fact.LinkMan,
                                fact.LinkTel, fact.Email, fact.CreateTime, fact.Note);
                }
            }

            // Setting ItemsSource on the first load binds the grid; later calls assign the same
            // collection again.
            factoryInformationDataGridView.ItemsSource = factoryInformationCollection;
        }
        
        private void btnSearch_ClickHandler(object sender, RoutedEventArgs e)
        {
            System.Collections.Generic.List<Factory> factoryList = null;

            string keywords = textKeywordBox.Text.Trim();
            // A blank or whitespace-only keyword falls back to listing all factories.
            if (String.IsNullOrEmpty(keywords))
            {
                factoryList = Database.GetFactoryAll();
            }
            else
            {
                // Each single quote is doubled, so a keyword such as O'Neil becomes O''Neil inside
                // the quoted LIKE pattern.
                string escaped = keywords.Replace("'", "''");
                // The same keyword is matched as a substring against five columns joined by OR.
                // For "abc" the clause reads FactName like '%abc%' or FactAddr like '%abc%' and so
                // on through Email, and a row matching any one column is returned.
                string where = String.Format("FactName like '%{0}%' or FactAddr like '%{1}%'" +
                    "or LinkTel like '%{2}%'or Linkman like '%{3}%'or Email like '%{4}%'", escaped, escaped, escaped, escaped, escaped);
                factoryList = Database.GetSearchFactoryByKeywords(where);
            }

            FactoryInfoDatabaseToCollection(factoryList);
        }

        private void btnNew_ClickHandler(object sender, RoutedEventArgs e)
        {
            CreateFactoryInfoDialog dlg = new CreateFactoryInfoDialog();
            // The handler reloads the full list after the create dialog reports completion, so a
            // new factory appears even if a search filter was active before.
            dlg.CreateFactoryCompleted += delegate(object ss, EventArgs ee)
            {
                System.Collections.Generic.List<Factory> factoryList = Database.GetFactoryAll();

                FactoryInfoDatabaseToCollection(factoryList);
            };
            // ShowDialog blocks until the child window closes, and the reload runs inside that
            // call.
            dlg.ShowDialog();
        }

        private void btnDelete_ClickHandler(object sender, RoutedEventArgs e)
        {
            object item = factoryInformationDataGridView.SelectedItem;
            // A missing selection stops the flow before any confirmation or database call.
            if (item == null)
            {
                MessageBox.Show("Please select delete item try again", "Information", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                return;
            }

            if (MessageBox.Show("Are your sure delete factory", "Information", MessageBoxButton.OKCancel,
                 MessageBoxImage.Asterisk) == MessageBoxResult.OK)
            {
                // The cast holds because the grid's only items source is
                // factoryInformationCollection.
                FactoryInformationElement element = (FactoryInformationElement)factoryInformationDataGridView.SelectedItem;

                // A Factory is rebuilt from every column of the selected row and passed to
                // DeleteFactory; after that the full list is fetched again.
                Factory fact = new Factory(element.ID, element.FactoryID, element.FactoryName,
                    element.FactoryFlag, element.FactoryAddr, element.LinkMan, element.LinkTel, element.Email, 
                    element.CreateTime, element.Note);

                Database.DeleteFactory(fact);

                System.Collections.Generic.List<Factory> factoryList = Database.GetFactoryAll();

                FactoryInfoDatabaseToCollection(factoryList);
            }
        }

        private void btnEdit_ClickHandler(object sender, RoutedEventArgs e)
        {
            object item = factoryInformationDataGridView.SelectedItem;
            if (item == null)
            {
                MessageBox.Show("Please select factory information try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            FactoryInformationElement element = (FactoryInformationElement)factoryInformationDataGridView.SelectedItem;
            // The selected row object itself is passed to the edit dialog; after its completion
            // event, the grid is rebuilt from the database.
            EditFactoryDialog dlg = new EditFactoryDialog(element);
            dlg.EditFactoryEventCompleted += delegate(object ss, EventArgs ee)
            {
                System.Collections.Generic.List<Factory> factoryList = Database.GetFactoryAll();

                FactoryInfoDatabaseToCollection(factoryList);
            };
            dlg.ShowDialog();
        }

        /// <summary>
        /// Double-clicking a row runs the same edit flow as the Edit button, including the
        /// selection check.
        /// </summary>
        private void DataGridRow_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            object item = factoryInformationDataGridView.SelectedItem;
            if (item == null)
            {
                MessageBox.Show("Please select factory information try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            FactoryInformationElement element = (FactoryInformationElement)factoryInformationDataGridView.SelectedItem;
            EditFactoryDialog dlg = new EditFactoryDialog(element);
            dlg.EditFactoryEventCompleted += delegate(object ss, EventArgs ee)
            {
                System.Collections.Generic.List<Factory> factoryList = Database.GetFactoryAll();

                FactoryInfoDatabaseToCollection(factoryList);
            };
            dlg.ShowDialog();
        }

        private void textKeywordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Any earlier keyword is wiped each time the box gains focus, so the user starts the
            // next search with an empty box.
            textKeywordBox.Text = string.Empty;
        }
        private void boxKeywords_KeyUpHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Pressing Enter in the keyword box runs the same search as the Search button.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                btnSearch_ClickHandler(textKeywordBox, new RoutedEventArgs());
            }
        }

        private void factInfoDataGrid_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // A negative Delta means the wheel rolled toward the user, which scrolls the outer
            // viewer one line down. Any other value, including zero, scrolls one line up.
            if (e.Delta < 0)
            {
                factInfoScrollViewer.LineDown();
            }
            else
            {
                factInfoScrollViewer.LineUp();
            }
        }

    }

    // Factory Database Columns Data Model
    public class FactoryInformationCollection : ObservableCollection<FactoryInformationElement>
    {
        public FactoryInformationCollection()
            : base()
        {
        }

        public void CreateGenericFactoryInformationData(FactoryInformationElement element)
        {
            Add(element);
        }

        /// <summary>
        /// Builds a row from separate field values and appends it at the end of the list.
        /// </summary>
        public void CreateGenericFactoryInformationData(int id, int factID, string factName, string factFlag,
            string factAddr, string linkMan, string linkTel, string email, string createTime, string note)
        {
            Add(new FactoryInformationElement(id, factID, factName, factFlag, factAddr, linkMan, linkTel, email, createTime, note));
        }
    }

    /// <summary>
    /// One grid row holding the ten factory columns. Every setter stores its value and then raises
    /// PropertyChanged with the property's name.
    /// </summary>
    public class FactoryInformationElement : INotifyPropertyChanged
    {
        private int _id;
        public int ID
        {
            get { return _id; }
            set
            {
                this._id = value;
                OnPropertyChanged("ID");
            }
        }
        private int _factoryID;
        public int FactoryID
        {
            get { return _factoryID; }
            set
            {
                this._factoryID = value;
                OnPropertyChanged("FactoryID");
            }
        }

        private string _factoryName;
        public string FactoryName
        {
            get { return _factoryName; }
            set
            {
                this._factoryName = value;
                OnPropertyChanged("FactoryName");
            }
        }

        private string _factoryFlag;
        public string FactoryFlag
        {
            get { return _factoryFlag; }
            set
            {
                this._factoryFlag = value;
                OnPropertyChanged("FactoryFlag");
            }
        }

        private string _factoryAddr;
        public string FactoryAddr
        {
            get { return _factoryAddr; }
            set
            {
                this._factoryAddr = value;
                OnPropertyChanged("FactoryAddr");
            }
        }

        private string _linkMan;
        public string LinkMan
        {
            get { return _linkMan; }
            set
            {
                this._linkMan = value;
                OnPropertyChanged("LinkMan");
            }
        }
        private string _linkTel;
        public string LinkTel
        {
            get { return _linkTel; }
            set
            {
                this._linkTel = value;
                OnPropertyChanged("LinkTel");
            }
        }
        private string _email;
        public string Email
        {
            get { return _email; }
            set
            {
                this._email = value;
                OnPropertyChanged("Email");
            }
        }
        private string _createTime;
        public string CreateTime
        {
            get { return _createTime; }
            set
            {
                this._createTime = value;
                OnPropertyChanged("CreateTime");
            }
        }
        private string _note;
        public string Note
        {
            get { return _note; }
            set
            {
                this._note = value;
                OnPropertyChanged("Note");
            }
        }

        public FactoryInformationElement() { }

        /// <summary>
        /// Values are assigned through the setters, so each one raises PropertyChanged; no listener
        /// can be attached yet while the constructor runs.
        /// </summary>
        public FactoryInformationElement(int id, int factID, string factName, string factFlag,
            string factAddr, string linkMan, string linkTel, string email, string createTime, string note)
        {
            this.ID = id;
            this.FactoryID = factID;
            this.FactoryName = factName;
            this.FactoryFlag = factFlag;
            this.FactoryAddr = factAddr;
            this.LinkMan = linkMan;
            this.LinkTel = linkTel;
            this.Email = email;
            this.CreateTime = createTime;
            this.Note = note;
        }

        /// <summary>
        /// Overwrites all ten properties from other through the setters, which raises ten
        /// PropertyChanged events. A null argument throws NullReferenceException.
        /// </summary>
        public void Copy(FactoryInformationElement other)
        {
            this.ID = other.ID;
            this.FactoryID = other.FactoryID;
            this.FactoryName = other.FactoryName;
            this.FactoryFlag = other.FactoryFlag;
            this.FactoryAddr = other.FactoryAddr;
            this.LinkMan = other.LinkMan;
            this.LinkTel = other.LinkTel;
            this.Email = other.Email;
            this.CreateTime = other.CreateTime;
            this.Note = other.Note;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The check skips raising the event when no listener has subscribed.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
