using System;

namespace Squirrel.Update
{
    /// <summary>
    /// Carries the install's progress, 0 to 100, to whoever shows it.
    /// </summary>
    public class ProgressSource
    {
        public event EventHandler<int> Progress;

        public void Raise(int percent)
        {
            Progress?.Invoke(this, percent);
        }
    }
}
