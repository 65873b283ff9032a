/*
 * Carries the outcome of a call, with every property set only through the Set methods because each
 * setter is private. The generic form adds a typed Result.
 */
using System;

namespace FlightsTracker
{
    /// <summary>
    /// The outcome of a service call: success or failure, and on an error its id, message and
    /// exception.
    /// </summary>
    public class AOResult
    {
        public bool IsSuccess { get; private set; }

        public string ErrorId { get; private set; }

        public string Message { get; private set; }

        public Exception Exception { get; private set; }

        public void SetSuccess()
        {
            IsSuccess = true;
        }

        public void SetFailure()
        {
            IsSuccess = false;
        }

        public void SetResult(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        /// <summary>
        /// Also marks failure, so one call records both the outcome and its details. SetSuccess,
        /// SetFailure and SetResult leave ErrorId, Message and Exception as they were.
        /// </summary>
        public void SetError(string errorId, string message, Exception exception = null)
        {
            IsSuccess = false;
            ErrorId = errorId;
            Message = message;
            Exception = exception;
        }
    }

    public class AOResult<T> : AOResult
    {
        public T Result { get; private set; }

        /// <summary>
        /// Stores the result and then marks success; any ErrorId and Message left by an earlier
        /// SetError stay set.
        /// </summary>
        public void SetSuccess(T result)
        {
            Result = result;
            SetSuccess();
        }
    }
}
