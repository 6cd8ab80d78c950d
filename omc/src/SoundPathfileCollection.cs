/*
 * An observable list of sound file path strings, with Addition and Delete wrapping Add and Remove.
 */
using System.Collections.ObjectModel;

namespace omc.src
{
    class SoundPathfileCollection : ObservableCollection<string>
    {
        public SoundPathfileCollection() : base() { }
        public SoundPathfileCollection(string pathname)
            : base()
        {
            this.Add(pathname);
        }

        public void Addition(string pathname)
        {
            this.Add(pathname);
        }

        public bool Delete(string pathname)
        {
            foreach (string path in this.Items)
            {
                if (path == pathname)
                {
                    // Returning at once ends the loop before the changed collection is enumerated
                    // again, and removes only the first exact, case-sensitive match.
                    this.Remove(path);
                    return true;
                }
            }

            return false;
        }
    }
}
