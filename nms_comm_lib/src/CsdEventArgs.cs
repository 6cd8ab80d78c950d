using System;

namespace nms_comm_lib
{
    /// <summary>
    /// The steps of a CSD dial-up, in the order they come (names as the program spells them).
    /// </summary>
    public enum CsdEnumStep
    {
        InitializeRetry,
        InitializeSuccess,
        Dailing,
        Connect,
        DailFail,
        NoCarrier,
        Hangup
    }

    /// <summary>
    /// One step of a CSD dial-up on the port of a site.
    /// </summary>
    public class CsdEventArgs : EventArgs
    {
        private CsdEnumStep _step;

        public CsdEventArgs(CsdEnumStep step)
        {
            this._step = step;
        }

        public CsdEnumStep Step
        {
            get { return this._step; }
        }
    }
}
