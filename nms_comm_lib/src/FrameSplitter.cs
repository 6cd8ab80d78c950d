using System;
using System.Collections.Generic;
using System.Text;

namespace nms_comm_lib
{
    /// <summary>
    /// Splits a byte stream (TCP, serial) into whole frames 0x7E .. 0x7E, and, where text is
    /// wanted (the modem links), the bytes outside frames into text lines. A modem's "> " prompt,
    /// which ends no line, is given as the line ">".
    /// </summary>
    internal class FrameSplitter
    {
        private readonly List<byte> _frame = new List<byte>();
        private readonly StringBuilder _line = new StringBuilder();
        private readonly Action<byte[]> _onFrame;
        private readonly Action<string> _onLine;
        private bool _inFrame = false;

        /// <summary>
        /// False on an SMS modem, whose frames are text between '!'.
        /// </summary>
        internal bool FrameMode = true;

        internal FrameSplitter(Action<byte[]> onFrame, Action<string> onLine)
        {
            this._onFrame = onFrame;
            this._onLine = onLine;
        }

        internal void Feed(byte[] buffer, int count)
        {
            for (int i = 0; i < count; i++)
            {
                byte b = buffer[i];
                if (this._inFrame)
                {
                    this._frame.Add(b);
                    if (b != 0x7E)
                        continue;

                    // 7E 7E: the first flag was the end of a frame whose start was lost, so the
                    // second one starts the frame.
                    if (this._frame.Count == 2)
                    {
                        this._frame.RemoveAt(1);
                        continue;
                    }

                    byte[] frame = this._frame.ToArray();
                    this._frame.Clear();
                    this._inFrame = false;
                    this._onFrame(frame);
                    continue;
                }

                if (b == 0x7E && this.FrameMode)
                {
                    this._inFrame = true;
                    this._frame.Add(b);
                    continue;
                }

                if (this._onLine == null)
                    continue;

                if (b == '\r' || b == '\n')
                {
                    if (this._line.Length > 0)
                    {
                        string line = this._line.ToString();
                        this._line.Clear();
                        this._onLine(line);
                    }
                    continue;
                }

                this._line.Append((char)b);
                if (this._line.Length == 2 && this._line[0] == '>' && this._line[1] == ' ')
                {
                    this._line.Clear();
                    this._onLine(">");
                }
            }
        }
    }
}
