/*
 * Tracks paging progress for a listing. It holds two fixed ushort values that are exposed
 * read-only, a byte total and a byte index that can be set together or separately, and a pending
 * flag. HasMorePages reports true while the index is still below the total.
 */
using System;

namespace omc
{
    public class MoidListBusiness
    {
        /// <summary>
        /// Fixed at 9 and 3 and exposed only through getters, so nothing outside can change them.
        /// </summary>
        private ushort _moidList = 9;
        private ushort _moidType = 3;
        private byte _total;
        private byte _index;
        private bool _isDeviceTypePending;

        public ushort MoidList
        {
            get
            {
                return _moidList;
            }
        }

        public ushort MoidType
        {
            get
            {
                return _moidType;
            }
        }
        public byte Total
        {
            get { return _total; }
            set { _total = value; }
        }
        public byte Index
        {
            get { return _index; }
            set { _index = value; }
        }
        /// <summary>
        /// The comparison is strict: total 3 with index 2 gives true, index 3 gives false, and a
        /// total of 0 gives false for any index.
        /// </summary>
        public bool HasMorePages
        {
            get
            {
                return _total > _index;
            }
        }

        public bool IsDeviceTypePending
        {
            get { return _isDeviceTypePending; }
            set { _isDeviceTypePending = value; }
        }
        public MoidListBusiness()
        {
            _total = 0;
            _index = 0;
        }

        public MoidListBusiness(byte total, byte index)
        {
            _total = total;
            _index = index;
        }

        /// <summary>
        /// Overwrites both counters at once, the same way the two-argument constructor does.
        /// </summary>
        public void SetTotalBusiness(byte total, byte index)
        {
            _total = total;
            _index = index;
        }
    }
}
