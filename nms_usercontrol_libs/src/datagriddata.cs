/*
 * Data types for passing grid cell data through an event. DataGridElement holds one cell's id,
 * error code, status and its own copy of the data bytes. DataGridEventArgs bundles a command with
 * a new list of those elements.
 */
using System;
using System.Collections.Generic;

namespace nms_usercontrol_libs.src
{
    public class DataGridElement
    {
        public byte[] Data;
        public byte Error;

        public int Length;
        public ushort Moid;
        public DataGridCellStatus Status;

        public DataGridElement()
        {
        }

        /// <summary>
        /// Copies the first length bytes of data into a new array, so later changes to the caller's
        /// array do not affect this element. A data array shorter than length throws
        /// IndexOutOfRangeException, and a negative length throws on allocation. Error starts at 0
        /// and Status at None.
        /// </summary>
        public DataGridElement(ushort moid, int length, byte[] data)
        {
            Error = 0;
            Moid = moid;
            Length = length;
            Status = DataGridCellStatus.None;
            Data = new byte[length];
            for (var i = 0; i < length; i++)
            {
                Data[i] = data[i];
            }
        }

        /// <summary>
        /// Same copy rules as the constructor above, with error and status taken from the caller.
        /// </summary>
        public DataGridElement(ushort moid, int length, byte error, DataGridCellStatus status, byte[] data)
        {
            Moid = moid;
            Error = error;
            Length = length;
            Status = status;
            Data = new byte[length];
            for (var i = 0; i < length; i++)
            {
                Data[i] = data[i];
            }
        }
    }

    public class DataGridEventArgs
    {
        private DataGridCommand _command;
        private List<DataGridElement> _dataGridElements;

        public DataGridCommand Command
        {
            get { return _command; }
        }

        public List<DataGridElement> DataGridElements
        {
            get { return _dataGridElements; }
        }

        public DataGridEventArgs(List<DataGridElement> dataGridElements, DataGridCommand command)
        {
            // On a null or empty list the constructor returns early, leaving Command at its
            // default and DataGridElements null.
            if ((dataGridElements == null) || (dataGridElements.Count <= 0))
                return;
            _command = command;
            // The list is new, but its entries are the same element objects as in the caller's
            // list.
            _dataGridElements = new List<DataGridElement>();
            foreach (var it in dataGridElements)
            {
                _dataGridElements.Add(it);
            }
        }
    }
}
