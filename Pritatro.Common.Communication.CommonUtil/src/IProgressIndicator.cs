namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// Receives the progress of a radio operation as a fraction from 0 to 1 of the current scope.
    /// </summary>
    public interface IProgressIndicator
    {
        /// <summary>
        /// Makes the following fractions count as step <paramref name="index"/> of
        /// <paramref name="count"/> of the whole operation.
        /// </summary>
        void SetCurrentScope(int index, int count);

        void UpdateProgress(double fraction);

        void UpdateProgress(double fraction, ProgressStatus status);
    }
}
