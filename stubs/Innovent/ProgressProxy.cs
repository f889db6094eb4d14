// Stand-in for the maker's framework: the progress proxy (an event and its delegate).
using System;

namespace Innovent.Framework.ProgressProxy
{
    public delegate void ProgressUpdateDelegate(object sender, ProgressUpdateEventArgs e);

    public class ProgressUpdateEventArgs : EventArgs
    {
    }

    public class ProgressProxy
    {
#pragma warning disable CS0067 // raised by the maker's long-running jobs, none of which this program calls
        public event ProgressUpdateDelegate ProgressUpdate;
#pragma warning restore CS0067
    }
}
